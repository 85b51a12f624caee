/*
 * Builds a half-cosine rise between two points: position follows start Y + Δy/2·(1 -
 * cos(π·offset/Δx)), so the slope is zero at both ends and peaks mid-span. CalculateCoefficients
 * stores the points and their difference and must be called before the getters.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;
using System;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// 演算法來源：SINGLE HYPOTENUSE, It looks like a sin curve. 
    /// </summary>
    public class SingleHypot : ICurve, ICoefficients2Point
    {
        #region Member

        private const double Omega = 1d;
        private Vector _p1;
        private Vector _p2;
        private Vector _deltaPt;

        #endregion

        public SingleHypot()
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

            // Term
            _deltaPt = p2 - p1;
        }

        public double GetY(double x)
        {
            // For Δx = 100 and Δy = 10, offset 50 gives cos(π/2) = 0 and start Y + 5. Offset 100
            // gives cos π = -1 and reaches the end Y.
            double output = (double)((_deltaPt.Y / 2.0) * (1.0 - Math.Cos(Math.PI * (x - _p1.X) / _deltaPt.X)));
            return _p1.Y + output;
        }

        public double GetdY(double x)
        {
            // Omega is the constant 1, so the slope is πΔy/(2Δx)·sin(...), about 0.157 at mid-span
            // in that example.
            return (double)((Math.PI * _deltaPt.Y *  Omega) / (2 * _deltaPt.X) * Math.Sin(Math.PI * (x - _p1.X) / _deltaPt.X));
        }

        public double GetddY(double x)
        {
            return (double)(Math.Pow(Math.PI, 2) * _deltaPt.Y * Math.Pow(Omega,2) / (2 * Math.Pow(_deltaPt.X, 2)) * Math.Cos(Math.PI * (x - _p1.X) / _deltaPt.X));
        }

        public double GetJerk(double x)     // Y''' : deceleration change rate
        {
            return 0; // not ready yet.
        }

        #endregion 
    }
}
