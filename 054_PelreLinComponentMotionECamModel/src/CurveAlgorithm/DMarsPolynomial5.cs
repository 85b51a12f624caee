/*
 * Produces a two-point cam segment from the quintic 10τ³ - 15τ⁴ + 6τ⁵, where τ is the fraction of
 * the master span covered. Its slope and second derivative are zero at both ends. The segment is
 * split into two halves whose meeting point follows symmetry. CalculateCoefficients stores the
 * endpoints, coefficients, split offset and both stretch factors, and every getter depends on it
 * having run. Each getter maps x into the base quintic through the half that contains it, then
 * divides the derivative of order n by that half's stretch factor to the power n - 1.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;
using System;
using System.Windows;

//v2.8
// 2020.06.16 追加  Task_179 [DMars自行定義曲線] 
// 所建立的檔案直线 DMarsPolynomial5。

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// Polynomial5 演算法來源
    /// </summary>
    public class DMarsPolynomial5 : ICurve, ICoefficients2PointWithSymmetry   // Polynomial5 Task_179 [DMars自行定義曲線] 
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
        private double _const1;
        private double _const2;

        #endregion

        public DMarsPolynomial5()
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
        public void CalculateCoefficients(Vector p1, Vector p2, double symmetry)  //Task_179 [DMars自行定義曲線]  
        {
            this._startPt = p1;
            this._endPt = p2;

            this._delta_x = (_endPt.X - _startPt.X);
            this._delta_y = (_endPt.Y - _startPt.Y);


            this._symmetry = symmetry;

            // 方程算法 Polynomial5
            double C_k = _delta_y / _delta_x / _delta_x / _delta_x;  // 將C_K分別乘入式中

            this._c0 = 0;   //位移算法缺失
            this._c1 = 0;   //位移算法缺失
            this._c2 = 0;   //位移算法缺失
            // c3, c4 and c5 are 10, -15 and 6 times Δy/Δx³, Δy/Δx⁴ and Δy/Δx⁵. With Δx = Δy = 1,
            // the base value at 0.5 is 1.25 - 0.9375 + 0.1875 = 0.5, so each half covers exactly
            // half of the base rise.
            this._c3 = 10 * C_k;
            this._c4 = -15 * C_k / _delta_x;
            this._c5 = 6 * C_k / _delta_x / _delta_x;

            // The halves meet at symmetry·Δx. The two stretch factors always sum to 2, so half the
            // base span stretched by each of them adds up to Δx.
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

            // When symmetry is 1, _const2 is zero, and this test keeps x at or past the end in the
            // first half so the second half's division is not reached.
            if (inp_variable < _check_value || _const2 == 0)
            {
                temp_x = inp_variable / _const1;
                display_x_y = _c3 * Math.Pow(temp_x,3) + _c4 * Math.Pow(temp_x, 4) + _c5 * Math.Pow(temp_x, 5);
                Y = _startPt.Y + _const1 * display_x_y;
            }
            else
            {
                // temp_x is Δx/2 at the split and Δx at the end, because (Δx - split) / _const2
                // equals Δx/2.
                temp_x = 0.5 * _delta_x + (inp_variable - _check_value) / _const2;
                display_x_y = _c3 * Math.Pow(temp_x, 3) + _c4 * Math.Pow(temp_x, 4) + _c5 * Math.Pow(temp_x, 5);
                // Offsetting by symmetry·Δy and scaling the base rise above Δy/2 by _const2 makes
                // the second half climb the remaining (1 - symmetry)·Δy, so it ends exactly at the
                // end point's Y.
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

            // Master and slave are stretched alike, so the slope is the base derivative at temp_x
            // without rescaling. It is zero at both ends and 1.875Δy/Δx at the split.
            return 5* _c5 * Math.Pow(temp_x, 4) + 4 * _c4 * Math.Pow(temp_x, 3) + 3 * _c3 * Math.Pow(temp_x, 2);
        }

        public double GetddY(double x)
        {
            double temp_x;
            double input_variable = x - _startPt.X;

            if (input_variable < _check_value || _const2 == 0)
            {
                temp_x = input_variable / _const1;
                return (20 * _c5 * Math.Pow(temp_x, 3) + 12 * _c4 * Math.Pow(temp_x, 2) + 6 * _c3 * temp_x) / _const1;
            }
            else
            {
                temp_x = 0.5 * _delta_x + (input_variable - _check_value) / _const2;
                return (20 * _c5 * Math.Pow(temp_x, 3) + 12 * _c4 * Math.Pow(temp_x, 2) + 6 * _c3 * temp_x) / _const2;
            }
        }

        public double GetJerk(double x)     
        {
            double inp_variable = x - _startPt.X;     
            double temp_x;

            if (inp_variable < _check_value || _const2 == 0)
            {
                temp_x = inp_variable / _const1;              
                // temp_x moves 1/_const1 per master unit while position was scaled by _const1 only
                // once. The base third derivative therefore ends up divided by the squared factor.
                return (60 * _c5 * Math.Pow(temp_x, 2) + 24 * _c4 * temp_x + 6 * _c3) / Math.Pow(_const1,2);
            }
            else
            {
                temp_x = 0.5 * _delta_x + (inp_variable - _check_value) / _const2;                
                return (60 * _c5 * Math.Pow(temp_x, 2) + 24 * _c4 * temp_x + 6 * _c3) / Math.Pow(_const2, 2);
            }
        }
        
        #endregion
    }
}
