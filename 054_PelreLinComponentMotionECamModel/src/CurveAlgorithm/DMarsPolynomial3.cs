/*
 * Produces a two-point cam segment from the cubic 3τ² - 2τ³, where τ is the fraction of the master
 * span covered; the cubic has zero slope at both ends. The symmetry value moves the point where
 * its two halves meet. CalculateCoefficients must be called first to store the endpoints,
 * coefficients, split offset and stretch factors. Each getter then picks the half that holds x,
 * maps x into the base cubic's range and rescales the base derivative by that half's stretch
 * factor.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;
using System;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// Polynomial3 演算法來源
    /// </summary>
    public class DMarsPolynomial3 : ICurve, ICoefficients2PointWithSymmetry // Task_179 [DMars自行定義曲線] 
    {
        #region Member

        private double _c0;
        private double _c1;
        private double _c2;
        private double _c3;

        Vector _startPt;
        Vector _endPt;

        double _delta_x;
        double _delta_y;


        private double _symmetry;
        private double _check_value;
        private double _const1;
        private double _const2;

        #endregion

        public DMarsPolynomial3()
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

        // 符合一階二個點方程式
        public void CalculateCoefficients(Vector p1, Vector p2, double symmetry)
        {
            this._startPt = p1;
            this._endPt = p2;

            this._delta_x = (_endPt.X - _startPt.X);
            this._delta_y = (_endPt.Y - _startPt.Y);

            _symmetry = symmetry;

            // 方程算法
            double C_k = _delta_y / _delta_x / _delta_x;

            // c0 and c1 stay 0 because the base cubic starts at zero height and zero slope. c2 =
            // 3Δy/Δx² and c3 = -2Δy/Δx³ make it pass Δy/2 at Δx/2 and reach Δy at Δx. For Δx = 100
            // and Δy = 10 they are 0.003 and -0.00002, and at 50 the value is 7.5 - 2.5 = 5.
            this._c0 = 0;
            this._c1 = 0;
            this._c2 = 3 * C_k;
            this._c3 = -2 * C_k / _delta_x;


            // The halves meet at this master offset from the start. Symmetry 0.5 puts it at Δx/2
            // and leaves both stretch factors at 1, so the base cubic is used unchanged.
            _check_value = _symmetry * _delta_x;

            // Stretch factors of the two halves; symmetry 0 or 1 makes one of them zero, and its
            // branch is then not taken within the span.
            _const1 = 2 * _symmetry;
            _const2 = 2 * (1 - _symmetry);
        }

        public double GetY(double x)
        {
            double Y;
            double inp_variable = x - _startPt.X;
            double temp_x;
            double display_x_y;

            // When symmetry is 1, the _const2 == 0 test keeps x at or past the end in the first
            // half.
            if (inp_variable < _check_value || _const2 == 0)
            {
                temp_x = inp_variable / _const1;
                display_x_y = _c2 * Math.Pow(temp_x, 2) + _c3 * Math.Pow(temp_x, 3);
                Y = _startPt.Y + _const1 * display_x_y;
            }
            else
            {
                temp_x = 0.5 * _delta_x + (inp_variable - _check_value) / _const2;
                display_x_y = _c2 * Math.Pow(temp_x, 2) + _c3 * Math.Pow(temp_x, 3);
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

            // Position and master are stretched by the same factor, so the slope is the base
            // cubic's slope at temp_x. Only temp_x differs between the halves, and the slope peaks
            // at 1.5Δy/Δx at the split.
            return 3 * _c3 * Math.Pow(temp_x, 2) + 2 * _c2 *temp_x;
        }

        public double GetddY(double x)
        {
            double temp_x;
            double input_variable = x - _startPt.X;

            if (input_variable < _check_value || _const2 == 0)
            {
                temp_x = input_variable / _const1;
                // temp_x advances 1/_const1 per master unit, so the second derivative is divided
                // once by the stretch factor.
                return (6 * _c3 * temp_x + 2 * _c2) / _const1;
            }
            else
            {
                temp_x = 0.5 * _delta_x + (input_variable - _check_value) / _const2;
                return (6 * _c3 * temp_x + 2 * _c2) / _const2;
            }
        }

        public double GetJerk(double x)     // Y''' : deceleration change rate
        {
            double inp_variable = x - _startPt.X;
            double temp_x;
            double jerk;

            if (inp_variable < _check_value || _const2 == 0)
            {
                temp_x = inp_variable / _const1;
                // A cubic's third derivative is the constant 6·c3, and here it is divided by the
                // squared stretch factor. At symmetry 0.5 this gives -12Δy/Δx³ everywhere.
                jerk = 6 * _c3 / Math.Pow(_const1, 2);
            }
            else
            {
                temp_x = 0.5 * _delta_x + (inp_variable - _check_value) / _const2;
                jerk = 6 * _c3 / Math.Pow(_const2, 2);
            }

            return jerk;
        }

        #endregion
    }
}
