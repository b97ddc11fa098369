/*
 * Loads an XACT audio engine with separate music and sound-effect banks, and offers one-shot
 * effect playback, single-track music switching and a five-step volume setting. Update must be
 * called regularly so the engine can advance its cues. PlayMusic keeps at most one music cue,
 * stored in an eight-slot array indexed by track number, and musicIdx records which slot holds it.
 * The volume step maps 0 to 4 onto levels 0, 0.25, 0.5, 0.75 and 1, and the same level is applied
 * to both the Default and Music categories.
 */
using Microsoft.Xna.Framework.Audio;
using System;

namespace IxviLix.BelrenexGame.Data
{
    public class Audio
    {
        public AudioEngine audioEngine;
        public WaveBank musicWaveBank;
        public SoundBank musicSoundBank;
        public WaveBank sfxWaveBank;
        public SoundBank sfxSoundBank;
        private int musicIdx;
        /// <summary>
        /// One slot per music track index 0 to 7; after a switch, only the slot at musicIdx holds a
        /// cue.
        /// </summary>
        private Cue[] cues;
        private AudioCategory categoryDef;
        private AudioCategory categoryMus;
        /// <summary>
        /// The property can only be set, and it takes a step index rather than a level; a value
        /// outside 0 to 4 keeps the previous level but still reapplies it.
        /// </summary>
        public int GlobalVolume { set { UpdateVolumes(value); } }
        private float volume = 1.0f;
        public Audio()
        {
            audioEngine = new AudioEngine("Content\\music\\AIR.xgs");
            musicWaveBank = new WaveBank(audioEngine, "Content\\music\\music.xwb");
            musicSoundBank = new SoundBank(audioEngine, "Content\\music\\music.xsb");
            sfxWaveBank = new WaveBank(audioEngine, "Content\\music\\sfx.xwb");
            sfxSoundBank = new SoundBank(audioEngine, "Content\\music\\sfx.xsb");
            categoryDef = audioEngine.GetCategory("Default");
            categoryMus = audioEngine.GetCategory("Music");
            // Starts at step 4, which is full volume.
            UpdateVolumes(4);
            cues = new Cue[8];
            // -1 means no track has been chosen yet, so the first PlayMusic call always starts a
            // track.
            musicIdx = -1;
        }
        public void Update()
        {
            audioEngine.Update();
        }
        public void PlaySfx(string id)
        {
            // Any exception from PlayCue is discarded, so a failed effect just plays nothing.
            try
            {
                sfxSoundBank.PlayCue(id);
            }
            catch (Exception)
            {
            }
        }
        public void PlayMusic(int idx)
        {
            // Calling again with the current track index does nothing, so that track keeps playing
            // instead of restarting.
            if (musicIdx != idx)
            {
                if (musicIdx != -1 && cues[musicIdx] != null)
                {
                    // The old cue is stopped at once and its slot emptied before the new track is
                    // chosen.
                    cues[musicIdx].Stop(AudioStopOptions.Immediate);
                    cues[musicIdx] = null;
                }
                musicIdx = idx;
                // Track numbers 0 to 7 map to fixed cue names, and the new cue is stored in the
                // slot for that number.
                switch (idx)
                {
                    case 0:
                        cues[musicIdx] = musicSoundBank.GetCue("title");
                        break;
                    case 1:
                        cues[musicIdx] = musicSoundBank.GetCue("hiscore");
                        break;
                    case 2:
                        cues[musicIdx] = musicSoundBank.GetCue("level_1");
                        break;
                    case 3:
                        cues[musicIdx] = musicSoundBank.GetCue("level_2");
                        break;
                    case 4:
                        cues[musicIdx] = musicSoundBank.GetCue("level_3");
                        break;
                    case 5:
                        cues[musicIdx] = musicSoundBank.GetCue("level_4");
                        break;
                    case 6:
                        cues[musicIdx] = musicSoundBank.GetCue("level_win");
                        break;
                    case 7:
                        cues[musicIdx] = musicSoundBank.GetCue("level_lose");
                        break;
                }
                if (cues[musicIdx] != null)
                {
                    cues[musicIdx].Play();
                }
            }
        }
        private void UpdateVolumes(int volumeIdx)
        {
            // Example: step 2 sets the level to 0.5, which both categories then receive.
            switch (volumeIdx)
            {
                case 0:
                    volume = 0;
                    break;
                case 1:
                    volume = 0.25f;
                    break;
                case 2:
                    volume = 0.5f;
                    break;
                case 3:
                    volume = 0.75f;
                    break;
                case 4:
                    volume = 1;
                    break;
            }
            // Both categories get the same level, so music and effects cannot be set apart.
            categoryDef.SetVolume(volume);
            categoryMus.SetVolume(volume);
        }
    }
}
