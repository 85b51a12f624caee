/*
 * Fits a cubic between two key points with a given slope at each end. CalculateCoefficients solves
 * the coefficients from the span and both velocities. GetY, GetdY, GetddY and GetJerk then
 * evaluate the cubic and its derivatives at x measured from the start point. The coefficients must
 * be computed before any getter is called, and jerk is constant across the span.
 */
using System;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// 三階多項式曲線,可計算yi,dyi,ddyi
    /// </summary>
    public class DMarsPolynomial3_MM : ICurve, ICoefficients2PointWithVelocity
    {
        private bool isSymmetryEdit = false;

        #region Field

        /// <summary>
        /// y=c3x^3+c2x^2+c1x+c0=0
        /// </summary>
        private double _c0;
        private double _c1;
        private double _c2;
        private double _c3;

        /// <summary>
        /// 起訖點
        /// </summary>
        private Vector _startPt;
        private Vector _endPt;
        private double _delta_x;
        private double _delta_y;

        /// <summary>
        /// 起訖點之速度
        /// </summary>
        private double V0;
        private double V1;

        #endregion

        public DMarsPolynomial3_MM()
        {
            this.CurveProp = new Curves.CurveProperties()
            {
                IsAutoCalculateVelocity = false,
                IsAutoCalculateAcceleration = true,
                IsAutoCalculateJerk = true,
                IsSymmtryCanEdit = false,
                MinmumOfKeyPointNumber = 2,
            };
        }

        public Curves.CurveProperties CurveProp { get; }

        /// <summary>
        /// 根據2點的位置(x,y)+2點的速度,計算係數,供後續GetY(),GetdY(),GetddY()使用
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="velocity1"></param>
        /// <param name="p2"></param>
        /// <param name="velocity2"></param>
        public void CalculateCoefficients(Vector p1, double velocity1, Vector p2, double velocity2)
        {
            _startPt = p1;
            _endPt = p2;
            _delta_x = _endPt.X - _startPt.X;
            _delta_y = _endPt.Y - _startPt.Y;
            //假設p1.X=0, 剛好(start+ _delta_x)=_endPt.X
            V0 = velocity1;
            V1 = velocity2;
            isSymmetryEdit = false;

            _c0 = 0;
            // With x measured from the start, the constant term is 0 because GetY adds _startPt.Y,
            // and the linear term is the start slope, so y and slope match the start point at
            // local x 0.
            _c1 = V0;
            // These two terms make y reach _delta_y and the slope reach V1 at local x = _delta_x.
            // For p1=(0,0), p2=(2,4) and both velocities 0: c2 = 12/4 = 3 and c3 = -8/8 = -1, so
            // GetY(2) = -8+12 = 4 and GetdY(2) = -12+12 = 0.
            _c2 = (3 * _delta_y - _delta_x * (V1 + 2 * V0)) / _delta_x / _delta_x;
            _c3 = ((_delta_x * (V0 + V1)) - 2 * _delta_y) / _delta_x / _delta_x / _delta_x;
        }

        /// <summary>
        /// 根據X值,取得y值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetY(double x)
        {
            double localX = x - _startPt.X;
            return _c3 * (Math.Pow(localX, 3)) + _c2 * (Math.Pow(localX, 2)) + _c1 * (localX) + _c0 + _startPt.Y;
        }

        /// <summary>
        /// 根據X值,取得dy值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetdY(double x)
        {
            double localX = x - _startPt.X;
            return 3 * _c3 * (Math.Pow(localX, 2)) + 2 * _c2 * (localX) + _c1;
        }

        /// <summary>
        /// 根據X值,取得ddy值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetddY(double x)
        {
            double localX = x - _startPt.X;
            return 6 * _c3 * (localX) + 2 * _c2;
        }

        /// <summary>
        /// 根據X值,取得jerk值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetJerk(double x)
        {
            return 6 * _c3;
        }
    }
}
