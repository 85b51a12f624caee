namespace PelreLin.DranoVel.Product.DDF
{
    public enum ProductCategory
    {
        Controller, //前缀 PLC
        DriveActiveFrontEnd, // 前缀 VFD
        HMI, // 前缀 TP
        SensorInstrumentDevice,
        ServoDevice,
        Unknown
    }

    /// <summary>
    /// The byte value sets the folder code for each class, for example Pac 12 gives "0012"; it must
    /// remain within a byte.
    /// </summary>
    public enum ProductClassCode : byte
    {
        Plc = 1,//设备档“PLC”， 文件关键字“PLC”
        Tc = 2,//设备档“TCAN/TCOP/TCPU/TCPP/TCPS/TCPN”，文件关键字“TC”开头
        Solradex = 3,//设备档“ASDA-A2”， 文件关键字“SOLRADEX”
        Hmi = 4,//设备档“HMI”， 文件关键字“HMI”
        Tp = 5,//设备档“TP”， 文件关键字“TP”
        Vfd = 6,//设备档“VFD”， 文件关键字“VFD”
        Dpq = 7,//设备档“20-1PM”， “20-1PA”，“20-1JA”关键字“DPQ”
        Ies = 8,//设备档“MS500 BoardID”关键字“IES”
        Dmv = 9,//设备档“MS300 IOModule”“MS300 BoardID”关键字“DMV”
        Gmc = 10,//设备档“GMC”关键字“GMC”
        Dpm = 11,//设备档“DPM”关键字“DPM”
        Pac = 12,//设备档“PAC”关键字“PAC”
        Unknown = 255,
        // used by the data exchange tables (084): EtherNet/IP server devices
        Server = 254
    }

    /// <summary>
    /// Parsed from ProdFuncName after dots become underscores, which is how a value can match
    /// MIO_CPU or Comm_Card.
    /// </summary>
    public enum ProductFunction : int
    {
        CPU = 0,
        DIO,
        AIO,
        NIO,
        MIO,
        PIO,
        TIO,
        RIO,
        MBD,
        EBD,
        PMBD,
        PWR,
        MIO_CPU,
        Comm_Card,
        ACServoDrive,
        Inverter,
        Unknown
    }

    /// <summary>
    /// None is what a NodeType that is missing or can't be parsed falls back to.
    /// </summary>
    public enum ProductNodeType : int
    {
        IndependentNode = 0,
        Gateway,
        Module,
        FunctionCard,
        None = 9
    }
}
