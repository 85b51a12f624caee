using PelreLin.DranoVel.Programming.Project.UI.Module.Task;

namespace PelreLin.DranoVel.Programming.Project.UI.Option
{
    /// <summary>
    /// The interface of Device option.
    /// </summary>
    public interface IDeviceOption
    {
        /// <summary>
        /// Records how many times the given type is in use for this device.
        /// </summary>
        void SetTypeUsageCount(string SelectType, int Count);

        /// <summary>
        /// Provides a view model of the selected task.
        /// </summary>
        ItemViewModel ItemData { get; set; }
    }
}
