using PelreLin.DranoVel.Product.DDF.Parser;

namespace PelreLin.DranoVel.Tc
{
    /// <summary>
    /// 通訊功能提供本體的資訊
    /// </summary>
    public interface ITcCommunicationResource : ITcDeviceInfo
    {
        /// <summary>
        /// 讀取通訊資訊
        /// </summary>
        /// <returns></returns>
        CommunicationInfo ReadCommunicationInfo();
    }
}
