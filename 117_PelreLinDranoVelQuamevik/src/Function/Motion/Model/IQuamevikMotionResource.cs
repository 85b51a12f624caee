using PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting;
using PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Definition;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Model
{
    /// <summary>
    /// The controller as the motion manager reaches it: it hands the same resource to the axis
    /// setting and the electronic cam.
    /// </summary>
    public interface IQuamevikMotionResource : IQuamevikAxisSettingResource, IQuamevikECAMResource
    {
    }
}
