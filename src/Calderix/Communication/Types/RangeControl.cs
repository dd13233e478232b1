/*
 * Clamps values into a range, for doubles and ints alike.
 */
namespace Calderix.Communication.Types
{
    /// <summary>
    /// Clamps a value into min..max, e.g. MinMax(20, -80, 12) gives 12.
    /// </summary>
    public static class RangeControl
    {
        public static double MinMax(double value, double min, double max)
        {
            // Max is tested first, so with min above max, MinMax(5, 10, 0) gives 0; a NaN fails
            // both tests and comes back unchanged.
            if (value > max)
            {
                return max;
            }
            if (value < min)
            {
                return min;
            }
            return value;
        }

        public static int MinMax(int value, int min, int max)
        {
            if (value > max)
            {
                return max;
            }
            if (value < min)
            {
                return min;
            }
            return value;
        }
    }
}
