using System;
using System.ComponentModel;
using SolsaVel.Common.Utility;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// Keeps the acceleration settings of an axis consistent. They can be given two ways: directly
    /// (IsDirectSetting: acceleration, deceleration and jerk), or as the time to reach the maximum
    /// velocity (ms) with the share of that time spent at constant acceleration (ratio, %; the
    /// rest is split evenly between the two jerk phases, as the motion curves draw it). A change
    /// of one side recomputes the other:
    /// jerk phase tj = T * (100 - ratio) / 200, acceleration A = V / (T - tj), jerk J = A / tj.
    /// With "same as above" the deceleration follows the acceleration.
    /// </summary>
    public abstract class MotionParameterCalController : PropertyObservable
    {
        protected abstract bool IsDirectSetting { get; }
        protected abstract bool IsSameAsAbove { get; }
        protected abstract double MaxVelocity { get; }
        protected abstract double Acceleration { get; set; }
        protected abstract double Deceleration { get; set; }
        protected abstract double Jerk { get; set; }
        protected abstract double AccTime { get; set; }
        protected abstract double DecTime { get; set; }
        protected abstract int AccRatio { get; set; }
        protected abstract int DecRatio { get; set; }

        /// <summary>
        /// A new maximum velocity changes the rates in the time setting, the times in the direct one.
        /// </summary>
        public void MaxVelocityChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDirectSetting) ComputeFromRates();
            else ComputeFromTimes();
        }

        public void AccelerationTimeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDirectSetting) return;
            if (IsSameAsAbove) DecTime = AccTime;
            ComputeFromTimes();
        }

        public void DecelerationTimeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDirectSetting) return;
            ComputeFromTimes();
        }

        public void AccelerationRatioChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDirectSetting) return;
            if (IsSameAsAbove) DecRatio = AccRatio;
            ComputeFromTimes();
        }

        public void DecelerationRatioChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDirectSetting) return;
            ComputeFromTimes();
        }

        public void AccelerationChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!IsDirectSetting) return;
            if (IsSameAsAbove) Deceleration = Acceleration;
            ComputeFromRates();
        }

        public void DecelerationChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!IsDirectSetting) return;
            ComputeFromRates();
        }

        public void JerkChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!IsDirectSetting) return;
            ComputeFromRates();
        }

        public void SameAsAboveChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!IsSameAsAbove) return;
            if (IsDirectSetting)
            {
                Deceleration = Acceleration;
                ComputeFromRates();
            }
            else
            {
                DecTime = AccTime;
                DecRatio = AccRatio;
                ComputeFromTimes();
            }
        }

        /// <summary>
        /// Acceleration, deceleration and jerk from the times and ratios.
        /// </summary>
        private void ComputeFromTimes()
        {
            double velocity = MaxVelocity;
            double accJerkTime = JerkTime(AccTime, AccRatio);
            double decJerkTime = JerkTime(DecTime, DecRatio);
            double acc = Rate(velocity, AccTime - accJerkTime);
            double dec = Rate(velocity, DecTime - decJerkTime);
            if (acc > 0) Acceleration = acc;
            if (dec > 0) Deceleration = dec;
            if (acc > 0 && accJerkTime > 0) Jerk = acc / (accJerkTime / 1000.0);
        }

        /// <summary>
        /// Times and ratios from acceleration, deceleration and jerk.
        /// </summary>
        private void ComputeFromRates()
        {
            double velocity = MaxVelocity;
            double jerk = Jerk;
            if (Acceleration > 0)
            {
                double jerkTime = jerk > 0 ? Acceleration / jerk * 1000.0 : 0;
                double time = velocity / Acceleration * 1000.0 + jerkTime;
                AccTime = time;
                AccRatio = RatioOf(jerkTime, time);
            }
            if (Deceleration > 0)
            {
                double jerkTime = jerk > 0 ? Deceleration / jerk * 1000.0 : 0;
                double time = velocity / Deceleration * 1000.0 + jerkTime;
                DecTime = time;
                DecRatio = RatioOf(jerkTime, time);
            }
        }

        private static double JerkTime(double time, int ratio)
        {
            return time * (100 - ratio) / 200.0;
        }

        private static double Rate(double velocity, double timeMs)
        {
            return timeMs > 0 ? velocity / (timeMs / 1000.0) : 0;
        }

        private static int RatioOf(double jerkTime, double time)
        {
            return time > 0 ? (int)Math.Round(100 - jerkTime * 200.0 / time) : 0;
        }
    }
}
