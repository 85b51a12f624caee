/*
 * Fits one seventh-order polynomial in the master offset from the start point so that it meets
 * both end points with given slope, second and third derivatives, and evaluates it with its first
 * three derivatives. CalculateCoefficients must run before the getters. It stores the boundary
 * values, takes c0 to c3 straight from the start conditions, and solves c4 to c7 from what the end
 * conditions still need. One polynomial covers the whole span, with no symmetry split.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;
using System;
using System.Windows;

//v2.8
// 2020.06.16 追加 Task_179 [DMars自行定義曲線] 
// 所建立的檔案直線 DMarsPolynomial7_MM。

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// Polynomial7 演算法來源
    /// </summary>
    public class DMarsPolynomial7_MM : ICurve, ICoefficients2PointWithVelocityAccerationJerk // Polynomial Task_179 [DMars自行定義曲線] 
    {
        #region Member

        private double _c0;
        private double _c1;
        private double _c2;
        private double _c3;
        private double _c4;
        private double _c5;
        private double _c6;
        private double _c7;

        private Vector _startPt;
        private Vector _endPt;

        private double _delta_x;
        private double _delta_y;

        private double V0;
        private double V1;
        private double A0;
        private double A1;
        private double J0;
        private double J1;

        private double _check_value;
        private double _const1;
        private double _const2;

        #endregion

        public DMarsPolynomial7_MM()
        {
            #region Curve Property

            CurveProp = new CurveProperties();
            CurveProp.MinmumOfKeyPointNumber = 2;
            CurveProp.IsAutoCalculateVelocity = false;
            CurveProp.IsAutoCalculateAcceleration = false;
            CurveProp.IsAutoCalculateJerk = false;
            CurveProp.IsSymmtryCanEdit = false;

            #endregion
        }

        #region Interface member

        public CurveProperties CurveProp { get; }

        // 符合一階二個點方程式
        public void CalculateCoefficients(Vector p1, double velocity1, double acclocity1, double jerk1, Vector p2, double velocity2, double acclocity2, double jerk2) //Task_179 [DMars自行定義曲線]  
        {
            this._startPt = p1;
            this._endPt = p2;

            this._delta_x = (_endPt.X - _startPt.X);
            this._delta_y = (_endPt.Y - _startPt.Y);

            this.V0 = velocity1;
            this.V1 = velocity2;
            
            this.A0 = acclocity1;
            this.A1 = acclocity2;
            this.J0 = jerk1;
            this.J1 = jerk2;
            

            // 方程算法 Polynomial7
            _c0 = 0;
            // These are the Taylor terms at offset 0: c1 = V0, c2 = A0/2 and c3 = J0/6. As a
            // result, GetY, GetdY, GetddY and GetJerk return start Y, V0, A0 and J0 there.
            _c1 = V0;
            _c2 = 0.5 * A0;
            _c3 = J0 / 6;
            // equ_0 to equ_3 are the rise, slope, second and third derivative still missing at
            // offset Δx after the cubic start part. The quartic to seventh terms must supply
            // exactly these, and their own first three derivatives vanish at 0, so they leave the
            // start conditions intact.
            double equ_0 = -(_c0 + _c1 * _delta_x + _c2 * Math.Pow(_delta_x, 2) + _c3 * Math.Pow(_delta_x, 3)) + _delta_y;
            double equ_1 = -(_c1 + 2 * _c2 * _delta_x + 3 * _c3 * Math.Pow(_delta_x, 2)) + V1;
            double equ_2 = -(2 * _c2 + 6 * _c3 * _delta_x) + A1;
            double equ_3 = -6 * _c3 + J1;
            // These four lines solve that 4×4 system in closed form. With all V, A and J at 0, equ
            // is (Δy, 0, 0, 0) and the coefficients become 35Δy/Δx⁴, -84Δy/Δx⁵, 70Δy/Δx⁶ and
            // -20Δy/Δx⁷. For Δx = Δy = 1, GetY at 0.5 then gives start Y + 0.5.
            _c4 = (210 * equ_0 - 90 * equ_1 * _delta_x + 15 * equ_2 * Math.Pow(_delta_x, 2) - equ_3 * Math.Pow(_delta_x, 3)) / (6 * Math.Pow(_delta_x, 4));
            _c5 = (-168 * equ_0 + 78 * equ_1 * _delta_x - 14 * equ_2 * Math.Pow(_delta_x, 2) + equ_3 * Math.Pow(_delta_x, 3)) / (2 * Math.Pow(_delta_x, 5));
            _c6 = (140 * equ_0 - 68 * equ_1 * _delta_x + 13 * equ_2 * Math.Pow(_delta_x, 2) - equ_3 * Math.Pow(_delta_x, 3)) / (2 * Math.Pow(_delta_x, 6));
            _c7 = (-120 * equ_0 + 60 * equ_1 * _delta_x - 12 * equ_2 * Math.Pow(_delta_x, 2) + equ_3 * Math.Pow(_delta_x, 3)) / (6 * Math.Pow(_delta_x, 7));
        }

        public double GetY(double x)
        {
            double input_variable = x - _startPt.X;

            // c0 is 0, so start Y supplies the absolute slave height. The polynomial is evaluated
            // at the raw offset, so positions past Δx extrapolate the same curve.
            return _c0 + _c1 * input_variable + _c2 * Math.Pow(input_variable, 2) + _c3 * Math.Pow(input_variable, 3) + _c4 * Math.Pow(input_variable, 4) + _c5 * Math.Pow(input_variable, 5) + _c6 * Math.Pow(input_variable, 6) + _c7 * Math.Pow(input_variable, 7) + _startPt.Y;
        }

        public double GetdY(double x)
        {
            double input_variable = x - _startPt.X;

            return 7 * _c7 * Math.Pow(input_variable, 6) + 6 * _c6 * Math.Pow(input_variable, 5) + 5 * _c5 * Math.Pow(input_variable, 4) + 4 * _c4 * Math.Pow(input_variable, 3) + 3 * _c3 * Math.Pow(input_variable, 2) + 2 * _c2 * input_variable + _c1;
        }

        public double GetddY(double x)
        {
            double input_variable = x - _startPt.X;

            return 42 * _c7 * Math.Pow(input_variable, 5) + 30 * _c6 * Math.Pow(input_variable, 4) + 20 * _c5 * Math.Pow(input_variable, 3) + 12 * _c4 * Math.Pow(input_variable, 2) + 6 * _c3 * input_variable + 2 * _c2;
        }

        public double GetJerk(double x)
        {
            double input_variable = x - _startPt.X;

            return 210 * _c7 * Math.Pow(input_variable, 4) + 120 * _c6 * Math.Pow(input_variable, 3) + 60 * _c5 * Math.Pow(input_variable, 2) + 24 * _c4 * input_variable + 6 * _c3;
        }
        #endregion
    }
}
