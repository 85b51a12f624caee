using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Quamevik
{
    /// <summary>
    /// The controller as the programming, download/upload and axis-setting modules reach it.
    /// </summary>
    public interface IQuamevikControllerResource : IQuamevikDeviceInfo
    {
        bool VerifyCommunicationResult(ITransmissionStatus transmissionItem);

        bool VerifyProgrammingCompileResult(ITransmissionStatus transmissionItem);
    }
}
