using System.Xml.Linq;
using System.Xml;

namespace PelreLin.DranoVel.ProjectHandler
{
    /// <summary>相容處理模組 - DranoVelCommon 用來與 PC Tool Product 之間取得互傳資料的介面</summary>
    public interface IPrjConvertData
    {
        /// <summary>Get 所有設備的網路拓樸</summary>
        /// <param name="amtomationML">AutomationML/network topology1.0</param>
        /// <returns>回傳是否有成功 Get 到網路拓樸</returns>
        bool GetTransferredNetworkTopology(out XmlDocument amtomationML);

        /// <summary>Get 所有設備的硬體組態</summary>
        /// <param name="ddfXML">in the DDF format</param>
        /// <returns>回傳是否有成功 Get 到設備清單</returns>
        bool GetTransferredHardwareConfiguration(out XmlDocument ddfXML);

        /// <summary>Get 所有設備的編程</summary>
        /// <param name="PLCopenXML">in the PLCopenML format (XML version of IEC61131-3 NTS, Sep.29 2014)</param>
        /// <returns>回傳是否有成功 Get 到編程</returns>
        bool GetTransferredProgrammingData(out XDocument PLCopenXML);
    }
}
