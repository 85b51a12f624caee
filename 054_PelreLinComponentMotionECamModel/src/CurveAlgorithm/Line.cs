/*
 * Models a straight segment through two points as y = m·x + b in absolute master position, with a
 * constant slope and zero higher derivatives. CalculateCoefficients must be called before the
 * getters.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// 直線演算法來源：一階二點方程式
    /// </summary>
    public class Line : ICurve, ICoefficients2Point
    {
        #region Member

        private Vector _p1;
        private Vector _p2;
        private double _m;
        private double _b;

        #endregion

        public Line()
        {
            #region Curve Property

            CurveProp = new CurveProperties();
            CurveProp.MinmumOfKeyPointNumber = 2;
            CurveProp.IsAutoCalculateVelocity = true;
            CurveProp.IsAutoCalculateAcceleration = true;
            CurveProp.IsAutoCalculateJerk = true;
            CurveProp.IsSymmtryCanEdit = false;

            #endregion


        }

        #region Interface member

        public CurveProperties CurveProp { get; }

        // 符合一階二個點方程式
        public void CalculateCoefficients(Vector p1, Vector p2)
        {
            this._p1 = p1;
            this._p2 = p2;

            // Line Term
            Vector deltaPt = p2 - p1;
            // m is Δy/Δx and b is the value at master 0. For example, p1 (0, 10) and p2 (100, 30)
            // give m = 0.2, b = 10 and GetY(50) = 20. Equal X values make Δx zero, and double
            // division then yields an infinity or NaN rather than throwing.
            _m = deltaPt.Y / deltaPt.X;
            _b = p1.Y - _m * p1.X;
        }

        public double GetY(double x)
        {
            return _m * x + _b;
        }

        public double GetdY(double x)
        {
            return _m;
        }

        public double GetddY(double x)
        {
            return 0;
        }

        public double GetJerk(double x)
        {
            return 0;
        }

        #endregion
    }
}
