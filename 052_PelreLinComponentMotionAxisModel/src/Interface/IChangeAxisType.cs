/*
 * Switches an axis from one type code to another.
 */
namespace PelreLin.Component.Motion.Axis.Model.Interface
{
    public interface IChangeAxisType
    {
        void DoChangeAxisType(int fromAxisType, int toAxisType);
    }
}
