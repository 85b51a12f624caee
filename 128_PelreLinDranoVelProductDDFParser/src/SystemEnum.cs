namespace PelreLin.DranoVel.Product.DDF.Parser
{
    using System.ComponentModel;

    /// <summary>
    /// The Document Type only supports .pdf, .esi, .eds and .gsd. And all the documents in the panel are defined in only one document type.
    /// ex1: .esi type of panel don't include .eds files.
    /// ex2: Master type of panel don't include Slave document.
    /// </summary>
    public enum DocumentType
    {
        /// <summary>
        /// Product specification
        /// </summary>
        Productspecification = 0,

        /// <summary>
        /// Esi : .esi only
        /// </summary>
        Esi = 1,

        /// <summary>
        /// EDS: .eds only
        /// </summary>
        Eds = 2,

        /// <summary>
        /// GSD: .gsd only
        /// </summary>
        Gsd = 3,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1
    }

    /// <summary>
    /// The Ext-File Protocol Type of product
    /// </summary>
    public enum ExtFileProtocolType
    {
        /// <summary>
        /// ETHERNET IP
        /// </summary>
        EtherNetIP = 0,

        /// <summary>
        /// CANopen
        /// </summary>
        CANopen = 1,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 2
    }

    /// <summary>
    /// The Interface type supported by product
    /// </summary>
    public enum InterfaceType
    {
        /// <summary>
        /// RS232 Communication
        /// </summary>
        [DescriptionAttribute("RS232")]
        Rs232 = 0,

        /// <summary>
        /// RS422 Communication
        /// </summary>
        [DescriptionAttribute("RS422")]
        Rs422 = 1,

        /// <summary>
        /// RS485 Communication
        /// </summary>
        [DescriptionAttribute("RS485")]
        Rs485 = 2,

        /// <summary>
        /// ETHERNET Communication
        /// </summary>
        [DescriptionAttribute("Ethernet")]
        Ethernet = 3,

        /// <summary>
        /// CAN Communication
        /// </summary>
        [DescriptionAttribute("CAN")]
        Can = 4,

        /// <summary>
        /// EIA485 Communication
        /// </summary>
        [DescriptionAttribute("EIA485")]
        Eia485 = 5,

        /// <summary>
        /// USB Communication
        /// </summary>
        [DescriptionAttribute("USB")]
        Usb = 6,

        Ethernet1 = 7,
        Can1 = 8,
        SpecialIOStatus = 9,
        // The servo drive's auxiliary port (its custom protocol on CN3).
        Auxiliary = 10,
        // used by the network topology (094)
        [DescriptionAttribute("RJ45")]
        RJ45 = 11,
        [DescriptionAttribute("Internal485")]
        Internal485_PLC485 = 12,
        [DescriptionAttribute("EtherNet/IP")]
        EthernetIP = 13,
        // used by the network topology designer (093)
        BUSBar, Port1, None, MODBUS_RTU, CIP, TCPIP, Slave, Null, Master, Both, Undefined, Port3, Port2, Modbus, MODBUS_ASCII, MCi, DeltaMMCSlave, DXCAT_UBITE_10, Attribute,
        // used by 119 (network configuration)
        DB9, EcatPort,
        // used by the network topology designer (093): a communication module's network port, a COM port
        IT_CMM_NWK, COM
    }

    /// <summary>
    /// The language type supported by system and product document configurations
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// en_us means English
        /// </summary>
        [DescriptionAttribute("en-us")]
        en_us = 0,

        /// <summary>
        /// zh_tw means "正體中文"
        /// </summary>
        [DescriptionAttribute("zh-tw")]
        zh_tw = 1,

        /// <summary>
        /// zh_cn means "簡體中文"
        /// </summary>
        [DescriptionAttribute("zh-cn")]
        zh_cn = 2
    }

    /// <summary>
    /// ModbusType exclude "0019"
    /// </summary>
    public enum ModbusType
    {
        /// <summary>
        /// Decide by ProductDoc
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Modbus asc
        /// </summary>
        Ascii = 0x01,

        /// <summary>
        /// Modbus Rtu
        /// </summary>
        Rtu = 0x02
    }

    /// <summary>
    /// Network community Type
    /// </summary>
    public enum WorkingMode
    {
        /// <summary>
        /// For master
        /// </summary>
        Master = 0,

        /// <summary>
        /// For slave
        /// </summary>
        Slave = 1,

        /// <summary>
        /// For RTU slave
        /// </summary>
        RtuSlave = 0x02,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 99,
    }
}
