namespace PelreLin.DranoVel.Programming.GraphicLangModel.Modules.NetworkContinuousPaste
{
    /// <summary>
    /// One parameter offset of a continuous network paste, listed by the paste manager.
    /// </summary>
    public class NetworkParamOffset
    {
    }
}
