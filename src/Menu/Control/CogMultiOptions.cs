/*
 * A menu control that cycles through a fixed list of option strings, stepping forward on accept or
 * right and back on left, wrapping at both ends; CogBool specialises it to an OFF/ON pair. On
 * open, an optional ValueRequested handler pulls the current index from outside, and each proposed
 * change passes through an optional Changed handler that can veto it. The shown text follows the
 * option at the current index whenever the control is not closed.
 */
using IxviLix.Gfx;
using IxviLix.Data;
using Microsoft.Xna.Framework.Audio;

namespace IxviLix.Menu.Control
{
    public class CogMultiOptions : Cog
    {
        /// <summary>
        /// Returning false rejects the change: val stays the same and no sound plays.
        /// </summary>
        public delegate bool OnChanged(CogMultiOptions sender, int requestedIdx, string[] optionTexts);
        public event OnChanged Changed;
        public delegate int OnValueRequested(CogMultiOptions sender);
        public event OnValueRequested ValueRequested;
        public object Tag;

        private string[] optionNames;
        private int val;

        public CogMultiOptions(Assets assets, string name, string texName, int x, int y, int w, bool isIconLeft, int val, params string[] optionNames)
            : base(assets, name, texName, x, y, w, optionNames[val], isIconLeft)
        {
            this.optionNames = optionNames;
            this.val = val;
        }

        public override void Open(bool isInstant)
        {
            base.Open(isInstant);
            if (ValueRequested != null)
            {
                // With several handlers attached, only the last one's return value is kept.
                val = ValueRequested(this);
            }
        }

        public override void Update(Update update, bool isInputable)
        {
            base.Update(update, isInputable);
            if (State == States.OpenActive)
            {
                if (IsSelected)
                {
                    // Accept and right both step forward; if forward and left are pressed
                    // together, forward wins.
                    bool isForward = update.Input.Main.IsPressed(UserInput.Inputs.MenuAccept) || update.Input.Main.IsPressed(UserInput.Inputs.MenuRight);
                    bool isBack = update.Input.Main.IsPressed(UserInput.Inputs.MenuLeft);
                    int newVal = val;
                    if (isForward)
                    {
                        newVal += 1;
                        // Wraps around, e.g. with 3 options index 2 steps forward to 0, and
                        // stepping back from 0 gives 2.
                        if (newVal >= optionNames.Length)
                            newVal = 0;
                    }
                    else if (isBack)
                    {
                        newVal -= 1;
                        if (newVal < 0)
                            newVal = optionNames.Length - 1;
                    }

                    if(newVal != val)
                    {
                        bool success = true;
                        if (Changed != null)
                            success = Changed(this, newVal, optionNames);
                        if (success)
                        {
                            ParentDialog.DialogMngr.Audio.PlaySfx("menu_sel_choose");
                            val = newVal;
                        }
                    }
                }
            }
            // Runs every frame in every state, so the text catches up with a val changed by Open
            // or by input.
            UpdateText();
        }

        protected void UpdateText()
        {
            if (State != States.Closed)
                text = optionNames[val] ;
        }
    }

    public class CogBool : CogMultiOptions
    {
        public CogBool(Assets assets, string name, string texName, int x, int y, int w, string text, bool isIconLeft, bool isOn)
            : base(assets, name, texName, x, y, w, isIconLeft, isOn ? 1 : 0, new string[2] { text + " OFF", text + " ON" })
        {
        }
    }
}
