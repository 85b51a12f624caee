/*
 * Produces a two-point cam segment from the seventh-order curve 35τ⁴ - 84τ⁵ + 70τ⁶ - 20τ⁷, where τ
 * is the fraction of the master span covered. Its first three derivatives vanish at both ends. The
 * segment is split into two halves whose meeting point follows symmetry. CalculateCoefficients
 * solves the coefficients and sets the split offset and stretch factors, and the getters depend on
 * it having run. Each getter maps x into the base curve through the half that holds it and divides
 * the derivative of order n by the stretch factor to the power n - 1.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;
using System;
using System.Windows;

//v2.8
// 2020.06.16 追加 Task_179 [DMars自行定義曲線] 
// 所建立的檔案曲线 DMarsPolynomial7。

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// Polynomial7 演算法來源
    /// </summary>
    public class DMarsPolynomial7 : ICurve, ICoefficients2PointWithSymmetry // Polynomial Task_179 [DMars自行定義曲線] 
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


        private double _symmetry;


        /// <summary>
        /// V0 through J1 are private and nothing in this class assigns them, so they hold their
        /// default 0 whenever CalculateCoefficients reads them.
        /// </summary>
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

        public DMarsPolynomial7()
        {
            #region Curve Property

            CurveProp = new CurveProperties();
            CurveProp.MinmumOfKeyPointNumber = 2;
            CurveProp.IsAutoCalculateVelocity = true;
            CurveProp.IsAutoCalculateAcceleration = true;
            CurveProp.IsAutoCalculateJerk = true;
            CurveProp.IsSymmtryCanEdit = true;


            #endregion
        }

        #region Interface member

        public CurveProperties CurveProp { get; }

        /// <summary>
        /// This value is fixed at true and does not depend on the CurveProp settings.
        /// </summary>
        public bool IsAutoCalculateAcceleration { get { return true; } }

        public bool IsAutoCalculateJerk { get { return true; } }

        // 符合一階二個點方程式
        public void CalculateCoefficients(Vector p1, Vector p2, double symmetry)  //Task_179 [DMars自行定義曲線]  
        {
            this._startPt = p1;
            this._endPt = p2;

            this._delta_x = (_endPt.X - _startPt.X);
            this._delta_y = (_endPt.Y - _startPt.Y);


            this._symmetry = symmetry;


            // 方程算法 Polynomial7
            _c0 = 0;
            // With V0, A0 and J0 at 0, c1 to c3 are 0, so the start conditions add nothing to the
            // curve.
            _c1 = V0;
            _c2 = 0.5 * A0;
            _c3 = J0 / 6;
            // equ_0 to equ_3 are what the end conditions Δy, V1, A1 and J1 still need after the
            // cubic part is applied. Here they come to Δy, 0, 0 and 0.
            double equ_0 = -(_c0 + _c1 * _delta_x + _c2 * Math.Pow(_delta_x, 2) + _c3 * Math.Pow(_delta_x, 3)) + _delta_y;
            double equ_1 = -(_c1 + 2 * _c2 * _delta_x + 3 * _c3 * Math.Pow(_delta_x, 2)) + V1;
            double equ_2 = -(2 * _c2 + 6 * _c3 * _delta_x) + A1;
            double equ_3 = -6 * _c3 + J1;
            // In this case the solution is c4 = 35Δy/Δx⁴, c5 = -84Δy/Δx⁵, c6 = 70Δy/Δx⁶ and c7 =
            // -20Δy/Δx⁷. With Δx = Δy = 1, the base value at 0.5 is 2.1875 - 2.625 + 1.09375 -
            // 0.15625 = 0.5.
            _c4 = (210 * equ_0 - 90 * equ_1 * _delta_x + 15 * equ_2 * Math.Pow(_delta_x, 2) - equ_3 * Math.Pow(_delta_x, 3)) / (6 * Math.Pow(_delta_x, 4));
            _c5 = (-168 * equ_0 + 78 * equ_1 * _delta_x - 14 * equ_2 * Math.Pow(_delta_x, 2) + equ_3 * Math.Pow(_delta_x, 3)) / (2 * Math.Pow(_delta_x, 5));
            _c6 = (140 * equ_0 - 68 * equ_1 * _delta_x + 13 * equ_2 * Math.Pow(_delta_x, 2) - equ_3 * Math.Pow(_delta_x, 3)) / (2 * Math.Pow(_delta_x, 6));
            _c7 = (-120 * equ_0 + 60 * equ_1 * _delta_x - 12 * equ_2 * Math.Pow(_delta_x, 2) + equ_3 * Math.Pow(_delta_x, 3)) / (6 * Math.Pow(_delta_x, 7));


            // The halves meet at symmetry·Δx. For Δx = 100 and symmetry 0.4 that is 40, with
            // stretch factors 0.8 and 1.2.
            _check_value = _symmetry * _delta_x;
            // Symmetry 0 or 1 makes one stretch factor zero; its branch is then not taken within the span.
            _const1 = 2 * _symmetry;
            _const2 = 2 * (1 - _symmetry);
        }

        public double GetY(double x)
        {
            double Y;
            double inp_variable = x - _startPt.X;
            double temp_x;
            double display_x_y;

            // When symmetry is 1, _const2 is zero, and this test sends x at or past the end into
            // the first half.
            if (inp_variable < _check_value || _const2 == 0)
            {
                temp_x = inp_variable / _const1;
                // Only the c4 to c7 terms are summed, which agrees with c0 to c3 being 0 in this
                // class.
                display_x_y = _c4 * Math.Pow(temp_x, 4) + _c5 * Math.Pow(temp_x, 5) + _c6 * Math.Pow(temp_x, 6) + _c7 * Math.Pow(temp_x, 7);
                Y = _startPt.Y + _const1 * display_x_y;
            }
            else
            {
                // temp_x runs from Δx/2 at the split to Δx at the end. Lifting the result by
                // symmetry·Δy makes the two halves meet at the same height.
                temp_x = 0.5 * _delta_x + (inp_variable - _check_value) / _const2;
                display_x_y = _c4 * Math.Pow(temp_x, 4) + _c5 * Math.Pow(temp_x, 5) + _c6 * Math.Pow(temp_x, 6) + _c7 * Math.Pow(temp_x, 7);
                Y = _startPt.Y + _symmetry * _delta_y + _const2 * (display_x_y - 0.5 * _delta_y);
            }

            return Y;
        }

        public double GetdY(double x)
        {
            double temp_x;
            double input_variable = x - _startPt.X;

            if (input_variable < _check_value || _const2 == 0)
            {
                temp_x = input_variable / _const1;
            }
            else
            {
                temp_x = 0.5 * _delta_x + (input_variable - _check_value) / _const2;
            }

            // Both axes of a half are stretched by the same factor, so the slope is the base
            // derivative at temp_x. That derivative equals 140·τ³(1 - τ)³·Δy/Δx, which is
            // 2.1875Δy/Δx at mid-span.
            return 7* _c7 * Math.Pow(temp_x,6) + 6 * _c6 * Math.Pow(temp_x, 5) + 5 * _c5 * Math.Pow(temp_x, 4) + 4* _c4 * Math.Pow(temp_x, 3);
        }

        public double GetddY(double x)
        {
            double temp_x;
            double input_variable = x - _startPt.X;

            if (input_variable < _check_value || _const2 == 0)
            {
                temp_x = input_variable / _const1;
                // temp_x advances 1/_const1 per master unit, so the base second derivative is
                // divided once by the stretch factor.
                return (42 * _c7 * Math.Pow(temp_x, 5) + 30 * _c6 * Math.Pow(temp_x, 4) + 20 * _c5 * Math.Pow(temp_x, 3) + 12 * _c4 * Math.Pow(temp_x, 2)) / _const1;
            }
            else
            {
                temp_x = 0.5 * _delta_x + (input_variable - _check_value) / _const2;
                return (42 * _c7 * Math.Pow(temp_x, 5) + 30 * _c6 * Math.Pow(temp_x, 4) + 20 * _c5 * Math.Pow(temp_x, 3) + 12 * _c4 * Math.Pow(temp_x, 2)) / _const2;
            }
        }

        public double GetJerk(double x)     // Y''' : deceleration change rate
        {
            double inp_variable = x - _startPt.X;
            double temp_x;

            if (inp_variable < _check_value || _const2 == 0)
            {
                temp_x = inp_variable / _const1;
                // Each further differentiation with respect to master position adds one more
                // division, so jerk is divided by the squared stretch factor.
                return (210 * _c7 * Math.Pow(temp_x, 4) + 120 * _c6 * Math.Pow(temp_x, 3) + 60 * _c5 * Math.Pow(temp_x, 2) + 24 * _c4 * temp_x) / Math.Pow(_const1, 2);
            }
            else
            {
                temp_x = 0.5 * _delta_x + (inp_variable - _check_value) / _const2;
                return (210 * _c7 * Math.Pow(temp_x, 4) + 120 * _c6 * Math.Pow(temp_x, 3) + 60 * _c5 * Math.Pow(temp_x, 2) + 24 * _c4 * temp_x) / Math.Pow(_const2, 2);
            }
        }
        #endregion
    }
}
