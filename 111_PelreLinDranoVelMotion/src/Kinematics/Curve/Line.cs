/*
 * Models a straight segment as y = slope·x + b in absolute x. It answers the curve queries with a
 * constant first derivative and zero higher derivatives. It offers no integral and no coefficient
 * list.
 */
using System;
using System.Collections.Generic;
using System.Windows;


namespace PelreLin.DranoVel.Motion.Kinematics.Curve
{
    public class Line : ICurve
    {
        /// <summary>
        /// Slope and intercept are taken against absolute x, not x minus the start X, so GetY
        /// accepts any x, including values outside the segment.
        /// </summary>
        private double slope;
        private double b;
        private Point startPoint;
        private Point endPoint;

        public Point StartPoint
        {
            get { return startPoint; }
        }

        public Point EndPoint
        {
            get { return endPoint; }
        }

        public bool SupportsDifferentiation
        {
            get
            {
                return true;
            }
        }

        public bool SupportsIntegration
        {
            get
            {
                return false;
            }
        }

        public bool IsBoundaryVelocityEdit
        {
            get
            {
                return false;
            }
        }

        public bool IsBoundaryAccelerationEdit
        {
            get
            {
                return false;
            }
        }

        public bool IsBoundaryJerkEdit
        {
            get
            {
                return false;
            }
        }

        public bool IsSymmetryEdit
        {
            get
            {
                return false;
            }
        }

        public Line(Point startPoint, Point endPoint)
        {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
            // No member reassigns the points, so the slope and intercept cached here stay
            // consistent with StartPoint and EndPoint.
            ComputeSlope(startPoint, endPoint);
        }

        public double GetY(double x)
        {
            return slope * x + b;
        }

        private void ComputeSlope(Point startPoint, Point endPoint)
        {
            // For (0,0) to (2,4) the slope is 2 and b is 0, so GetY(1) returns 2. Equal X values
            // divide by zero in double arithmetic, which gives an infinite or NaN slope rather
            // than an exception.
            slope = (endPoint.Y - startPoint.Y) / (endPoint.X - startPoint.X);
            b = startPoint.Y - slope * startPoint.X;
        }

        public double Differentiate(double x)
        {
            return slope;
        }

        public double Differentiate2(double x)
        {
            return 0;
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
