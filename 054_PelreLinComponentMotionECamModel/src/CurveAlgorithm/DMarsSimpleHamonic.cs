/*
 * Builds a half-cosine move between two key points whose turning point is shifted by a symmetry
 * value. The rise is split at that fraction of the span into two quarter-cosine pieces, each
 * stretched to its own length. CalculateCoefficients stores the span and the derived scale
 * factors, which all four getters read, so it must run first. Each getter picks its piece with the
 * same test on the normalized position s.
 */
using System;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    /// <summary>
    /// 二分之一弦波曲線,可計算yi,dyi,ddyi.
    /// </summary>
    public class DMarsSimpleHamonic : ICurve, ICoefficients2PointWithSymmetry
    {
        #region Field
        private double _const1;
        private double _const2;
        private double _const3;
        private double _const4;
        private double _const5;

        private Vector _startPt;
        private Vector _endPt;
        private double _delta_x;
        private double _delta_y;

        /// <summary>
        /// 對稱點
        /// </summary>
        private double _symmetry;

        #endregion

        public DMarsSimpleHamonic()
        {
            this.CurveProp = new Curves.CurveProperties()
            {
                IsAutoCalculateVelocity = true,
                IsAutoCalculateAcceleration = true,
                IsAutoCalculateJerk = true,
                IsSymmtryCanEdit = true,
                MinmumOfKeyPointNumber = 2,
            };
        }

        public Curves.CurveProperties CurveProp { get; }

        public bool IsAutoCalculateAcceleration => true;

        public bool IsAutoCalculateJerk => true;

        /// <summary>
        /// 根據2點與對稱性值,計算係數,供後續GetY(),GetdY(),GetddY()使用
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="symmetry"></param>
        public void CalculateCoefficients(Vector p1, Vector p2, double symmetry)
        {
            _startPt = p1;
            _endPt = p2;
            _delta_x = _endPt.X - _startPt.X;
            _delta_y = _endPt.Y - _startPt.Y;

            // At s equal to this value the first piece ends, and y has risen by symmetry times the
            // total rise.
            _symmetry = symmetry;
            // A symmetry of 0.5 makes _const1 and _const2 both 1, giving a plain half cosine; 0 or
            // 1 makes one of them 0, and its branch below is then not taken within the span.
            _const1 = 2 * _symmetry;
            _const2 = 2 * (1 - _symmetry);
            // _const3 is the average slope yt/xt; _const4 and _const5 divide it by xt again so
            // GetddY and GetJerk get xt squared and cubed in the denominator.
            _const3 = _delta_y / _delta_x;
            _const4 = _const3 / _delta_x;
            _const5 = _const4 / _delta_x;
        }

        /// <summary>
        /// 根據X值,取得y值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetY(double x)
        {
            double y;
            var s = (x - _startPt.X) / _delta_x;
            // The _const2 == 0 test keeps a symmetry of 1 on the first piece for every s, so the
            // second piece never divides by zero.
            if (s < _symmetry || _const2 == 0)
            {
                var u = s / _const1;
                y = _startPt.Y + _delta_y * _const1 * (0.5 * (1 - Math.Cos(Math.PI * u)));
            }
            else
            {
                // The second piece starts at u = 0.5 so it joins the first at the peak slope. With
                // symmetry 0.25 (const1 0.5, const2 1.5): s = 0.25 gives u = 0.5 and y = y1 +
                // 0.25*yt from either branch, and s = 1 gives u = 1 and y = y1 + yt.
                var u = 0.5 + (s - _symmetry) / _const2;
                y = _startPt.Y + _delta_y * (_symmetry + _const2 * (0.5 * (1 - Math.Cos(Math.PI * u)) - 0.5));
            }

            return y;
        }

        /// <summary>
        /// 根據X值,取得dy值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetdY(double x)
        {
            double u;
            var s = (x - _startPt.X) / _delta_x;
            if (s < _symmetry || _const2 == 0)
            {
                u = s / _const1;
            }
            else
            {
                u = 0.5 + (s - _symmetry) / _const2;
            }
            // The stretch factor cancels here, so both pieces share one formula and meet at a peak
            // slope of pi/2 times yt/xt when u is 0.5.
            return _const3 * 0.5 * Math.Sin(Math.PI * u) * Math.PI;
        }

        /// <summary>
        /// 根據X值,取得ddy值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetddY(double x)
        {
            var s = (x - _startPt.X) / _delta_x;
            if (s < _symmetry || _const2 == 0)
            {
                var u = s / _const1;
                // Dividing by the piece's stretch factor makes a shorter piece accelerate harder.
                // At u = 0.5 the cosine is 0, so the value passes from one piece to the other
                // without a jump.
                return _const4 * (0.5 * Math.Cos(Math.PI * u) * Math.Pow(Math.PI, 2)) / (_const1);
            }
            else
            {
                var u = 0.5 + (s - _symmetry) / _const2;
                return _const4 * (0.5 * Math.Cos(Math.PI * u) * Math.Pow(Math.PI, 2)) / (_const2);
            }
        }

        /// <summary>
        /// 根據X值,取得jerk值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double GetJerk(double x)
        {
            var s = (x - _startPt.X) / _delta_x;
            if (s < _symmetry || _const2 == 0)
            {
                var u = s / (_const1);
                return _const5 * (-0.5 * Math.Sin(Math.PI * u) * Math.Pow(Math.PI, 3)) / Math.Pow(_const1, 2);
            }
            else
            {
                var u = 0.5 + (s - _symmetry) / _const2;
                return _const5 * (-0.5 * Math.Sin(Math.PI * u) * Math.Pow(Math.PI, 3)) / Math.Pow(_const2, 2);
            }
        }
    }
}
