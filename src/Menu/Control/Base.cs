/*
 * Base menu control: a small state machine that Update drives by dispatching to one virtual hook
 * per state, then handling directional navigation whenever a main input exists. Controls find each
 * other by Name through the parent dialog's Controls, and Links holds for each direction the name
 * of the control to move to. Open copies DefaultLinks into Links, so DefaultLinks should be filled
 * before Open is called. ParentDialog must be set before Update reaches the Opening state or moves
 * the selection.
 */
namespace IxviLix.Menu.Control
{
    public class Base
    {
        public enum States { Opening, OpenInactive, OpenActive, Closing, Closed }
        
        public States State;

        public DialogBase ParentDialog;
        public string Name;

        private bool isHighlighted;

        public bool IsSelected { get { return isHighlighted; } set { SetHighlighted(value); } }

        protected Gfx.Assets assets;

        /// <summary>
        /// Indexed by direction as UpdateUserInput reads it: 0 left, 1 right, 2 up, 3 down.
        /// </summary>
        public string[] Links = new string[4];
        public string[] DefaultLinks = new string[4];

        protected bool hasPointer;

        private string onSelectMenu;
        private string onSelectControl;

        public Base(Gfx.Assets assets, string name)
        {
            this.assets = assets;
            this.isHighlighted = false;
            this.Name = name;

            State = States.Closed;
            hasPointer = false;
            // Every link starts as the control's own name, which UpdateUserInput treats as nowhere
            // to move; DefaultLinks entries stay null until set.
            for (int i = 0; i < Links.Length; i++) { Links[i] = name; }
        }

        public virtual void Open(bool isInstant)
        {
            State = (isInstant) ? States.OpenActive : States.Opening;
            // A copy, so the back-links written during navigation never change DefaultLinks, and
            // each Open discards them and restores the defaults.
            Links = (string[])DefaultLinks.Clone();
        }
        public virtual void Close(bool isInstant)
        {
            State = (isInstant) ? States.Closed : States.Closing;
        }

        public virtual void SetHasDialogPointer(bool hasPointer)
        {
            this.hasPointer = hasPointer;
        }

        public virtual void Update(Data.Update update, bool isInputable)
        {
            switch (State)
            {
                case States.Opening: UpdateOpening(update, isInputable); break;
                case States.OpenActive: UpdateOpenActive(update, isInputable); break;
                case States.OpenInactive: UpdateOpenInactive(update, isInputable); break;
                case States.Closing: UpdateClosing(update, isInputable); break;
                case States.Closed: UpdateClosed(update, isInputable); break;
            }
            // Input is handled after the state hook and in every state, Closed included; the only
            // gates are a non-null main input here and isInputable plus IsSelected inside.
            if (update.Input.Main != null) { UpdateUserInput(update, isInputable); }
        }

        public virtual void UpdateHidden(Data.Update update, bool isInputable) { }

        public virtual void UpdateOpening(Data.Update update, bool isInputable)
        {
            // Opening has no animation of its own; it waits until the parent dialog reports Open.
            if (ParentDialog.State == DialogBase.States.Open) { State = States.OpenActive; }
        }

        public virtual void UpdateOpenActive(Data.Update update, bool isInputable) { }

        public virtual void UpdateOpenInactive(Data.Update update, bool isInputable) { }

        /// <summary>
        /// Closing takes a single update to reach Closed.
        /// </summary>
        public virtual void UpdateClosing(Data.Update update, bool isInputable) { State = States.Closed; }

        public virtual void UpdateClosed(Data.Update update, bool isInputable) { }

        public virtual void UpdateUserInput(Data.Update update, bool isInputable)
        {
            if (!isInputable || !IsSelected) { return; }
            // Stays -1 when no direction is pressed; if several are, the first in the order Left,
            // Right, Up, Down wins.
            int dir = -1;
            if (update.Input.Main.IsPressedOrRepeated(Data.UserInput.Inputs.Left)) { dir = 0; }
            else if (update.Input.Main.IsPressedOrRepeated(Data.UserInput.Inputs.Right)) { dir = 1; }
            else if (update.Input.Main.IsPressedOrRepeated(Data.UserInput.Inputs.Up)) { dir = 2; }
            else if (update.Input.Main.IsPressedOrRepeated(Data.UserInput.Inputs.Down)) { dir = 3; }
            if (dir != -1)
            {
                string nextName = Links[dir];
                // A null link or a link back to this control means there is nowhere to go in that
                // direction.
                if (nextName != null && nextName != Name)
                {
                    ParentDialog.DialogMngr.Audio.PlaySfx("menu_sel_move");
                    // Points the target's opposite link back here, so pressing the reverse
                    // direction returns: moving right (1) from "A" to "B" sets B's left link (0)
                    // to "A".
                    ParentDialog.Controls[nextName].Links[GetOpposite(dir)] = Name;
                    ParentDialog.SetSelected(nextName);
                }
            }
        }

        public virtual void Render(Gfx.Data gfx) { }

        protected virtual void SetHighlighted(bool isHighlighted) { this.isHighlighted = isHighlighted; }

        public virtual void OnSelectResetMenu(string menu, string control)
        {
            // Only recorded here; OnSelected uses it to select a control in another dialog.
            onSelectMenu = menu;
            onSelectControl = control;
        }

        protected virtual void OnSelected()
        {
            // With no menu recorded, OnSelected does nothing.
            if (onSelectMenu != null)
            {
                DialogBase menu = ParentDialog.DialogMngr.Dialogs[onSelectMenu];
                menu.SetSelected(onSelectControl);
            }
        }

        /// <summary>
        /// Swaps left with right and up with down; any other value gives -1.
        /// </summary>
        protected int GetOpposite(int dir)
        {
            switch (dir)
            {
                case 0: return 1;
                case 1: return 0;
                case 2: return 3;
                case 3: return 2;
            }
            return -1;
        }
    }
}
