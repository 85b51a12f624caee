namespace PelreLin.DranoVel.Programming.Utility.Conversion
{
    /// <summary>
    /// GetDisplaySize maps only WORD, DWORD and LWORD; BOOL and BYTE both yield Bit16.
    /// </summary>
    public enum DisplayBit
    {
        BOOL = 0,
        BYTE = 1,
        WORD = 2,
        DWORD = 3,
        LWORD = 4,
        // An object that shows no value size (a boolean state).
        NONE = 5,
        // Names that the monitor table uses: a bit string shown in binary, the size taken from the
        // address, and a row whose size is not chosen yet.
        BIN = 6,
        Automatic = 7,
        Undefined = 8,
        // A step's active time that the SFC monitor shows.
        Time = 9,
        Default = 10,
    }

    public enum BitSize
    {
        Bit8= 0,
        Bit16,
        Bit32,
        Bit64,
        // used by the PLC device (123)
        XW,
        XL
    };

    /// <summary>
    /// Series are grouped by hundreds with gaps. The default value is ES_Series (0), not UnKnowType
    /// (-1), so an unset field reads as ES_Series.
    /// </summary>
    public enum ISPSoftMachineSeries
    {
        ES_Series = 0,
        EP_Series = 1,
        EH_Series = 2,
        VFD_E_Series = 3,
        ES2_Series = 4,
        SS2_Series = 5,
        VFD_C2000_Series = 6,
        EH3_Series = 7,
        VFD_C200_Series = 8,
        VFD_CP2000_Series = 9,
        SE_Series = 10,
        TP04P_Series = 11,
        VFD_MS_Series = 12,
        VFD_MH_Series = 13,
        ES2_E_Series = 14,
        VFD_MPD_Series = 15,

        SX16K_Series = 50,

        AH_Series = 100,
        AH50_Series = 101,
        AH51_Series = 102,
        AH52_Series = 103,

        AH531_Series = 200,
        AH501_Series = 201,
        AH511_Series = 202,
        AH521_Series = 203,
        AH561_Series = 204,

        AS300_Series = 300,

        AH10EMC_Series = 400,

        DVP15MC_Series = 500,

        AS200_Series = 600,

        ASMC_Series = 700,

        ES3_Series = 800,

        AS500MC_Series = 900,
        UnKnowType = -1,
    }

    
}
