/*
 * Models a quintic segment between two points. It is built either as a symmetry-split S curve with
 * zero slope and second derivative at both ends, or as a Hermite fit to given start and end
 * velocities and accelerations. The constructor fixes the flags and coefficients. GetY and its
 * three derivatives branch on isSymmetryEdit into the stretched two-piece form or a plain
 * polynomial in x - startX. In the symmetry form the pieces meet at x0 + symmetry·_delta_x, y0 +
 * symmetry·_delta_y.
 */
using System;
using System.Collections.Generic;
using System.Windows;


namespace PelreLin.DranoVel.Motion.Kinematics.Curve
{
    public class Polynomial5 : ICurve
    {
        private double _c0;
        private double _c1;
        private double _c2;
        private double _c3;
        private double _c4;
        private double _c5;
        private Point _startPt;
        private Point _endPt;
        private double _delta_x;
        private double _delta_y;
        private double _symmetry;
        /// <summary>
        /// Fixed by the constructor; isSymmetryEdit selects the evaluation path in every evaluating
        /// method.
        /// </summary>
        private readonly bool isBoundaryVelocityEdit;
        private readonly bool isBoundaryAccelerationEdit;
        private readonly bool isBoundaryJerkEdit;
        private readonly bool isSymmetryEdit;
        //是否要求可由程式計算係數
        public readonly bool isSoftwareCalculateCoefficientSupport;

        /// <summary>
        /// Filled only by the symmetry constructor and read only in the isSymmetryEdit branches.
        /// </summary>
        private double _check_value;
        private double _const1;
        private double _const2;

        public bool IsBoundaryVelocityEdit { get { return isBoundaryVelocityEdit; } }

        public bool IsBoundaryAccelerationEdit { get { return isBoundaryAccelerationEdit; } }

        public bool IsBoundaryJerkEdit { get { return isBoundaryJerkEdit; } }

        public bool IsSymmetryEdit { get { return isSymmetryEdit; } }

        public bool SupportsDifferentiation { get { return true; } }

        public bool SupportsIntegration { get { return false; } }





        /// <summary>
        /// 兩點兩Symmetry來決定1個Coefficient
        /// symmetry even, Acc在中央
        /// </summary>
        public Polynomial5(Point startPoint, Point endPoint, double symmetry)
        {
            isBoundaryVelocityEdit = false;
            isBoundaryAccelerationEdit = false;
            isBoundaryJerkEdit = false;
            isSymmetryEdit = true;
            isSoftwareCalculateCoefficientSupport = false;
            ComputeCurveConstant(startPoint, endPoint, symmetry);
        }

        /// <summary>
        /// 兩點兩速度兩加速度來決定1個Coefficient
        /// </summary>
        public Polynomial5(Point startPoint, Point endPoint, double V0, double V1, double A0, double A1)
        {
            isBoundaryVelocityEdit = true;
            isBoundaryAccelerationEdit = true;
            isBoundaryJerkEdit = false;
            isSymmetryEdit = false;
            isSoftwareCalculateCoefficientSupport = true;
            ComputeCurveConstant(startPoint, endPoint, V0, V1, A0, A1);
        }

        //symmetry even, acc在中間
        private void ComputeCurveConstant(Point startPoint, Point endPoint, double symmetry)
        {
            _startPt = startPoint;
            _endPt = endPoint;
            _delta_x = (_endPt.X - _startPt.X);
            _delta_y = (_endPt.Y - _startPt.Y);
            _symmetry = symmetry;

            // The base curve is _delta_y(10τ³ - 15τ⁴ + 6τ⁵) with τ = t/_delta_x. At the midpoint
            // it has value _delta_y/2, slope 1.875·_delta_y/_delta_x and second derivative 0. This
            // keeps value, slope and second derivative continuous across the join.
            var temp = _delta_y / _delta_x / _delta_x / _delta_x;
            _c0 = 0;
            _c1 = 0;
            _c2 = 0;
            _c3 = 10 * temp;
            _c4 = -15 * temp / _delta_x;
            _c5 = 6 * temp / _delta_x / _delta_x;
            // With symmetry 0 or 1, const1 or const2 is zero, and the piece that divides by it
            // yields infinity or NaN.
            _check_value = _symmetry * _delta_x;
            _const1 = 2 * _symmetry;
            _const2 = 2 * (1 - _symmetry);

        }

        /// <summary>
        /// 依兩點及兩VelSP兩AccSP來決定Coefficient
        /// 定義上一CurvePoint為startPoint
        /// 定義下一CurvePoint為endPoint
        /// </summary>
        private void ComputeCurveConstant(Point startPoint, Point endPoint, double V0, double V1, double A0, double A1)
        {

            _startPt = startPoint;
            _endPt = endPoint;
            _delta_x = (_endPt.X - _startPt.X);
            _delta_y = (_endPt.Y - _startPt.Y);

            _c0 = 0;
            // Hermite fit in u = x - startX that matches value, slope and second derivative at u =
            // 0 and at u = _delta_x. With V0 = V1 = A0 = A1 = 0 and _delta_x = _delta_y = 1, c3,
            // c4 and c5 become 10, -15 and 6, the same as the symmetry form.
            _c1 = V0;
            _c2 = A0 / 2;
            _c3 = (20 * _delta_y - (8 * V1 * _delta_x) - (12 * V0 * _delta_x) + (A1 * Math.Pow(_delta_x, 2)) - (3 * A0 * Math.Pow(_delta_x, 2))) / (2 * Math.Pow(_delta_x, 3));
            _c4 = (-15 * _delta_y + (7 * V1 * _delta_x) + (8 * V0 * _delta_x) - (A1 * Math.Pow(_delta_x, 2)) + (1.5 * A0 * Math.Pow(_delta_x, 2))) / Math.Pow(_delta_x, 4);
            _c5 = (12 * _delta_y - (6 * V1 * _delta_x) - (6 * V0 * _delta_x) + (A1 * Math.Pow(_delta_x, 2)) - (A0 * Math.Pow(_delta_x, 2))) / (2 * Math.Pow(_delta_x, 5));


        }

        public double GetY(double x)
        {
            double x_minx0 = x - _startPt.X;
            double y;

            if (isSymmetryEdit)
            {
                double t;
                double tt;
                if (x_minx0 < _check_value)
                {
                    t = x_minx0 / _const1;
                    tt = (_c3 * Math.Pow(t, 3)) + (_c4 * Math.Pow(t, 4)) + (_c5 * Math.Pow(t, 5));
                    y = _startPt.Y + _const1 * tt;
                }
                else
                {
                    // Example with _delta_x = _delta_y = 10 and symmetry 0.5: x - startX = 5 gives
                    // t = 5 and tt = 12.5 - 9.375 + 1.875 = 5, so y = startY + 5.
                    t = (0.5 * _delta_x) + ((x_minx0 - _check_value) / _const2);
                    tt = (_c3 * Math.Pow(t, 3)) + (_c4 * Math.Pow(t, 4)) + (_c5 * Math.Pow(t, 5));
                    y = (_startPt.Y + _symmetry * _delta_y) + (_const2 * (tt - (0.5 * _delta_y)));
                }
            }
            else
            {
                // Plain polynomial in x - startX, not clamped outside the segment.
                y = ((_c5 * Math.Pow(x_minx0, 5)) + (_c4 * Math.Pow(x_minx0, 4)) + (_c3 * Math.Pow(x_minx0, 3)) + (_c2 * Math.Pow(x_minx0, 2)) + (_c1 * x_minx0) + (_c0)) + _startPt.Y;
            }

            return y;
        }
        public double Differentiate(double x)
        {
            double x_minx0 = x - _startPt.X;

            if (isSymmetryEdit)
            {
                double t;
                if (x_minx0 < _check_value)
                {
                    t = x_minx0 / _const1;

                }
                else
                {
                    t = 0.5 * _delta_x + (x_minx0 - _check_value) / _const2;

                }
                // The stretch factors cancel in the slope, so t alone gives it.
                return 5 * _c5 * Math.Pow(t, 4) + 4 * _c4 * Math.Pow(t, 3) + 3 * _c3 * Math.Pow(t, 2);
            }
            return 5 * _c5 * Math.Pow(x_minx0, 4) + 4 * _c4 * Math.Pow(x_minx0, 3) + 3 * _c3 * Math.Pow(x_minx0, 2) + 2 * _c2 * x_minx0 + _c1;

        }

        public double Differentiate2(double x)
        {
            double x_minx0 = x - _startPt.X;

            if (isSymmetryEdit)
            {
                double t;
                if (x_minx0 < _check_value)
                {
                    t = x_minx0 / _const1;
                    return (20 * _c5 * Math.Pow(t, 3) + 12 * _c4 * Math.Pow(t, 2) + 6 * _c3 * t) / _const1;
                }
                else
                {
                    t = 0.5 * _delta_x + (x_minx0 - _check_value) / _const2;
                    return (20 * _c5 * Math.Pow(t, 3) + 12 * _c4 * Math.Pow(t, 2) + 6 * _c3 * t) / _const2;
                }
            }
            return 20 * _c5 * Math.Pow(x_minx0, 3) + 12 * _c4 * Math.Pow(x_minx0, 2) + 6 * _c3 * x_minx0 + 2 * _c2;


        }

        public double Differentiate3(double x)
        {
            double x_minx0 = x - _startPt.X;

            if (isSymmetryEdit)
            {
                double t;
                if (x_minx0 < _check_value)
                {
                    t = x_minx0 / _const1;
                    // At the join the base third derivative is -30·_delta_y/_delta_x³. Dividing by
                    // const1² or const2² makes jerk differ across the join unless symmetry is 0.5.
                    return (60 * _c5 * Math.Pow(t, 2) + 24 * _c4 * t + 6 * _c3) / Math.Pow(_const1, 2);
                }
                else
                {
                    t = 0.5 * _delta_x + (x_minx0 - _check_value) / _const2;
                    return (60 * _c5 * Math.Pow(t, 2) + 24 * _c4 * t + 6 * _c3) / Math.Pow(_const2, 2);
                }
            }
            return 60 * _c5 * Math.Pow(x_minx0, 2) + 24 * _c4 * x_minx0 + 6 * _c3;


        }

        public double Integrate(double x)
        {
            throw new NotImplementedException();
        }

        public List<double> GetCoefficient()
        {
            // Only the Hermite constructor sets this flag. The list is c0 to c5 in ascending
            // powers of x - startX, with c0 always 0.
            if (isSoftwareCalculateCoefficientSupport)
            {
                return new List<double>() { _c0, _c1, _c2, _c3, _c4, _c5 };
            }
            return null;
        }
    }
}
