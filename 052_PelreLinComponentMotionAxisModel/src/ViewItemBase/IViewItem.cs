/*
 * A named view item that may be reset to its default value.
 */
namespace PelreLin.Component.Motion.Axis.Model.ViewItemBase
{
    public interface IViewItem
    {
        string Name { get; }
        bool CanRestoreToDefault { get; }
        void RestoreValueToDefault();
    }
}
