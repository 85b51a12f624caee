using System;
using System.Windows;
using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;


namespace PelreLin.DranoVel.Motion.Kinematics.Curve
{
    /// <summary>
    /// Half-cosine cam segment split at the symmetry point, computed by DMarsSimpleHamonic.
    /// </summary>
    public class SimpleHarmonic : ICurve
    {
        private readonly DMarsSimpleHamonic _curve = new DMarsSimpleHamonic();

        public bool IsBoundaryVelocityEdit { get { return false; } }

        public bool IsBoundaryAccelerationEdit { get { return false; } }

        public bool IsBoundaryJerkEdit { get { return false; } }

        public bool IsSymmetryEdit { get { return true; } }

        public bool SupportsDifferentiation { get { return true; } }

        public bool SupportsIntegration { get { return false; } }

        public SimpleHarmonic(Point startPoint, Point endPoint, double symmetry)
        {
            _curve.CalculateCoefficients((Vector)startPoint, (Vector)endPoint, symmetry);
        }

        public double GetY(double x) { return _curve.GetY(x); }

        public double Differentiate(double x) { return _curve.GetdY(x); }

        public double Differentiate2(double x) { return _curve.GetddY(x); }

        public double Differentiate3(double x) { return _curve.GetJerk(x); }

        public double Integrate(double x)
        {
            throw new NotImplementedException();
        }
    }
}
