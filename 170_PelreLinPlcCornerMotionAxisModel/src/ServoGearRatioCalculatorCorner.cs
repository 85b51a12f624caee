/*
 * Computes the electronic gear ratio when the servo's maximum resolution is known.
 * ComputBasicParams must run before A, B, PPR or the ratio properties are read, because it fills
 * those fields. It reduces C·E over D·F·L to lowest terms A/B, where F/E is the circumference or
 * pitch as a fraction and L is 10 to the power of the positioning accuracy. It then stores
 * gcd(maxResolution·A, B) in hcf2 for the numerator and denominator.
 */
using System;


using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.Axis.Model.Errors;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    public class ServoGearRatioCalculatorCorner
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

        //output
        private double A;

        private double B;

        private uint hcf2;

        internal ServoGearRatioCalculatorCorner(uint maxResulotion, double circumferenceOrPitch, uint gearBoxInput, uint gearBoxOutput, int positioningAccuracy)
        {
            _MaxResolution = maxResulotion;

            circumferenceOrPitchFE = circumferenceOrPitch;
            gearBoxInputC = gearBoxInput;
            gearBoxOutputD = gearBoxOutput;

            // For example, an accuracy of 3 makes L 1000, which is also the value ServoStroke
            // reports.
            accuracyL = (uint)Math.Pow(10, positioningAccuracy);
        }

        internal uint PulseCountsOfTravelB
        {
            get
            {
                return (uint)this.B;
            }
        }

        internal uint RevolutionsOfMotorA
        {
            get
            {
                return (uint)(this.A);
            }
        }
        internal uint MaxResolution
        {
            get
            {
                return _MaxResolution;
            }
        }

        internal uint PPR
        {
            get
            {
                // Integer truncation applies: B 5000 with A 3 gives 1666.
                return (uint)(this.B / this.A);
            }
        }

        /// <summary>
        /// Example: with maximum resolution 131072, A 1 and B 5000, hcf2 is 8, so the numerator is
        /// 16384.
        /// </summary>
        internal uint GearRatioNumerator
        {
            get
            {
                //minm(dn, dm) / hcf(dm,dn)
                return (uint)(_MaxResolution * A / hcf2);
            }
        }

        /// <summary>
        /// Continuing the same example, 5000 / 8 gives a denominator of 625.
        /// </summary>
        internal uint GearRatioDenominator
        {
            get
            {
                //hcf(dm,dn) = hcf(A* n_Max,B), 
                return (uint)(B / hcf2);
            }
        }


        internal double ServoStroke
        {
            get
            {
                return this.accuracyL;

            }
        }

        internal double PerPulse
        {
            get
            {
                // Reciprocal of L, so an accuracy of 3 gives 0.001.
                return 1.0d / accuracyL;
            }
        }

        internal void ComputBasicParams()
        {

            // Every output field is overwritten on each call, so results reflect the current
            // inputs.
            this.ComputBasicParams1();

        }


        private void ComputBasicParams1()
        {
            //输入计算所需要得所有值

            //Errors
            try
            {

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
                LHS = checked((ulong)gearBoxInputC * (ulong)denominatorE);
            }
            catch (OverflowException)
            {
                throw new Exception(ResourceAxisCorner.TheServoGearRatioCheckError_Num1);
            }
            ulong RHS;
            try
            {
                RHS = checked((ulong)gearBoxOutputD * (ulong)numeratorF * (ulong)accuracyL);
            }
            catch (OverflowException)
            {
                throw new Exception(ResourceAxisCorner.TheServoGearRatioCheckError_Num2);
            }
            // Example: C 1, E 1, D 1, F 5 and L 1000 give LHS 1 and RHS 5000, with GCD 1, so A is
            // 1 and B is 5000.
            var GCD = ComputationMethod.GCD(LHS, RHS);
            //A and B

            try
            {
                A = checked(LHS / GCD);
            }
            catch (OverflowException)
            {
                throw new Exception(ResourceAxisCorner.ParamARevolutionsofMotorCannotBeComputed);
            }
            try
            {
                // B must fit a uint. A larger quotient overflows and is reported as B not being
                // computable.
                B = checked((uint)(RHS / GCD));
            }
            catch (OverflowException)
            {
                throw new Exception(ResourceAxisCorner.ParamBPulseCountsofTravelCannotBeComputed);
            }

            try
            {
                ulong num = checked(_MaxResolution * (ulong)A);
                ulong num2 = checked((ulong)B);
                // The product of maximum resolution and A is taken in ulong before the GCD, so a
                // value that does not fit a uint ends in the same B error.
                hcf2 = checked((uint)ComputationMethod.GCD(num, num2));
            }
            catch
            {
                throw new Exception(ResourceAxisCorner.ParamBPulseCountsofTravelCannotBeComputed);
            }
        }

    }
}
