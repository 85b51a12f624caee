/*
 * Declares read-only access to one control point: master and slave positions, slave derivatives,
 * symmetry and its associated curve information.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;

namespace PelreLin.Component.Motion.ECam.Model
{
    public interface IControlPoint
    {
        double MasterPosition { get; }
        double SlavePosition { get; }
        double SlaveVelocity { get; }
        double SlaveAcceleration { get; }
        double SlaveJerk { get; }
        double Symmetry { get; }
        CurveInfo CurveInfo { get; }
    }
}
