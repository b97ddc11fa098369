namespace IxviLix.Cutscenes
{
    /// <summary>
    /// Represents anything in a cutscene such as animation, dialog, etc.
    /// </summary>
    public class Actor
    {
        private Gfx.Assets assets;
        /// <summary>
        /// The script lines are stored but not yet read by anything here.
        /// </summary>
        private string[] script;

        /// <summary>
        /// Creates a new actor object for the cutscene system.
        /// </summary>
        /// <param name="assets">Graphics asset container object.</param>
        /// <param name="script">Actor's script to execute.</param>
        public Actor(Gfx.Assets assets, string[] script)
        {
            this.assets = assets;
            this.script = script;
        }
        
        /// <summary>
        /// Sends a cue to the actor to trigger some event.
        /// </summary>
        /// <param name="cue">Name of the cue.</param>
        public void SendCue(string cue) {}

        /// <summary>
        /// Updates the actor.
        /// </summary>
        /// <param name="update">General class for timing and input.</param>
        public void Update(Data.Update update) {}

        /// <summary>
        /// Renders the actor to the game window.
        /// </summary>
        /// <param name="gfx">General rendering class for sprites, text, particles, etc.</param>
        public void Render(Gfx.Data gfx) {}
    }
}
