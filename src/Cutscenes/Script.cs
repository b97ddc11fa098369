/*
 * Holds a cutscene's lines and a playing flag; Start sets both, and Clear resets the flag and
 * drops the lines.
 */
namespace IxviLix.Cutscenes
{
    public class Script
    {
        public bool IsPlaying;
        private string[] script;
        public void Start(string[] script)
        {
            this.script = script;
            this.IsPlaying = true;
        }
        public void Clear()
        {
            this.script = null;
            this.IsPlaying = false;
        }
        public void Update(Data.Update update)
        {
            // Any Update call ends playback without reading the lines, and Render draws nothing.
            this.IsPlaying = false;
        }
        public void Render(Gfx.Data gfx)
        {
        }
    }
}
