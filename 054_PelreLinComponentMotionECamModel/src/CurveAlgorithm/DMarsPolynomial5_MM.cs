/*
 * Fits one quintic in the master offset from the start point so that it meets both end points with
 * given slopes and second derivatives, and evaluates it with its first three derivatives.
 * CalculateCoefficients must run before any getter. It takes c0 to c2 from the start conditions
 * and solves c3 to c5 from the span and the end conditions. A single polynomial covers the whole
 * span with no symmetry split, and offsets outside 0..Δx are evaluated the same way.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;
using System;
using System.Windows;

//v2.8
// 2020.06.16 追加 Task_179 [DMars自行定義曲線] 
// 所建立的檔案直線 DMarsPolynomial5_MM。

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// Polynomial5 演算法來源
    /// </summary>
    public class DMarsPolynomial5_MM : ICurve, ICoefficients2PointWithVelocityAcceration  // Polynomial5 Task_179 [DMars自行定義曲線]
    {
        #region Member

        private double _c0;
        private double _c1;
        private double _c2;
        private double _c3;
        private double _c4;
        private double _c5;

        private Vector _startPt;
        private Vector _endPt;

        private double _delta_x;
        private double _delta_y;

        private double V0;
        private double V1;
        private double A0;
        private double A1;

        #endregion

        public DMarsPolynomial5_MM()
        {
            #region Curve Property

            CurveProp = new CurveProperties();
            CurveProp.MinmumOfKeyPointNumber = 2;
            CurveProp.IsAutoCalculateVelocity = false;
            CurveProp.IsAutoCalculateAcceleration = false;
            CurveProp.IsAutoCalculateJerk = true;
            CurveProp.IsSymmtryCanEdit = false;


            #endregion
        }

        #region Interface member

        public CurveProperties CurveProp { get; }

        // 符合一階二個點方程式
        public void CalculateCoefficients(Vector p1, double velocity1, double acclocity1, Vector p2, double velocity2, double acclocity2)
        {
            this._startPt = p1;
            this._endPt = p2;

            this._delta_x = (_endPt.X - _startPt.X);
            this._delta_y = (_endPt.Y - _startPt.Y);

            this.V0 = velocity1;
            this.V1 = velocity2;

            this.A0 = acclocity1;
            this.A1 = acclocity2;

            // 方程算法 Polynomial5
            _c0 = 0;
            // At offset 0 the polynomial gives start Y, slope V0 and second derivative A0
            // directly, which is why c1 = V0 and c2 = A0/2.
            _c1 = V0;
            _c2 = A0 / 2;
            // c3 to c5 make offset Δx land on Δy with slope V1 and second derivative A1. With
            // every slope and acceleration at 0, they reduce to 10Δy/Δx³, -15Δy/Δx⁴ and 6Δy/Δx⁵.
            // For Δx = Δy = 1, GetY at offset 0.5 then adds 0.5 to start Y.
            _c3 = (20 * _delta_y - 4 * (2 * V1 + 3 * V0) * _delta_x + (A1 - 3 * A0) * _delta_x * _delta_x) / (2 * Math.Pow(_delta_x, 3));
            _c4 = (-15 * _delta_y + (7 * V1 + 8 * V0) * _delta_x - (A1 - 1.5 * A0) * _delta_x * _delta_x) / Math.Pow(_delta_x, 4);
            _c5 = (12 * _delta_y - 6 * (V1 + V0) * _delta_x + (A1 - A0) * _delta_x * _delta_x) / (2 * Math.Pow(_delta_x, 5));
        }

        public double GetY(double x)
        {
            double input_variable = x - _startPt.X;

            // c0 is 0, so start Y is added to turn the offset polynomial into an absolute slave
            // position.
            return _c5 * Math.Pow(input_variable, 5) + _c4 * Math.Pow(input_variable, 4) + _c3 * Math.Pow(input_variable, 3) + _c2 * Math.Pow(input_variable, 2) + _c1 * input_variable + _c0 + _startPt.Y;
        }

        public double GetdY(double x)
        {
            double input_variable = x - _startPt.X;

            return 5 * _c5 * Math.Pow(input_variable, 4) + 4 * _c4 * Math.Pow(input_variable, 3) + 3 * _c3 * Math.Pow(input_variable, 2) + 2 * _c2 * input_variable + _c1;
        }

        public double GetddY(double x)
        {
            double input_variable = x - _startPt.X;

            // At offset 0 only 2·c2 remains, which equals A0.
            return 20 * _c5 * Math.Pow(input_variable, 3) + 12 * _c4 * Math.Pow(input_variable, 2) + 6 * _c3 * input_variable + 2 * _c2;
        }

        public double GetJerk(double x) // Y''' : deceleration change rate
        {
            double input_variable = x - _startPt.X;

            // Polynomial5
            return 60 * _c5 * Math.Pow(input_variable, 2) + 24 * _c4 * input_variable + 6 * _c3;
        }
        #endregion
    }
}
