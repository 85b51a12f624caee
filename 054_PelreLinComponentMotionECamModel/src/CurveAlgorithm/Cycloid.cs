/*
 * Builds a cycloidal move between two key points. CalculateCoefficients stores the start point and
 * the span, and GetY, GetdY and GetddY evaluate position, slope and second derivative from the
 * normalized position (x - x1)/xt. Slope is zero at both ends, the second derivative runs through
 * one full sine period over the span, and jerk is reported as 0.
 */
using System;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// cycloid曲線,可計算yi,dyi,ddyi
    /// </summary>
    public class Cycloid : ICurve, ICoefficients2Point
    {
        private const double Omega = 1.0;
        private Vector _p1;
        private Vector _p2;
        private Vector _deltaPt;

        public Cycloid()
        {
            this.CurveProp = new Curves.CurveProperties()
            {
                IsAutoCalculateVelocity = true,
                IsAutoCalculateAcceleration = true,
                IsAutoCalculateJerk = true,
                IsSymmtryCanEdit = false,
                MinmumOfKeyPointNumber = 2,
            };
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
            _deltaPt = p2 - p1;
        }

        /// <summary>
        /// 根據X值,取得y值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetY(double x)
        {
            double y;
            var xDiff = x - _p1.X;

            // The sine term is 0 at both ends and halfway, so x = x1 gives y1, the midpoint gives
            // y1 + yt/2 and x = x2 gives y1 + yt.
            y = _deltaPt.Y * (xDiff / _deltaPt.X - 0.15915494309189535 * Math.Sin(2 * Math.PI * xDiff / _deltaPt.X));

            return _p1.Y + y;
        }

        /// <summary>
        /// 根據X值,取得dy值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetdY(double x)
        {
            // The slope peaks at 2*yt/xt halfway through the span, where the cosine is -1.
            double y = _deltaPt.Y * Omega / _deltaPt.X * (1 - Math.Cos(2 * Math.PI * (x - _p1.X) / _deltaPt.X));
            return y;
        }

        /// <summary>
        /// 根據X值,取得ddy值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetddY(double x)
        {
            double y = 2 * Math.PI * _deltaPt.Y * Math.Pow(Omega, 2) / Math.Pow(_deltaPt.X, 2) * Math.Sin(2 * Math.PI * (x - _p1.X) / _deltaPt.X);
            return y;
        }

        public double GetJerk(double x)
        {
            return 0;
        }
    }
}
