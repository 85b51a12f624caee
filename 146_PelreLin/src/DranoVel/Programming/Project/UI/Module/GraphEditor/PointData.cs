/*
 * An observable X/Y pair that keeps a WPF Point in step with it. Each setter writes the point
 * coordinate before it sets the backing field and raises the notification, so Point always equals
 * (X, Y), even when listeners read it. Point is a struct, so callers get a copy, and changing that
 * copy does not change this object.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class PointData : NotifyPropertyChangedModel
    {
        private double x;
        private double y;
        private Point point;

        public double X
        {
            get { return x; }
            set
            {
                // The point is updated first, so listeners notified of X already see the matching
                // Point.
                point.X = value;
                SetProperty(ref x, value);
            }
        }

        public double Y
        {
            get { return y; }
            set
            {
                point.Y = value;
                SetProperty(ref y, value);
            }
        }

        public Point Point
        {
            get
            {
                return point;
            }
        }

        public PointData(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public PointData()
        {
            // Both other constructors chain here first, so the point exists before X and Y are
            // assigned.
            point = new Point();
        }

        public PointData(Point point) : this()
        {
            X = point.X;
            Y = point.Y;
        }
    }
}
