using System;
using System.Windows;
using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;


namespace PelreLin.DranoVel.Motion.Kinematics.Curve
{
    /// <summary>
    /// 7th order cam segment built either from a symmetry split or from boundary velocity,
    /// acceleration and jerk; the coefficients are those of the DMars 7th order algorithms.
    /// </summary>
    public class Polynomial7 : ICurve
    {
        private readonly Component.Motion.ECam.Model.CurveAlgorithm.ICurve _curve;
        private readonly bool isBoundaryEdit;

        public bool IsBoundaryVelocityEdit { get { return isBoundaryEdit; } }

        public bool IsBoundaryAccelerationEdit { get { return isBoundaryEdit; } }

        public bool IsBoundaryJerkEdit { get { return isBoundaryEdit; } }

        public bool IsSymmetryEdit { get { return !isBoundaryEdit; } }

        public bool SupportsDifferentiation { get { return true; } }

        public bool SupportsIntegration { get { return false; } }

        public Polynomial7(Point startPoint, Point endPoint, double symmetry)
        {
            DMarsPolynomial7 curve = new DMarsPolynomial7();
            curve.CalculateCoefficients((Vector)startPoint, (Vector)endPoint, symmetry);
            _curve = curve;
        }

        public Polynomial7(Point startPoint, Point endPoint, double V0, double V1, double A0, double A1, double J0, double J1)
        {
            isBoundaryEdit = true;
            DMarsPolynomial7_MM curve = new DMarsPolynomial7_MM();
            curve.CalculateCoefficients((Vector)startPoint, V0, A0, J0, (Vector)endPoint, V1, A1, J1);
            _curve = curve;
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
