/*
 * Declares the enumerations for capture stop conditions, value-check operators, EIP connection
 * settings, Modbus start modes and word types, and gives many of their members a display name
 * through DataAnnotations Display attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    #region ProtocolType
    public enum StopCondCaptureType
    {
        /// <summary>
        /// Members carry no explicit values, so Time is 0 and Points is 1; inserting or reordering
        /// members shifts the numbers of every member after it.
        /// </summary>
        Time,
        Points
    }

    public enum ValueCheckerOperatorType
    {
        MoreThan,
        LessThan,
        Equal,
        NotEqual,
        /// <summary>
        /// The edge operators follow the four comparisons, so RisingEdge is 4 and FallingEdge is 5.
        /// </summary>
        RisingEdge,
        FallingEdge
    }

    #endregion

    #region EIP enum
    /// <summary>
    /// Each Display Name gives the text tied to a member, while the member name stays its
    /// identifier in code.
    /// </summary>
    public enum TransportType
    {
        [Display(Name = "NWC_DATAEX_EIP_UI_EXCLUSIVE_OWNER")]
        EXCLUSIVE_OWNER,
        [Display(Name = "NWC_DATAEX_EIP_UI_INPUT_ONLY")]
        INPUT_ONLY,
        [Display(Name = "NWC_DATAEX_EIP_UI_LISTEN_ONLY")]
        LISTEN_ONLY
    }
    public enum TransferFormat
    {
        [Display(Name = "NWC_DATAEX_EIP_UI_PURE_DATA")]
        PURE_DATA,
        [Display(Name = "NWC_DATAEX_EIP_UI_ZERO_DATA_LENGTH_IN_IDLE_MODE")]
        ZERO_DATA_LENGTH_IN_IDLE_MODE,
        [Display(Name = "NWC_DATAEX_EIP_UI_HEARTBEAT")]
        HEARTBEAT,
        [Display(Name = "NWC_DATAEX_EIP_UI_BIT_RUN_IDLE_HEADER")]
        BIT_RUN_IDLE_HEADER
    }
    public enum TriggerMode
    {
        [Display(Name = "NWC_DATAEX_EIP_UI_TRIGGER_CYCLIC")]
        TRIGGER_CYCLIC,
        [Display(Name = "NWC_DATAEX_EIP_UI_TRIGGER_CHANGE")]
        TRIGGER_CHANGE,
        [Display(Name = "NWC_DATAEX_EIP_UI_TRIGGER_APPLICATION")]
        TRIGGER_APPLICATION,

    }
    #endregion

    #region Modbus enum
    public enum StartMode
    {
        [Display(Name = "NWC_DATAEX_MODBUS_UI_PROGRAM_CONTROL")]
        PROGRAM_CONTROL,
        [Display(Name = "NWC_DATAEX_MODBUS_UI_PLC_RUN")]
        PLC_RUN,
        [Display(Name = "NWC_DATAEX_MODBUS_UI_ALWAYS_ENABLE")]
        ALWAYS_ENABLE,
    }

    /// <summary>
    /// WORD, DWORD and REAL are 0, 1 and 2, and unlike the enums around it, this one has no Display
    /// attributes.
    /// </summary>
    public enum WordType
    {
        WORD,
        DWORD,
        REAL,
    }
    #endregion
}
