/*
 * Reads five presses of the X and Y inputs as a binary number and, if it names an allowed row of
 * the table, stores it as the assets' comp_idx, marks the options dirty and opens the "cheatchar"
 * dialog showing that row's three strings. Open clears the number and the position, so each
 * opening starts a new sequence.
 */
namespace IxviLix.Menu.Control
{
    using IxviLix.Data;
    using IxviLix.Gfx;
    using Microsoft.Xna.Framework;

    public class CheatCode : Base
    {
        /// <summary>
        /// Rows are indexed by the decoded value; columns 0, 1 and 2 go to the text1, text2 and
        /// text3 controls of the cheatchar dialog. Row 18 holds only empty strings and is never
        /// chosen.
        /// </summary>
        string[,] info = new string[24, 3]
        {
            {"Artist One", "artist-one.example", ""},
            {"Artist One", "artist-one.example", ""},
            {"Artist Two", "artist-two.example", ""},
            {"Artist Three", "artist-three.example", ""},
            {"Artist Four", "ArtistFour", "artist-four.example"},
            {"Artist Five", "artist-five.example", ""},
            {"Artist Five", "artist-five.example", ""},
            {"Artist Five", "artist-five.example", ""},

            {"Artist Six", "artist-six.example", "I like chocolate and blue roses"},
            {"Artist Seven", "artist-seven.example", ""},
            {"Artist Eight", "artist-eight.example", ""},
            {"Artist Nine", "artist-nine.example", ""},
            {"Artist Ten", "artist-ten.example", ""},
            {"Artist Nine", "artist-nine.example", ""},
            {"Artist Eleven", "artist-eleven.example", ""},
            {"Artist Twelve", "artist-twelve.example", ""},

            {"Artist Thirteen", "artist-thirteen.example", ""},
            {"Artist Fourteen", "artist-fourteen.example", ""},
            {"", "", ""},
            {"Artist Nine", "artist-nine.example", ""},

            {"Artist Fifteen", "artist-fifteen.example", ""},
            {"Artist Fifteen", "artist-fifteen.example", ""},
            {"Artist Sixteen", "artist-sixteen.example", ""},
            {"Artist Seventeen", "artist-seventeen.example", ""},
        };

        private IxviLix.Data.Options options;
        /// <summary>
        /// Bits gathered so far; a Y press at position idx adds 2 to the power idx, so the first
        /// press is the lowest bit.
        /// </summary>
        private int value;
        private int idx;

        public CheatCode(IxviLix.Data.Options options, IxviLix.Gfx.Assets assets, string name)
            : base(assets, name)
        {
            this.options = options;
        }

        public override void Open(bool isInstant)
        {
            this.value = 0;
            this.idx = 0;
            base.Open(isInstant);
        }

        public override void Update(IxviLix.Data.Update update, bool isInputable)
        {
            if (isInputable)
            {
                // X records a 0 bit by only advancing the position; X is checked first, so if both
                // are pressed in one update only X counts.
                if (update.Input.Main.IsPressed(UserInput.Inputs.X))
                {
                    this.idx++;
                }
                else if (update.Input.Main.IsPressed(UserInput.Inputs.Y))
                {
                    this.value += 1 << this.idx;
                    this.idx++;
                }

                // Five presses give 0 to 31, e.g. Y, X, Y, X, X gives 1 + 4 = 5 and selects row 5;
                // 24 and above lie past the table and 18 is its empty row, so those do nothing.
                if (idx == 5 && this.value < 24 && this.value != 18)
                {
                    this.assets.comp_idx = this.value;
                    this.options.IsDirty = true;
                    var dlg = this.ParentDialog.DialogMngr.Dialogs["cheatchar"];
                    var tb1 = (Text)dlg.Controls["text1"];
                    var tb2 = (Text)dlg.Controls["text2"];
                    var tb3 = (Text)dlg.Controls["text3"];
                    tb1.Message = info[this.value, 0];
                    tb2.Message = info[this.value, 1];
                    tb3.Message = info[this.value, 2];
                    this.ParentDialog.DialogMngr.OpenMenu("cheatchar", true);
                }
            }

            base.Update(update, isInputable);
        }
    }
}
