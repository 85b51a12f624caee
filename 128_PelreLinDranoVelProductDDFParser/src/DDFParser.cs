using System.Xml.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    /// <summary>
    /// Describe the IA product HW page protocol.
    /// Expression options for followed supported protocol:
    /// 1. "Description-decNumber"
    /// 2. 2-"Description-hexStrWithoutPrefix"
    /// 3. 2-"Description-hexaWithoutPrefix", "Description-decNumber"
    /// </summary>
    public enum IAProtocolType
    {
        /// <summary>
        /// The Description text is the display form of the protocol name; the enum values are fixed
        /// numbers.
        /// </summary>
        [Description("MODBUS")]
        Modbus = 0,

        [Description("MODBUS TCP")]
        ModbusTcp = 1,

        [Description("EtherNet/IP")]
        EtherNetIP = 2,

        [Description("EtherCAT")]
        EtherCat = 3,

        [Description("CANopen")]
        CanOpen = 4,

        [Description("DeviceNet")]
        DeviceNet = 5,

        [Description("EIA485")]
        Eia485 = 6,

        [Description("PROFIBUS")]
        Profibus = 7,

        [Description("HCT")]
        Hct = 8,

        [Description("HCTL")]
        Hctl = 9,
        CustomIP1, CustomIP2, Public,
        // used by the PLC device (123)
        IA_Protocol,
        // port protocols of the network topology designer (093): station number and IP address, or IP address only
        ServerClient, TCP,
        // an Ethernet port's own item (the EtherNet/IP scanner line of 093 and 094): its fieldbus is FieldbusType.Ethernet
        [Description("Ethernet")]
        Ethernet
    }

    /// <summary>
    /// Ip mode option
    /// </summary>
    public enum IPMode
    {
        StaticIP = 0,

        Bootp = 1,

        Dhcp = 2
    };


    /// <summary>
    /// Every member returns a short status code and passes its data back through out parameters.
    /// </summary>
    interface IParser
    {
        short GetAllVersionList(out List<string> versionList);

        short GetVersionNodeContent(string nodeName, string version, out XElement versionXml, DescriptionFile.LanguageType languageType);

        short GetValueofAttrByXpath(string version, string xpath, string attribute, out string value, DescriptionFile.LanguageType languageType);

        short GetNodeContentByXpath(string version, string xpath, out XElement nodeXML, DescriptionFile.LanguageType languageType);

        short GetParameterGroupList(string version, out List<Group> parameterGroupList, DescriptionFile.LanguageType languageType);

        short GetAllParamofGroupContent(string version, out XElement parameterXml, DescriptionFile.LanguageType languageType);

        short GetRegisterList(string version, out List<RegisterUnit> registerList);

        /// <summary>
        /// 取得通訊資訊collection
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        short GetCommunicationInfo(string version, out CommunicationInfo commInfo, DescriptionFile.LanguageType languageType);
    }
}
