using static SolsaVel.Common.Utility.Extension.EnumExtension;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Keywords are fixed strings; IO_Link's keyword is IO-Link with a hyphen, not the member name.
    /// </summary>
    public enum InterfaceType : int
    {
        [PrimaryKeywordAttribute("COM")]
        COM,

        [PrimaryKeywordAttribute("Ethernet")]
        Ethernet,

        [PrimaryKeywordAttribute("MII")]
        MII,

        [PrimaryKeywordAttribute("USB")]
        USB,

        [PrimaryKeywordAttribute("CAN")]
        CAN,

        [PrimaryKeywordAttribute("FunctionCardSlot")]
        FunctionCardSlot,

        [PrimaryKeywordAttribute("IO-Link")]
        IO_Link,
        // Members that the network device model names.
        Ethernet100M = 7,
        // Members that the AS device view (006) names.
        FieldBus,
    }
}
