namespace PelreLin.DranoVel.Motion.Universal
{
    /// <summary>A device that holds axes (DVP-ES3).</summary>
    public interface IAxisDevice
    {
        IAxisService AxisService { get; }
    }

    /// <summary>A device that holds electronic cams (DVP-ES3, the VFDs).</summary>
    public interface IECamDevice
    {
        IECamService ECamService { get; }
    }
}
