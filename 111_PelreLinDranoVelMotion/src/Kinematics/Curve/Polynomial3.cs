/*
 * Models a cubic segment between two points, built in one of three ways chosen by the constructor.
 * The six-point form is a Hermite cubic whose end slopes come from weighted Y differences of
 * neighbouring points. The velocity form is a Hermite cubic with given start and end velocities.
 * The symmetry form is a zero-slope S curve split at a symmetry fraction. GetY and the derivatives
 * branch on isSymmetryEdit into the stretched two-piece form or a plain polynomial in x - startX.
 */
using System;
using System.Collections.Generic;
using System.Windows;


namespace PelreLin.DranoVel.Motion.Kinematics.Curve
{
    public class Polynomial3 : ICurve
    {
        private double _c0;
        private double _c1;
        private double _c2;
        private double _c3;
        private Point _startPt;
        private Point _endPt;
        private double _delta_x;
        private double _delta_y;
        private double _symmetry;
        private readonly bool isBoundaryVelocityEdit;
        private readonly bool isBoundaryAccelerationEdit;
        private readonly bool isBoundaryJerkEdit;
        private readonly bool isSymmetryEdit;
        public readonly bool isSoftwareCalculateCoefficientSupport;//是否要求可由程式計算係數
        #region Symmetry
        /// <summary>
        /// Only the symmetry constructor fills these, and only the isSymmetryEdit branches read
        /// them.
        /// </summary>
        private double _check_value;
        private double _const1;
        private double _const2;
        #endregion

        public bool SupportsDifferentiation { get { return true; } }

        public bool SupportsIntegration { get { return false; } }

        public bool IsBoundaryVelocityEdit { get { return isBoundaryVelocityEdit; } }

        public bool IsBoundaryAccelerationEdit { get { return isBoundaryAccelerationEdit; } }

        public bool IsBoundaryJerkEdit { get { return isBoundaryJerkEdit; } }

        public bool IsSymmetryEdit { get { return isSymmetryEdit; } }


        public Polynomial3(Point p1, Point p2, Point p3, Point p4, Point p5, Point p6)
        {
            isBoundaryVelocityEdit = false;
            isBoundaryAccelerationEdit = false;
            isBoundaryJerkEdit = false;
            isSymmetryEdit = false;
            isSoftwareCalculateCoefficientSupport = false;
            ComputeCurveConstant(p1, p2, p3, p4, p5, p6);
        }

        public Polynomial3(Point startPoint, Point endPoint, double symmetry)
        {
            isBoundaryVelocityEdit = false;
            isBoundaryAccelerationEdit = false;
            isBoundaryJerkEdit = false;
            isSymmetryEdit = true;
            isSoftwareCalculateCoefficientSupport = false;
            ComputeCurveConstant(startPoint, endPoint, symmetry);
        }

        public Polynomial3(Point startPoint, Point endPoint, double startPointSpeed, double endPointSpeed)
        {
            isBoundaryVelocityEdit = true;
            isBoundaryAccelerationEdit = false;
            isBoundaryJerkEdit = false;
            isSymmetryEdit = false;
            isSoftwareCalculateCoefficientSupport = true;
            ComputeCurveConstant(startPoint, endPoint, startPointSpeed, endPointSpeed);
        }

        /// <summary>
        /// //原本notation
        /// </summary>
        private void ComputeCurveConstant(Point p1, Point p2, Point p3, Point p4, Point p5, Point p6)
        {
            // Only p3 and p4 fix the segment. If p4 lies left of p3, the end collapses onto p3,
            // _delta_x becomes zero, and the coefficient divisions give infinity or NaN.
            _startPt = p3;
            _endPt = (p4.X < p3.X) ? p3 : p4;
            _delta_x = (_endPt.X - _startPt.X);
            _delta_y = (_endPt.Y - _startPt.Y);

            // aa and bb act as start and end slope times _delta_x. The coefficients below equal
            // the velocity form with V0 = aa/_delta_x and V1 = bb/_delta_x. Only the Y values of
            // p1, p2, p5 and p6 enter.
            var aa = (p4.Y - p2.Y) * 0.75d + (p1.Y - p5.Y) / 8d;
            var bb = (p5.Y - p3.Y) * 0.75d + (p2.Y - p6.Y) / 8d;
            _c3 = (aa + bb - (2 * _delta_y)) / _delta_x / _delta_x / _delta_x;
            _c2 = (3 * _delta_y - (2 * aa + bb)) / _delta_x / _delta_x;
            _c1 = aa / _delta_x;
            _c0 = 0;
        }
        /// <summary>
        /// 依兩點及兩VelSP來決定Coefficient
        /// 定義上一CurvePoint為startPoint
        /// 定義下一CurvePoint為endPoint
        /// </summary>
        private void ComputeCurveConstant(Point startPoint, Point endPoint, double V0, double V1)
        {

            _startPt = startPoint;
            _endPt = endPoint;
            _delta_x = (_endPt.X - _startPt.X);
            _delta_y = (_endPt.Y - _startPt.Y);

            _c0 = 0;
            // Hermite fit in u = x - startX: value 0 and slope V0 at u = 0, value _delta_y and
            // slope V1 at u = _delta_x. With _delta_x = _delta_y = 1 and V0 = V1 = 1, c2 and c3
            // are 0, a straight line; with V0 = V1 = 0 it gives 3u² - 2u³.
            _c1 = V0;
            _c2 = (3 * _delta_y - _delta_x * (V1 + 2 * V0)) / _delta_x / _delta_x ;
            _c3 = (_delta_x * (V0 + V1) - 2 * _delta_y) / _delta_x / _delta_x / _delta_x ;
        }

        //symmetry odd, 對稱dtl=dtr, 對稱時等效於將p3與p4對稱於(p3+p4)/2的斜率。
        private void ComputeCurveConstant(Point startPoint, Point endPoint, double symmetry)
        {
            _startPt = startPoint;
            _endPt = endPoint;
            _delta_x = (_endPt.X - _startPt.X);
            _delta_y = (_endPt.Y - _startPt.Y);
            _symmetry = symmetry;

            // The base curve is _delta_y(3τ² - 2τ³) with τ = t/_delta_x. At the midpoint it has
            // value _delta_y/2, slope 1.5·_delta_y/_delta_x and second derivative 0, so value,
            // slope and second derivative stay continuous across the join.
            var temp = _delta_y / _delta_x / _delta_x;
            _c0 = 0;
            _c1 = 0;
            _c2 = 3 * temp;
            _c3 = -2 * temp / _delta_x;
            // The first piece is stretched by 2·symmetry and the second by 2·(1 - symmetry), so
            // together they cover _delta_x and _delta_y.
            _check_value = _symmetry * _delta_x;
            _const1 = 2 * _symmetry;
            _const2 = 2 * (1 - _symmetry);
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
                    tt = (_c2 * Math.Pow(t, 2)) + (_c3 * Math.Pow(t, 3));
                    y = _startPt.Y + _const1 * tt;
                }
                else
                {
                    // Example with _delta_x = _delta_y = 10 and symmetry 0.3: x - startX = 3 gives
                    // t = 5 and tt = 5, so y = startY + 3. The first piece gives the same value at
                    // that x.
                    t = (0.5 * _delta_x) + ((x_minx0 - _check_value) / _const2);
                    tt = (_c2 * Math.Pow(t, 2)) + (_c3 * Math.Pow(t, 3));
                    y = (_startPt.Y + _symmetry * _delta_y) + (_const2 * (tt - (0.5 * _delta_y)));
                }
            }
            else
            {
                // Coefficients run in ascending powers of x - startX, with no clamping, so x
                // outside the segment extrapolates.
                y = ((_c3 * Math.Pow(x_minx0, 3)) + (_c2 * Math.Pow(x_minx0, 2)) + (_c1 * x_minx0) + (_c0)) + _startPt.Y;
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
                // The stretch factors cancel in the first derivative, so t alone gives the slope.
                return 3 * _c3 * Math.Pow(t, 2) + (2 * _c2 * t);
            }
            return 3 * _c3 * Math.Pow(x_minx0, 2) + (2 * _c2 * x_minx0) + _c1;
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
                    // Each further derivative divides by the stretch factor once more: once for
                    // the second derivative, squared for the third.
                    return (((6 * _c3) * t) + (2 * _c2)) / _const1;
                }
                else
                {
                    t = 0.5 * _delta_x + (x_minx0 - _check_value) / _const2;
                    return (((6 * _c3) * t) + (2 * _c2)) / _const2;
                }
            }
            return (6 * _c3 * x_minx0 + 2 * _c2);
        }

        public double Differentiate3(double x)
        {
            double x_minx0 = x - _startPt.X;

            if (isSymmetryEdit)
            {
                double Const;
                if (x_minx0 < _check_value)
                {
                    Const = _const1;
                }
                else
                {
                    Const = _const2;
                }
                // Jerk is constant on each piece but differs across the join unless symmetry is
                // 0.5. For example, symmetry 0.3 gives 6c3/0.36 before the join and 6c3/1.96 after
                // it.
                return 6 * _c3 / Math.Pow(Const, 2);
            }
            return 6 * _c3;

        }

        public double Integrate(double x)
        {
            throw new NotImplementedException();
        }

        public List<double> GetCoefficient()
        {
            // Only the velocity constructor sets this flag. The list is c0 to c3 in ascending
            // powers of x - startX, with c0 always 0.
            if (isSoftwareCalculateCoefficientSupport)
            {
                return new List<double>() { _c0, _c1, _c2, _c3 };
            }
            return null;
        }
    }
}
