/*
 * Holds a number as an int scaled by 256 (eight fractional bits); addition adds the raw values and
 * converting to int drops the fraction.
 */
namespace IxviLix.BelrenexGame.Helper
{
    public struct FixedInt
    {
        private int value;

        static int Shift = 8;

        public FixedInt(int value, bool isShifted)
        {
            this.value = value;
            if (!isShifted)
                this.value <<= Shift;
        }

        public FixedInt(float value)
        {
            this.value = (int)(value * (1 << Shift));
        }
        
        public static FixedInt operator +(FixedInt l, FixedInt r)
        {
            return new FixedInt(l.value + r.value, true);
        }

        public static implicit operator int(FixedInt l)
        {
            // The shift floors: 384 (1.5) gives 1, and -128 (-0.5) gives -1.
            return l.value >> Shift;
        }
    }
}
