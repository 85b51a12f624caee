/*
 * Builds a two-point motion segment from two parabolic pieces: constant acceleration up to a split
 * point, then constant deceleration. The split's position along the master axis follows the
 * symmetry value. CalculateCoefficients must run first, because the getters read the base
 * coefficients, split offset and stretch factors it stores. Each getter maps x into a base curve
 * through the half that holds x and rescales the result.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    public class DMarsParabola : ICurve, ICoefficients2PointWithSymmetry     // 拋物線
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


        private double _symmetry;
        private double _check_value;
        /// <summary>
        /// _const1 = 2·symmetry stretches the first half along both axes, and _const2 = 2·(1 -
        /// symmetry) stretches the second half.
        /// </summary>
        private double _const1;
        private double _const2;

        #endregion

        /// <summary>
        /// Curve 的基本屬性
        /// </summary>
        public DMarsParabola()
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
            this._c2 = 2 * _delta_y / (_delta_x * _delta_x);
            // The second-half base piece is -Δy + 4Δy·t/Δx - 2Δy·t²/Δx². At t = Δx/2 it is Δy/2
            // with slope 2Δy/Δx, which matches c2·t² there, and at t = Δx it reaches Δy.
            this._c3 = -_delta_y;
            this._c4 = 4 * _delta_y / _delta_x;
            this._c5 = -this._c2;

            // With Δx = 100, Δy = 10 and symmetry 0.25, the halves meet 25 past the start. The
            // factors are 0.5 and 1.5, and GetY there gives start Y + 2.5.
            _check_value = _symmetry * _delta_x;

            _const1 = 2 * _symmetry;
            _const2 = 2 * (1 - _symmetry);
        }

        public double GetY(double x)
        {
            double Y;
            double inp_variable = x - _startPt.X;
            double temp_x;
            double display_x_y;

            // With symmetry 1 the zero _const2 sends x at or past the end into the first half, so
            // the second half's division is never reached.
            if (inp_variable < _check_value || _const2 == 0)
            {
                temp_x = inp_variable / _const1;
                display_x_y = _c2 * temp_x * temp_x;
                Y = _startPt.Y + _const1 * display_x_y;
            }
            else
            {
                temp_x = 0.5 * _delta_x + (inp_variable - _check_value) / _const2;
                display_x_y = _c3 + _c4 * temp_x + _c5 * temp_x * temp_x;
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
                // Both axes of a half are stretched alike, so the slope is the base slope at
                // temp_x; both halves give 2Δy/Δx at the split.
                return 2 * this._c2 * temp_x;
            }
            else
            {
                temp_x = 0.5 * _delta_x + (input_variable - _check_value) / _const2;
                return (this._c4 + 2 * _c5 * temp_x);
            }
        }

        public double GetddY(double x)
        {
            double input_variable = x - _startPt.X;

            // The second derivative is 2Δy/(symmetry·Δx²) before the split and -2Δy/((1 -
            // symmetry)·Δx²) after it.
            if (input_variable < _check_value || _const2 == 0)
                return 2 * this._c2 / _const1;
            else
                return 2 * _c5 / _const2;
        }

        public double GetJerk(double x)     
        {          
            // Both pieces are quadratic, so the third derivative is zero.
            return 0;
        }

        #endregion
    }
}
