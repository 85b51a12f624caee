/*
 * Contracts for fitting a curve segment: each variant takes two points with more matched end
 * conditions (velocity, acceleration, jerk), a point list, or a symmetry value, and ICurve samples
 * a fitted curve.
 */
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.CurveAlgorithm
{
    public interface ICoefficients2Point
    {
        /// <summary>
        /// Points are System.Windows.Vector values. CalculateCoefficients returns nothing, so an
        /// implementation has to keep the computed coefficients itself.
        /// </summary>
        void CalculateCoefficients(Vector p1, Vector p2);
    }

    public interface ICoefficients2PointWithVelocity
    {
        void CalculateCoefficients(Vector p1, double velocity1, Vector p2, double velocity2);
    }

    public interface ICoefficients2PointWithVelocityAcceration
    {
        void CalculateCoefficients(Vector p1, double velocity1, double acclocity1, Vector p2, double velocity2,
            double acclocity2);
    }

    public interface ICoefficients2PointWithVelocityAccerationJerk
    {
        /// <summary>
        /// End conditions come in matched pairs: every quantity given for p1 is given again for p2.
        /// </summary>
        void CalculateCoefficients(Vector p1, double velocity1, double acclocity1, double jerk1, Vector p2,
            double velocity2,
            double acclocity2,
            double jerk2);
    }

    public interface ICoefficientsNPoint
    {
        void CalculateCoefficients(IEnumerable<Vector> points);
    }

    public interface ICoefficients2PointWithSymmetry
    {
        void CalculateCoefficients(Vector p1, Vector p2, double symmetry);
    }

    public interface ICurve
    {
        Curves.CurveProperties CurveProp { get; }
        /// <summary>
        /// Each getter evaluates the curve at a single x value and returns a double.
        /// </summary>
        double GetY(double x);
        double GetdY(double x);
        double GetddY(double x);
        double GetJerk(double x);
    }
}
