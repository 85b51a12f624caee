using static SolsaVel.Common.Utility.Extension.EnumExtension;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The product series of a DDF file (its ProdSeries), told apart by the series token in it.
    /// The keyword is the text stored in the description database.
    /// </summary>
    public enum RoughProductSeries
    {
        [PrimaryKeyword("NONE")]
        NONE = 0,
        [PrimaryKeyword("AS")]
        AS,
        [PrimaryKeyword("AH")]
        AH,
        [PrimaryKeyword("IFD")]
        IFD,
        [PrimaryKeyword("DVP")]
        DVP,
        [PrimaryKeyword("MCS-MK")]
        MCS_MK,
        [PrimaryKeyword("MCS-QUAMEVIK")]
        MCS_QUAMEVIK,
        [PrimaryKeyword("Adapter")]
        Adapter,
        [PrimaryKeyword("Unknown")]
        Unknown,
        // Members that the network device model names.
        AH500 = 9,
        AS200 = 10,
        AS300_AH300 = 11,
        CX2 = 12,
        EtherCAT_Slave = 13,
        Firefly_GIMv3 = 14,
        // Members that the network model (036) names.
        A1 = 20,
        A2 = 21,
        AHRng = 22,
        CoBra = 23,
        UserControllers = 24,
        AH100 = 25,
        AH300 = 26,
        // Members that the AH device view (005) names.
        Series_AS,
        AH000,
        // Named by the configurator (209 HWCONFIG).
        AX,
        EH,
    }
}
