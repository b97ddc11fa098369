/*
 * Shows numbered tutorial messages, each made of one or more pages, in a shared CharacterMessage
 * box. Show opens page 0 of a message. While the box is fully open, pressing MenuSkip moves to the
 * next page, or closes the box after the last page. If the box is closed while a page after the
 * first is still pending, Update opens it again on that page.
 */
using System;
using IxviLix.Gfx;
using IxviLix.Menu;
using IxviLix.Data;

namespace IxviLix.Gameplay
{
    public class Tutorial
    {
        private CharacterMessage charMsg;
        public bool IsOn = false;
        public bool IsFullyOpen
        {
            get { return charMsg.IsFullyOpen; }
        }
        public bool IsClosed
        {
            // True only when the box is closed and no page is pending, meaning msgSubIdx is 0 or
            // equals the page count. Example: message 3 has two pages, so after one skip msgSubIdx
            // is 1, and a closed box still reports not closed.
            get { return charMsg.IsClosed && (msgSubIdx <= 0 || msgSubIdx >= texts[msgIdx].Length); }
        }
        private int msgIdx;
        private int msgSubIdx;
        /// <summary>
        /// Each inner array holds one message's pages in order; the inline {c:...} tags and \n
        /// breaks are left for the message box to handle.
        /// </summary>
        private string[][] texts = new string[][]{
            new string[]{
                "Help {c:blu}steer the kittens{c:ori} to\nreach the rescue boats."
            },
            new string[]{
                "Kittens can only \nsteer {c:blu}up{c:ori} and {c:blu}down{c:ori}.",
                "Press {c:gre}Y{c:ori}, {c:gre}X{c:ori}, and\n{c:gre}A{c:ori} to steer them.",
                "Or press {c:gre}START{c:ori} to bring\n up the pause menu."
            },
            new string[]{
                "Blue Flags represent\n{c:blu}checkpoints{c:ori}.",
                "{c:blu}Checkpoints{c:ori} record\npassing kittens."
            },
            new string[]{
                "{c:red}Hitting obstacles{c:ori}\n{c:blu}loses a life{c:ori}.",
                "All kittens also go back to the {c:blu}last checkpoint{c:ori}."
            },
            new string[]{
                "Watch every kitten! Don't\nlet any {c:red}hit obstacles{c:ori}."
            },
            new string[]{
                "Some water flows\nat {c:red}different speeds{c:ori}.",
                "Learn to look\nand plan ahead!"
            },
            new string[]{
                "Kittens try to steer immediately when told to!",
                "If they can't, they {c:blu}remember the instructions{c:ori}",
                "...and will steer as soon as they can afterwards!",
                "Use this to {c:blu}tell them to steer as early as possible{c:ori}."
            },
            new string[]{
                "Get kittens to the boats as safely as possible...",
                "...before they {c:red}lose\nall their lives{c:ori}!"
            }
        };

        public Tutorial(Gfx.Data gfx, Assets assets, CharacterMessage charMsg)
        {
            this.charMsg = charMsg;
        }
        public void Init()
        {
            // -1 marks that no message has been chosen yet.
            msgIdx = -1;
        }
        public void Update(Data.Update update)
        {
            if (charMsg.IsClosed && msgSubIdx > 0 && msgSubIdx < texts[msgIdx].Length)
            {
                charMsg.SetContent(texts[msgIdx][msgSubIdx], "comp_char");
                charMsg.Open();
            }
            // Skip presses count only once the box is fully open, so a press while it is still
            // opening is ignored.
            if (IsFullyOpen && update.Input.Main.IsPressed(UserInput.Inputs.MenuSkip))
            {
                ProgressOrHide();
            }
        }
        public void Show(int msgIdx)
        {
            this.msgIdx = msgIdx;
            msgSubIdx = 0;
            charMsg.SetContent(texts[msgIdx][msgSubIdx], "comp_char");
            charMsg.Open();
        }
        private void ProgressOrHide()
        {
            // Example: message 1 has three pages; the third skip raises the index to 3, which
            // equals the page count and closes the box. Before that, each skip swaps the text in
            // place without reopening the box.
            msgSubIdx++;
            if (msgSubIdx == texts[msgIdx].Length)
            {
                charMsg.Close();
                return;
            }
            charMsg.UpdateContent(texts[msgIdx][msgSubIdx]);
        }
    }
}
