using PelreLin.Component.Common.Utils;
using System.Linq;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// This calculte the servo gear ratio numerator, denominator and PulsePerTurn.
    /// In ASADA equation, the numerator and denominator of servo electronic gear ratio are fraction numbers.
    /// The value of max Resolution from device description is a float point value in 'guid'.
    /// So first, we devide max Resolution by 10000 to become a float point value to satisfy ASADA format.Then use conitinuous fractionation algorithm to extract the numerator and denominator of ASADA format.
    /// </summary>
    public static class ServoGearRatioCalculator
    {
        public static void GetNumeratorAndDenominator(int maxResolution, out uint numerator, out uint denominator)
        {
            int iMaxRis = 10000;
            // maxResolution is scaled by 1/10000 before it is split into a fraction; for example
            // 1280000 gives 128.0, which should give 128/1.
            double dValue = ((double)maxResolution / (double)iMaxRis);

            uint uiNumerator = 0;
            uint uiDenominator = 1;

            ComputationMethod.SplitToFraction(dValue, out uiNumerator, out uiDenominator);
            numerator = uiNumerator;
            denominator = uiDenominator;
        }

        public static uint GetPulsePerTurn(uint maxResolution, uint denominator, uint numerator)
        {
            // Computes resolution / numerator * denominator in double, then cuts to uint; for
            // example 1280000 / 128 * 1 = 10000. A numerator of 0 divides by zero.
            return (uint)((double)maxResolution / (double)numerator * denominator);
        }
    }
}
