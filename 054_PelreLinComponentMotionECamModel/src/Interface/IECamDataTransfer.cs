namespace PelreLin.Component.Motion.ECam.Model.Interface
{
    /// <summary>
    /// Marks an E-CAM manager whose cams are transferred to the controller.
    /// </summary>
    public interface IECamDataTransfer
    {
    }
}
