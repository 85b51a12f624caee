using System;

namespace OscilloscopeBase.Model.DataClass
{
    /// <summary>
    /// PLC machine series.
    /// </summary>
    public enum PLC_MACHINE_SERIES
    {
        NotDefined,
        AS300Series,
        AS200Series,
        AS100Series,
        ASMotionSeries,
        AHMotionSeries,
        AH5X1Series,
        ES3Series
    }

    /// <summary>
    /// PLC machine type ID of AS series.
    /// The vlaue should be consistent with the values in ScopeIPC\ScopeIPCShare.cs
    /// </summary>
    public enum PLC_MACHINE_ID
    {
        #region [Character Number is 0] _____________________________________________________________

        NotDefined = 0,
        #endregion

        #region [Character Number is 3] _____________________________________________________________

        // AS

        // AS-300 Series
        AS332T = 0x3000,
        AS332P,
        AS324MT,
        AS320T,
        AS320P,
        AS300N,
        CDA_J = 0x7000,
        // AS-200 Series
        AS228T = 0x3010,
        AS228P,
        AS228R,
        AS218TX,
        AS218PX,
        AS218RX,
        AS218RX_Z,

        // AS-100 Series
        AS132T = 0x3020,
        AS132P,
        AS132R,
        AS148T,
        AS148P,
        AS148R,
        AS164T,
        AS164P,
        AS164R,
        AS128TX,
        AS128PX = 0x3030,
        AS128RX,

        // ES3 Series
        DVP_ES3 = 0x3800,
        DVP_EX3,
        DVP_SV3,
        DVP_SX3,
        ES3_Simulator = 0x8004,

        // AS Simulator
        AS300_Simulator = 0x3050,
        AS200_Simulator,
        AS500_Simulator,
        AS100_Simulator,

        // AS-500
        AS508E_A = 0x3100,
        AS508E_B,

        #endregion

        #region [Character Number is 5] _____________________________________________________________

        //From here, all the machine IDs should be 5 characters.
        //When communicating with them, the machine ID should be converted to string firstly.
        AH10EMC = 0x60C3,
        AH08EMC,
        AH20EMC,
        /// <summary>
        /// Given an explicit value, so it does not follow on from AH20EMC.
        /// </summary>
        AH10EMC_Simulator = 0xE052,

        #endregion

        #region [Character Number is 5] _____________________________________________________________

        //From here, all the machine IDs should be 5 characters.
        //When communicating with them, the machine ID should be converted to string firstly.

        // AH
        AHCPU501_RS2 = 0xE008,
        AHCPU511_RS2,
        AHCPU501_EN,
        AHCPU511_EN,
        AHCPU521_EN,
        AHCPU531_EN,
        AHCPU560_EN2,
        AHCPU521_RS2,
        AHCPU531_RS2,

        // AH5X1 Simulator
        AH5X1_Simulator = 0xE051

        #endregion     
    }

    /// <summary>
    /// Data type for data sampling source.
    /// </summary>
    public enum SampleSrcDataTypes
    {
        /// <summary> 
        ///  Bit type
        ///  Type of M, X, Y, S ...
        /// </summary>
        Type_Bit,
        /// <summary> 
        /// Word type
        /// Type of D, W
        /// </summary>
        Type_Word,
        /// <summary> 
        /// Mixed bit and word type
        /// </summary>
        Type_BitAndWord
    }

    /// <summary>
    /// Data type for logger and tracer data variation
    /// </summary>
    public enum MaxBitsOfDataType
    {
        /// <summary>
        /// 16 and 32 bit type - PLCs except of AS300MC series
        /// </summary>
        Type_32Bits,
        /// <summary>
        /// 16, 32 and 64 bit type
        /// </summary>
        Type_64Bits
    }

}
