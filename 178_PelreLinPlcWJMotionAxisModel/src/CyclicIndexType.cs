/*
 * A ushort-backed index selector, where None is 0.
 */
namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    public enum CyclicIndexType : ushort
    {
        None = 0,
        Velocity = 0x606C,
        Torque  = 0x6077,
        Current = 0x6078,
    }
}
