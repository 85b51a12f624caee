using System.ComponentModel.DataAnnotations;

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// What the remote side of a data exchange row is.
    /// </summary>
    public enum DataExchangeRemoteRowType
    {
        Default,
        Plc,
        Tag,
        Vfd,
        Rtu,
        AsRtu,
        GeneralDevice,
        RemoteAxisRow,
        Structure,
        Other,
        // Connection kinds of an EtherNet/IP adapter's EDS that the network treats apart: a
        // connection whose instances are chosen from the path, an assembly-object connection, a
        // TUNID connection, a rack-optimised connection and the 384-byte large connection.
        Selection,
        AssemblyObject,
        TUNID,
        RackOptimization,
        MAX_384_Byte,
        Unmapped,
        Blank,
        NoBfield,
        Bit,
        OutOfRange,
        Notify,
        // Rows of a display device (bit and double-word areas) that keep their local address (157).
        A_Disp_Bit,
        A_Disp_Double_Word,
    }

    /// <summary>
    /// The device area that the local start address of a data exchange row lies in; the display
    /// name is the prefix of such an address (D100).
    /// </summary>
    public enum EthernetIPLocalAddressType
    {
        [Display(Name = "D")]
        DM
    }

    /// <summary>
    /// The device area of a local start address as an old project (and the controller's data
    /// exchange record) codes it; compared with EthernetIPLocalAddressType by keyword.
    /// </summary>
    public enum EthernetIPOldProjectLocalAddressType
    {
        [Display(Name = "D")]
        DM = 0
    }

    /// <summary>
    /// How the run/idle header goes with the data of a connection.
    /// </summary>
    public enum TransferFormat
    {
        Word,
        Unsigned,
        NativeSigned,
        Combination,
        NegativeWord,
        NegativeDoubleWord,
        PositiveDoubleWord,
    }

    /// <summary>
    /// The connection timeout: codes 0 to 7 double it from 4 to 512 seconds.
    /// </summary>
    public enum Timeout
    {
        Timeout4Second,
        Timeout8Second,
        Timeout16Second,
        Timeout32Second,
        Timeout64Second,
        Timeout128Second,
        Timeout256Second,
        Timeout512Second,
        Frames_1
    }

    /// <summary>
    /// Whether the connection path carries a port segment.
    /// </summary>
    public enum PortSegementEnable
    {
        Off,
        Segement
    }

    /// <summary>
    /// Which value of a connection a config data item holds.
    /// </summary>
    public enum ConfigDataType
    {
        Data,
        DataRange,
        IntegralType,
        UInt16,
        Quantity,
        ConfigInstance,
        InputInstance,
        OutputInstance,
        ConfigSize
    }
}
