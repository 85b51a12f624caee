/*
 * Builds a two-piece parabolic move between two points, with zero slope at both ends. The symmetry
 * value sets the fraction of the x range at which the pieces meet. Both pieces come from one base
 * curve that meets itself at _delta_x/2. Each piece is stretched so the join lands at x0 +
 * symmetry·_delta_x, y0 + symmetry·_delta_y. GetY and the derivatives all choose the piece with
 * the same _check_value test.
 */
using System;
using System.Collections.Generic;
using System.Windows;


namespace PelreLin.DranoVel.Motion.Kinematics.Curve
{
    public class Parabola : ICurve
    {
        private readonly Point _startPt;
        private readonly Point _endPt;
        private readonly double _delta_x;
        private readonly double _delta_y;
        private readonly double _symmetry;
        private readonly double _c2;
        private readonly double _c3;
        private readonly double _c4;
        private readonly double _c5;
        private readonly double _check_value;
        private readonly double _const1;
        private readonly double _const2;

        public bool IsBoundaryAccelerationEdit { get { return false; } }
        public bool IsBoundaryJerkEdit { get { return false; } }
        public bool IsBoundaryVelocityEdit { get { return false; } }
        public bool IsSymmetryEdit { get { return true; } }
        public bool SupportsDifferentiation { get { return true; } }
        public bool SupportsIntegration { get { return false; } }

        public Parabola(Point startPoint, Point endPoint, double symmetry)
        {
            _startPt = startPoint;
            _endPt = endPoint;
            _delta_x = _endPt.X - _startPt.X;
            _delta_y = _endPt.Y - _startPt.Y;
            _symmetry = symmetry;

            // The base curve is c2·t² up to t = _delta_x/2, then c3 + c4·t + c5·t² after it. Both
            // reach _delta_y/2 there with slope 2·_delta_y/_delta_x, and the second reaches
            // _delta_y with slope 0 at t = _delta_x.
            _c2 = 2 * _delta_y / (_delta_x * _delta_x);
            _c3 = -_delta_y;
            _c4 = 4 * _delta_y / _delta_x;
            _c5 = -_c2;
            _check_value = _symmetry * _delta_x;
            _const1 = 2 * _symmetry;
            _const2 = 2 * (1 - _symmetry);
        }

        public double GetY(double x)
        {
            double x_minx0 = x - _startPt.X;
            double num2;
            // Example with _delta_x = _delta_y = 10 and symmetry 0.5: x - x0 = 5 takes the else
            // branch with t = 5 and num6 = 5, so y = y0 + 5, the join value.
            if (x_minx0 < _check_value)
            {
                double num3 = x_minx0 / _const1;
                double num4 = _c2 * num3 * num3;
                num2 = _startPt.Y + _const1 * num4;
            }
            else
            {
                double num5 = (0.5d * _delta_x) + ((x_minx0 - _check_value) / _const2);
                double num6 = (_c3 + (_c4 * num5)) + (_c5 * num5 * num5);
                num2 = (_startPt.Y + (_symmetry * _delta_y)) + (_const2 * (num6 - (0.5d * _delta_y)));
            }
            return num2;
        }

        public double Differentiate(double x)
        {
            double x_minx0 = x - _startPt.X;
            if (x_minx0 < _check_value)
            {
                double num = x_minx0 / _const1;
                // The stretch factors cancel here, so the slope at the join is 2·_delta_y/_delta_x
                // from both pieces, for any symmetry strictly between 0 and 1.
                return 2 * _c2 * num;
            }
            double t = (0.5d * _delta_x) + ((x_minx0 - _check_value) / _const2);
            return _c4 + (2 * _c5 * t);
        }

        public double Differentiate2(double x)
        {
            double x_minx0 = x - _startPt.X;
            if (x_minx0 < _check_value)
            {
                // The second derivative is c2/symmetry before the join and -c2/(1 - symmetry)
                // after it. For _delta_x = _delta_y = 10 and symmetry 0.5 it jumps from 0.4 to
                // -0.4.
                return (2 * _c2) / _const1;
            }
            return (2 * _c5) / _const2;
        }

        public double Differentiate3(double x)
        {
            return 0;
        }

        public double Integrate(double x)
        {
            throw new NotImplementedException();
        }

        public List<double> GetCoefficient()
        {
            return null;
        }
    }
}
