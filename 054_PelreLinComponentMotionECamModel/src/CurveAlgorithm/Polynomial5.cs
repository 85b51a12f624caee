/*
 * Fits a quintic on a normalized span, with master offset and rise both scaled to 0..1, so the
 * segment meets both end points with given slopes and second derivatives. CalculateCoefficients
 * converts those boundary values into normalized units and solves A1 to A5, and it must run before
 * any getter. Each getter normalizes x through CalculateFormulaInputValue, evaluates the
 * normalized polynomial or one of its derivatives, and scales the result back by Δy/Δxⁿ.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// Polynomial5 演算法來源
    /// </summary>
    public class Polynomial5 : ICurve, ICoefficients2PointWithVelocityAcceration
    {
        #region Member

        private double _vel1;
        private double _acc1;
        private double _vel2;
        private double _acc2;

        private double _A1;     // For X axis
        private double _A2;
        private double _A3;
        private double _A4;
        private double _A5;

        private Vector _p1;
        private Vector _p2;
        private Vector _deltaPt;

        #endregion

        public Polynomial5()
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
            this._p1 = p1;
            this._p2 = p2;

            // Polynomial5 Term
            _deltaPt = p2 - p1;
            _vel1 = velocity1;
            _vel2 = velocity2;
            _acc1 = acclocity1;
            _acc2 = acclocity2;

            // A zero rise would make the normalization below divide by zero. The nudge applies
            // only when some boundary value is nonzero; otherwise the rise stays 0 and GetY
            // returns start Y everywhere.
            if (_deltaPt.Y == 0)
            {
                // 假如輸入的終點 Y 相同，但是有輸入速度及加速度，則可微幅調整這些數值，以便調整出曲線
                if ((_vel1 != 0) || (_vel2 != 0) || (_acc1 != 0) || (_acc2 != 0))
                {
                    _deltaPt.Y = p2.Y - p1.Y + 0.000001;
                }
            }

            // parameter yp0, yp1, ypp0, ypp1 要除以 Δy
            double y_0 = _vel1;
            double y_1 = _vel2;
            double yp_0 = _acc1;
            double yp_1 = _acc2;

            // Each value is normalized only when it is nonzero, so a zero stays 0 and a flat
            // segment never computes 0/0. For example, Δx = 100, Δy = 10 and slope 0.1 give y_0 =
            // 0.1·100/10 = 1.
            if (_vel1 != 0)
            {
                y_0 = _vel1  * _deltaPt.X / _deltaPt.Y;
            }
            if (_vel2 != 0)
            {
                y_1 = _vel2  * _deltaPt.X / _deltaPt.Y;
            }

            if (_acc1 != 0)
            {
                yp_0 = _acc1 * _deltaPt.X * _deltaPt.X / _deltaPt.Y;
            }
            if (_acc2 != 0)
            {
                yp_1 = _acc2 * _deltaPt.X * _deltaPt.X / _deltaPt.Y;
            }

            // polynomail 5
            double o = (1 - y_0 - 0.5 * yp_0);
            // o is the rise the quadratic start part still lacks at u = 1, p is the missing
            // normalized slope and q the missing second derivative. The weights on o in A3 to A5
            // sum to 1 and those on p and q sum to 0, so nor_y reaches exactly 1 at u = 1.
            double p = (y_1 - y_0 - yp_0);
            double q = (yp_1 - yp_0);

            // With every boundary value 0, A1 and A2 are 0 and A3, A4, A5 become 10, -15 and 6.
            _A1 = y_0;
            _A2 = yp_0 / 2;
            _A3 = (10 * o - 4 * p + 0.5 * q);
            _A4 = (-15 * o + 7 * p - q);
            _A5 = (6 * o - 3 * p + 0.5 * q);
        }

        public double GetY(double x)
        {
            double input_variable = CalculateFormulaInputValue(x);
            double nor_y = (_A5 * input_variable * input_variable * input_variable * input_variable * input_variable
                    + _A4 * input_variable * input_variable * input_variable * input_variable
                    + _A3 * input_variable * input_variable * input_variable
                    + _A2 * input_variable * input_variable
                    + _A1 * input_variable);

            //Y也要調整
            return _p1.Y + nor_y * _deltaPt.Y;
        }

        public double GetdY(double x)
        {
            double input_variable = CalculateFormulaInputValue(x); 
            // The A1 term is left out of nor_y and added back as _vel1, which equals A1·Δy/Δx by
            // the normalization. Multiplying by Δy/Δx converts the normalized slope into master
            // units.
            double nor_y = (5 * _A5 * input_variable * input_variable * input_variable * input_variable
                    + 4 * _A4 * input_variable * input_variable * input_variable
                    + 3 * _A3 * input_variable * input_variable
                    + 2 * _A2 * input_variable);

            // nor_y會受到y值影響，但是dy微分的時候不微分 y值
            return _vel1 + nor_y * (_deltaPt.Y / _deltaPt.X);
        }

        public double GetddY(double x)
        {
            double input_variable = CalculateFormulaInputValue(x); 
            double nor_y = (20 * _A5 * input_variable * input_variable * input_variable
                    + 12 * _A4 * input_variable * input_variable
                    + 6 * _A3 * input_variable
                    + 2 * _A2);
            // Each differentiation with respect to master position adds a factor 1/Δx, so the
            // second derivative scales by Δy/Δx² and the third by Δy/Δx³.
            return nor_y * (_deltaPt.Y / (_deltaPt.X * _deltaPt.X));
        }

        public double GetJerk(double x)     
        {
            double input_variable = CalculateFormulaInputValue(x);         
            double nor_y = (60 * _A5 * input_variable * input_variable
                    + 24 * _A4 * input_variable
                    + 6 * _A3);
            return nor_y * (_deltaPt.Y / (_deltaPt.X * _deltaPt.X * _deltaPt.X));
        }

        #region internal function

        /// <summary>
        /// 輸入x座標，等到一個正規化的輸入值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private double CalculateFormulaInputValue(double x)
        {
            double input_variable = 0;
            if ((x - _p1.X) == 0) // 如果輸入的X，與起點的X一樣的話,直接除法會當0，結果不對，需要將分子（x - _p1.X)給予一個很小尾的差異
            {
                // For Δx = 100, the start point maps to 0.00000001 rather than 0.
                input_variable = 0.000001 /  _deltaPt.X;
            }
            else
            {
                // Offsets outside the span fall outside 0..1, and the polynomial is then
                // extrapolated.
                input_variable = (x - _p1.X) / _deltaPt.X;
            }
           return input_variable;
        }

        #endregion


        #endregion
    }
}
