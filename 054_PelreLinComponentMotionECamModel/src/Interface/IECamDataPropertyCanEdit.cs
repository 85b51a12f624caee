namespace PelreLin.Component.Motion.ECam.Model.Interface
{
    /// <summary>
    /// Marks the cams of a series whose basic settings (mode, ranges) can be edited after creation.
    /// </summary>
    public interface IECamDataPropertyCanEdit
    {
    }
}
