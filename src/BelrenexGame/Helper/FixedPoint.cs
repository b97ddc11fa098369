/*
 * Pairs two FixedInt values as an X/Y coordinate, building both with the same isShifted flag.
 */
namespace IxviLix.BelrenexGame.Helper
{
    public struct FixedPoint
    {
        public FixedInt X;
        public FixedInt Y;
        public FixedPoint(int x, int y, bool isShifted)
        {
            X = new FixedInt(x, isShifted);
            Y = new FixedInt(y, isShifted);
        }
    }
}
