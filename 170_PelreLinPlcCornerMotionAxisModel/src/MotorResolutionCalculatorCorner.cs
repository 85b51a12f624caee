/*
 * Derives the stroke and the electronic gear ratio from a user-supplied pulse count B. The
 * circumference or pitch is split into a fraction F/E, and the stroke is B·C·E divided by D·F,
 * where C and D are the gearbox input and output. The gear ratio divides the maximum resolution
 * and B by their greatest common divisor. Failures surface as exceptions with resource messages,
 * which the checker turns into error items.
 */
using System;

using PelreLin.Component.Common.Utils;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    public class MotorResolutionCalculatorCorner
    {
        //input
        private double circumferenceOrPitchFE;
        private uint _MaxResolution;
        //g.c.d(G,H)___if___E=0||F=0
        private uint numeratorF;//子

        private uint denominatorE;//母

        #region EtherCat Param Def
        //电子齿轮设定

        private uint gearBoxInputC;

        private uint gearBoxOutputD;
        #endregion
        private uint accuracyL;

        internal MotorResolutionCalculatorCorner(uint maxResulotion, double circumferenceOrPitch, uint gearBoxInput, uint gearBoxOutput, uint positioningAccuracy)
        {
            _MaxResolution = maxResulotion;

            circumferenceOrPitchFE = circumferenceOrPitch;
            gearBoxInputC = gearBoxInput;
            gearBoxOutputD = gearBoxOutput;

            // L is 10 to the power of the positioning accuracy; for example, an accuracy of 3
            // gives 1000.
            accuracyL = (uint)Math.Pow(10, positioningAccuracy);
        }

        internal double GetServoStrokeByPulsePerTurn(uint pulseCountsOfTravel)
        {

            //输入计算所需要得所有值
            uint B = pulseCountsOfTravel;

            //Errors
            try
            {

                // numeratorF and denominatorE are stored in fields, so they hold the result of the
                // latest call.
                ComputationMethod.SplitToFraction(this.circumferenceOrPitchFE,
                                                  out numeratorF, out denominatorE);
            }
            catch (OverflowException)
            {
                throw new Exception(ResourceAxisCorner.CircumferenceOrPitchNotComputed);
            }
            ulong LHS;
            try
            {
                // checked raises OverflowException for a product beyond ulong, and it is rethrown
                // with a resource message.
                LHS = checked((ulong)B * (ulong)gearBoxInputC * (ulong)denominatorE);
            }
            catch (OverflowException)
            {
                throw new Exception(ResourceAxisCorner.TheServoGearRatioCheckError_Num1);
            }
            ulong RHS;
            try
            {
                RHS = checked((ulong)gearBoxOutputD * (ulong)numeratorF);
            }
            catch (OverflowException)
            {
                throw new Exception(ResourceAxisCorner.TheMotorResolutionCheckError_Num2);
            }

            // Example: B 10000, C 1, D 1 and a pitch split as 5/1 give 10000·1·1 / (1·5) = 2000.
            return (double)LHS / (double)RHS;
        }

        internal uint GetGearRatioNumerator(uint pulseCountsOfTravel)
        {
            //MaxResolution / hcf(MaxResolution, CountsOfTravel);
            try
            {
                // Example: maximum resolution 131072 and B 10000 share the factor 16, so the
                // numerator is 8192 and the denominator is 625.
                uint hcf = this.GetHcf2(pulseCountsOfTravel);
                return _MaxResolution / hcf;

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        internal uint GetGearRatioDenominator(uint pulseCountsOfTravel)
        {
            //CountsOfTravel / hcf(MaxResolution,CountsOfTravel);
            try
            {
                uint hcf = this.GetHcf2(pulseCountsOfTravel);
                return pulseCountsOfTravel / hcf;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        internal double GetPerPulse(uint pulseCountsOfTravel)
        {
            try
            {
                var stroke = this.GetServoStrokeByPulsePerTurn(pulseCountsOfTravel);

                // Length per pulse; for example, a stroke of 2000 gives 0.0005.
                return 1 / stroke;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private uint GetHcf2(uint pulseCountsOfTravel)
        {
            try
            {
                ulong num = _MaxResolution;
                ulong num2 = pulseCountsOfTravel;

                return (uint)ComputationMethod.GCD(num, num2);

            }
            catch
            {
                // A GCD failure of any kind is reported as B not being computable.
                throw new Exception(ResourceAxisCorner.ParamBPulseCountsofTravelCannotBeComputed);
            }
        }

    }
}
