/*
 * Lists the segment shapes a cam can use and the interface for evaluating one segment: position
 * through GetY, first to third derivatives, an integral, and flags for the operations and boundary
 * or symmetry edits the segment allows.
 */
namespace PelreLin.DranoVel.Motion.Kinematics.Curve
{
    public enum CurveType
    {
        /// <summary>
        /// Values start at 1, so default(CurveType), which is 0, matches no named member.
        /// </summary>
        ECAM_STRAIGHT_LINE = 1,
        ECAM_PARABOLA = 2,
        ECAM_POLYNOMIAL_3 = 3,
        ECAM_POLYNOMIAL_3_MM = 4,
        ECAM_POLYNOMIAL_5 = 5,
        ECAM_POLYNOMIAL_5_MM = 6,
        ECAM_SIMPLE_HARMONIC = 7,
        ECAM_POLYNOMIAL_7 = 8,
        ECAM_POLYNOMIAL_7_MM = 9,
        // The servo drive's E-CAM table points (cubic spline through the points).
        CubicSpline = 10
    }

    public interface ICurve
    {
        bool SupportsDifferentiation { get; }

        bool SupportsIntegration { get; }

        bool IsBoundaryVelocityEdit { get; }

        bool IsBoundaryAccelerationEdit { get; }

        bool IsBoundaryJerkEdit { get; }

        bool IsSymmetryEdit { get; }

        double GetY(double x);

        double Differentiate(double x);

        double Differentiate2(double x);

        double Differentiate3(double x);

        double Integrate(double x);
    }
}
