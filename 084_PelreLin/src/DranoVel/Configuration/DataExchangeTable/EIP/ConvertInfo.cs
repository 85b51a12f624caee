using System;
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// Transport type
    /// </summary>
    public enum TransportType
    {
        /// <summary>
        /// Exclusive Owner
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_EXCLUSIVE_OWNER")]
        EXCLUSIVE_OWNER = 0,

        /// <summary>
        /// Input Only
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_INPUT_ONLY")]
        INPUT_ONLY = 1,

        /// <summary>
        /// Listen Only
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_LISTEN_ONLY")]
        LISTEN_ONLY = 2
    }

    /// <summary>
    /// Transfer format
    /// </summary>
    public enum TransferFormat
    {
        /// <summary>
        /// Use pure data
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_PURE_DATA")]
        PURE_DATA = 0,

        /// <summary>
        /// Data as 0 length in idle mode
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_ZERO_DATA_LENGTH_IN_IDLE_MODE")]
        ZERO_DATA_LENGTH_IN_IDLE_MODE = 1,

        /// <summary>
        /// Heartbeat as last byte of data
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_HEARTBEAT")]
        HEARTBEAT = 2,

        /// <summary>
        /// 32-bit run/idle header
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_BIT_RUN_IDLE_HEADER")]
        BIT_RUN_IDLE_HEADER = 3
    }

    /// <summary>
    /// Trigger Mode
    /// </summary>
    public enum TriggerMode
    {
        /// <summary>
        /// Cyclic
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_TRIGGER_CYCLIC")]
        TRIGGER_CYCLIC = 0,

        /// <summary>
        /// Change of State
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_TRIGGER_CHANGE")]
        TRIGGER_CHANGE = 1,

        /// <summary>
        /// Application Object Triggered
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_TRIGGER_APPLICATION")]
        TRIGGER_APPLICATION = 2
    }

    /// <summary>
    /// multicast
    /// </summary>
    public enum Multicast
    {
        /// <summary>
        /// Multicast
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_MULTICAST")]
        MULTICAST = 0,

        /// <summary>
        /// Point to point
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_POINT_TO_POINT")]
        POINT_TO_POINT = 1
    }

    /// <summary>
    /// Enable/Disable
    /// </summary>
    public enum EnableDisable
    {
        /// <summary>
        /// Enable
        /// </summary>
        [LanguageKey("BOP_ENABLE")]
        ENABLE = 0,

        /// <summary>
        /// Disable
        /// </summary>
        [LanguageKey("BOP_DISABLE")]
        DISABLE = 1
    }

    /// <summary>
    /// Electronic Keying
    /// </summary>
    public enum ElectronicKeying
    {
        /// <summary>
        /// Disable Keying
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_DISABLE_KEYING")]
        DISABLE_KEYING = 0,

        /// <summary>
        /// Compatable Keying
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_COMPATIABLE_KEYING")]
        COMPATIABLE_KEYING = 1,

        /// <summary>
        /// Exact Match
        /// </summary>
        [LanguageKey("NWC_DATAEX_EIP_UI_EXACT_MATCH")]
        EXACT_MATCH = 2
    }

    // NOTE: For the class mapping relation is harder to find, 
    // and code cannot avoid hard coding, 
    // enum is the best implement method than others like `Dictionary`.
    internal enum Pointer 
    {
        /// <summary>
        /// Values start at zero and rise by one in this order, so a member's value doubles as its
        /// position when the four entries are read as a sequence; a new entry belongs after
        /// T2OPoint.
        /// </summary>
        Class = 0,
        /// <summary>
        /// Instance stays directly after Class because the numbering carries the order and no
        /// member is given a name-based lookup.
        /// </summary>
        Instance = 1,
        /// <summary>
        /// O2TPoint precedes T2OPoint so that the origin-to-target entry keeps value 2 and the
        /// target-to-origin entry keeps value 3.
        /// </summary>
        O2TPoint = 2,
        /// <summary>
        /// Reordering or renumbering these members changes the integer any stored or computed index
        /// maps to, since callers see only the number.
        /// </summary>
        T2OPoint = 3
    }
}
