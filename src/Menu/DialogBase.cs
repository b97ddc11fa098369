/*
 * A menu dialog: a named set of controls registered with a dialog manager, linked for directional
 * navigation, opened and closed as a unit, with selection changes deferred to the next update.
 * Update applies any pending selection, handles the cancel input through a back menu and/or back
 * callback, and updates every control, giving input only while Open. It then moves Opening to Open
 * when the manager reports the dialog fully open, and Closing to Closed once every control has
 * closed. Controls are stored by name, so linking and selection calls must use names already
 * added.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using IxviLix.Data;
using IxviLix.Gfx;
using IxviLix.Menu.Control;
using Microsoft.Xna.Framework.Audio;

namespace IxviLix.Menu
{
    public class DialogBase
    {
        public delegate void BackFunction(object tag);
        public delegate void OpenFunction(object tag);

        public enum States
        {
            Opening,
            Open,
            Closing,
            Closed
        }

        public States State;
        public string Name;
        public DialogMngr DialogMngr;

        /// <summary>
        /// Nonzero makes Open and Close ask the manager to show or hide animations.
        /// </summary>
        public int UsesAnims;
        /// <summary>
        /// Values for UsesAnims: DialogMngr.AnimsShow draws the mascot alone for 1, and the mascot
        /// with the three kittens for 2.
        /// </summary>
        public static class AnimTypes
        {
            public const int Character = 1;
            public const int Title = 2;
        }
        public bool RenderAnimsEarly;
        public Dictionary<string, Control.Base> Controls = new Dictionary<string, Control.Base>();

        private Point nextControlPos;
        private string defaultControl;
        /// <summary>
        /// Selection is double-buffered: SetSelected only records nextSelectedControl, and the swap
        /// happens at the start of the next Update.
        /// </summary>
        private string currentSelectedControl;
        private string nextSelectedControl;
        protected DialogPointer dialogPointer;

        public string onBackMenu;
        public OpenFunction onOpenFunction;
        public object onOpenFunctionData;
        public BackFunction onBackFunction;
        public object onBackFunctionData;

        public DialogBase(DialogMngr dialogMngr, string name, DialogPointer dialogPointer)
        {
            Name = name;
            DialogMngr = dialogMngr;
            // Registration happens in the constructor, so every constructed dialog is known to its
            // manager.
            DialogMngr.AddDialog(this);
            this.dialogPointer = dialogPointer;

            State = States.Closed;
            nextControlPos = new Point(dialogMngr.ScreenSize.X / 2, 32);
        }

        public virtual void SetBack(string onBackMenu)
        {
            this.onBackMenu = onBackMenu;
        }

        public virtual void SetOpenFunction(OpenFunction onOpenFunction, object data)
        {
            this.onOpenFunction = onOpenFunction;
            this.onOpenFunctionData = data;
        }

        public virtual void SetBackFunction(BackFunction onBackFunction, object data)
        {
            this.onBackFunction = onBackFunction;
            this.onBackFunctionData = data;
        }

        public virtual void Reset()
        {
            // Goes back to the first name ever passed to SetSelected; if there was none, null is
            // passed and nothing changes.
            SetSelected(defaultControl);
        }

        public virtual void AddControl(Control.Base control)
        {
            // A control whose name is already present replaces the earlier one.
            Controls[control.Name] = control;
            control.ParentDialog = this;
        }

        public virtual void LinkH(string[] names) // horizontal links
        {
            // Slot 1 gets the next name and slot 0 the previous, without wraparound; for [A,B,C],
            // A's slot 0 and C's slot 1 stay untouched, and a list of fewer than two names links
            // nothing.
            for (int a = 0; a < names.Length - 1; a++)
            {
                Controls[names[a]].DefaultLinks[1] = names[a + 1];
                Controls[names[a + 1]].DefaultLinks[0] = names[a];
            }
        }

        public virtual void LinkV(string bigName, string[] names) // vertical link to bigname when above, otherwise list
        {
            // Only the first name becomes bigName's slot-3 target, while every listed control's
            // slot 2 leads back to bigName; an empty list throws on names[0].
            Controls[bigName].DefaultLinks[3] = names[0];
            for (int a = 0; a < names.Length; a++)
            {
                Controls[names[a]].DefaultLinks[2] = bigName;
            }
        }

        public virtual void LinkV(string[] names) // vertical links
        {
            for (int a = 0; a < names.Length; a++)
            {
                // Slot 3 is the next name and slot 2 the previous, wrapping with modulo: for
                // [A,B,C], C's slot 3 is A and A's slot 2 is C. A single name links to itself.
                Controls[names[a]].DefaultLinks[3] = names[(a + 1) % names.Length];
                Controls[names[(a + 1) % names.Length]].DefaultLinks[2] = names[a];
            }
        }

        public virtual void LinkV2(string[] names) // vertical links, no loop at ends
        {
            for (int a = 0; a < names.Length - 1; a++)
            {
                Controls[names[a]].DefaultLinks[3] = names[a + 1];
                Controls[names[a + 1]].DefaultLinks[2] = names[a];
            }
        }

        public virtual void LinkV(string[] names, string bigName) // vertical links to bigname when below, otherwise list
        {
            // Mirrors the other overload: bigName's slot 2 is the first name, and every listed
            // control's slot 3 is bigName.
            Controls[bigName].DefaultLinks[2] = names[0];
            for (int a = 0; a < names.Length; a++)
            {
                Controls[names[a]].DefaultLinks[3] = bigName;
            }
        }

        public virtual void Open(bool isInstant)
        {
            // Runs before the state and controls change, so anything it sets is in place when each
            // control's Open runs.
            if (onOpenFunction != null)
                onOpenFunction(onOpenFunctionData);

            // An instant open goes straight to Open; otherwise Update waits for the manager to
            // report the dialog fully open.
            State = isInstant ? States.Open : States.Opening;
            foreach (Control.Base cog in Controls.Values)
            {
                cog.Open(isInstant);
            }
            if (UsesAnims > 0)
                DialogMngr.AnimsShow(UsesAnims, RenderAnimsEarly);
        }

        public virtual void Close(bool isInstant)
        {
            // An instant close sets Closed at once; otherwise Update keeps Closing until every
            // control reports Closed.
            State = isInstant ? States.Closed : States.Closing;
            foreach (Control.Base cog in Controls.Values)
            {
                cog.Close(isInstant);
            }
            if (UsesAnims > 0)
                DialogMngr.AnimsHide();
        }

        public virtual string GetSelected()
        {
            return currentSelectedControl;
        }

        public virtual void SetSelected(string name)
        {
            // The first name ever selected becomes the default that Reset returns to.
            if (defaultControl == null)
                defaultControl = name;
            nextSelectedControl = name;
        }

        public virtual void Update(Data.Update update, bool allowInput)
        {
            ProcessSelectionChange();
            // Cancel is handled only when input is allowed, the dialog is Open and a main input
            // exists; the sound plays even when neither a back menu nor a callback is set.
            if ((allowInput) && (State == States.Open) && (update.Input.Main != null) && (update.Input.Main.IsPressed(UserInput.Inputs.MenuCancel)))
            {
                DialogMngr.Audio.PlaySfx("menu_trans_out");
                if (onBackMenu != null)
                {
                    // With a back menu, the manager opens it and the back callback also runs if
                    // set; without one, only the callback runs. Either way allowInput becomes
                    // false, so controls get no input on the frame the cancel was handled.
                    DialogMngr.OpenMenu(onBackMenu, false);
                    allowInput = false;
                    if (onBackFunction != null)
                        onBackFunction(onBackFunctionData);
                }
                else if (onBackFunction != null)
                {
                    onBackFunction(onBackFunctionData);
                    allowInput = false;
                }
            }

            foreach (Control.Base cog in Controls.Values)
            {
                // Controls are updated every frame in every state, but get input only while the
                // dialog is Open.
                if (State == States.Open)
                    cog.Update(update, allowInput);
                else
                    cog.Update(update, false);
            }

            if (dialogPointer != null)
            {
                dialogPointer.Update(update);
            }

            switch (State)
            {
                case States.Opening:
                    {
                        if (DialogMngr.IsFullyOpen(Name))
                            State = States.Open;
                        break;
                    }

                case States.Closing:
                    {
                        // Assumes Closed, then falls back to Closing if any control is not yet
                        // Closed; e.g. one of three controls still closing keeps the dialog
                        // Closing for another frame.
                        State = States.Closed;
                        foreach (Control.Base cog in Controls.Values)
                        {
                            if (cog.State != Base.States.Closed)
                                State = States.Closing; // this one is not closed yet
                        }

                        break;
                    }
            }
        }

        public virtual void Render(IxviLix.Gfx.Data gfx)
        {
            if (dialogPointer != null)
                dialogPointer.Render(gfx);

            foreach (Control.Base cog in Controls.Values)
            {
                cog.Render(gfx);
            }
        }

        private void ProcessSelectionChange()
        {
            // Deselects the old control before selecting the new one and only then records it as
            // current, because DeselectControl reads the current name and SelectControl the
            // pending one.
            if (nextSelectedControl != null)
            {
                if (currentSelectedControl != null)
                    DeselectControl();

                SelectControl();
                currentSelectedControl = nextSelectedControl;
                nextSelectedControl = null;
            }
        }

        protected void DeselectControl()
        {
            if (dialogPointer != null)
                dialogPointer.LeaveControl();
            Controls[currentSelectedControl].IsSelected = false;
        }

        protected void SelectControl()
        {
            if (dialogPointer != null)
                dialogPointer.PointTo(Controls[nextSelectedControl]);

            // The name must be a key in Controls or the lookup throws KeyNotFoundException.
            Controls[nextSelectedControl].IsSelected = true;
        }
    }
}
