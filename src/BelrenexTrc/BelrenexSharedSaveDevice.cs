/*
 * A shared save device whose event handler always asks for a prompt on the controller in
 * PlayerIndex, which defaults to the first player until set.
 */
using EasyStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace IxviLix.BelrenexTrc
{
    public class BelrenexSharedSaveDevice : SharedSaveDevice
    {
        public PlayerIndex PlayerIndex;

        public BelrenexSharedSaveDevice(string storageContainerName) : base(storageContainerName) { }

        protected override void PrepareEventArgs(SaveDeviceEventArgs args)
        {
            args.Response = SaveDeviceEventResponse.Prompt;
            args.PlayerToPrompt = PlayerIndex;
        }
    }
}
