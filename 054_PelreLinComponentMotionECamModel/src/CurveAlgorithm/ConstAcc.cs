/*
 * Builds a constant-acceleration, then constant-deceleration move between two key points.
 * CalculateCoefficients stores the start point and the span, so it must run before GetY, GetdY or
 * GetddY. Those three evaluate position, slope and second derivative, and each switches formula at
 * the midpoint of the span. The second derivative is a positive constant in the first half and the
 * same value negated in the second, and jerk is reported as 0.
 */
using System;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// 等加速等減速曲線,可計算yi,dyi,ddyi.(ConstAccGoingset)
    /// </summary>
    public class ConstAcc : ICurve, ICoefficients2Point
    {
        /// <summary>
        /// Omega is 1.0, so the Omega and Omega-squared factors in GetdY and GetddY leave their
        /// results unchanged.
        /// </summary>
        private const double Omega = 1.0;
        private Vector _p1;
        private Vector _p2;
        private Vector _deltaPt;

        public ConstAcc()
        {
            this.CurveProp = new Curves.CurveProperties() { IsAutoCalculateVelocity = true, IsAutoCalculateAcceleration = true, IsAutoCalculateJerk = true,IsSymmtryCanEdit=false,MinmumOfKeyPointNumber=2};
        }

        public Curves.CurveProperties CurveProp { get; }

        /// <summary>
        /// 計算2點的係數
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        public void CalculateCoefficients(Vector p1, Vector p2)
        {
            _p1 = p1;
            _p2 = p2;
            // The getters work from _p1 and this difference, and _deltaPt.X is a divisor in each
            // formula of GetY, GetdY and GetddY.
            _deltaPt = p2 - p1;
        }

        /// <summary>
        /// 根據X值,取得y值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetY(double x)
        {
            /**
             *     Criterion:
             *     x-xi<=xt/2        y=2*yt*((x-xi)^2)/(xt^2)       
             *     x-xi>xt/2         y=yt*(1-2*((1-(x-xi)/xt)^2))   
             *   xdiff: x - xi    
             */
            double y;
            var xDiff = x - _p1.X;
            // A point at exactly half the span takes the first branch, and both branches give the
            // same value there. With p1=(0,0) and p2=(10,20): x=5 gives 2*20*25/100=10, x=7.5
            // gives 20*(1-2*0.25^2)=17.5, and x=10 gives 20.
            if (xDiff / _deltaPt.X <= 0.5)
            {
                y = 2 * _deltaPt.Y * (Math.Pow(xDiff, 2) / Math.Pow(_deltaPt.X, 2));
            }
            else
            {
                y = _deltaPt.Y * (1 - 2 * Math.Pow(1 - xDiff / _deltaPt.X, 2));
            }

            return _p1.Y + y;
        }

        /// <summary>
        /// 根據X值,取得dy值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetdY(double x)
        {
            /**
             *     Criterion:
             *     y'=4*yt*(x-xi)*Omega/(xt^2) (if x-xi<=xt/2),
             *     y'=4*yt*Omega/xt*(1-(x-xi)/xt) (if x-xi>xt/2)
             *   xdiff: x - xi    
             */
            double y;
            if ((x - _p1.X) / _deltaPt.X <= 0.5)
            {
                y = (4 * _deltaPt.Y * Omega) * (x - _p1.X) / Math.Pow(_deltaPt.X, 2);
            }
            else
            {
                // Slope peaks at 2*yt/xt at the midpoint (4 for the example in GetY) and falls
                // linearly to 0 at the end point.
                y = (4 * _deltaPt.Y * Omega) / _deltaPt.X * (1 - (x - _p1.X) / _deltaPt.X);
            }

            return y;
        }

        /// <summary>
        /// 根據X值,取得ddy值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetddY(double x)
        {
            double y;
            if ((x - _p1.X) / _deltaPt.X <= 0.5)
            {
                y = (4 * _deltaPt.Y * Math.Pow(Omega, 2)) / Math.Pow(_deltaPt.X, 2);
            }
            else
            {
                y = -(4 * _deltaPt.Y * Math.Pow(Omega, 2)) / Math.Pow(_deltaPt.X, 2);
            }

            return y;
        }

        public double GetJerk(double x)
        {
            return 0;
        }
    }
}
