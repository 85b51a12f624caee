using System.Windows.Controls;
using System;
using System.Windows;
using OscilloscopeBase.General;
using OscilloscopeBase.CustomizedException;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.Communication.ProtocolProcess;

namespace OscilloscopeBase.Model.DataClass
{
    #region
    /// <summary>
    /// Enumeration of all protocol versions
    /// </summary>
    public enum ProtocolVersion
    {
        None,
        /// <summary>
        /// V1 uses AH serial communication protocol
        /// </summary>
        V1,
        /// <summary>
        /// V2 uses Mustang protocol for AS series
        /// </summary>
        V2
    }
    #endregion
}

namespace OscilloscopeBase.Model
{
    #region
    /// <summary>
    /// Types of available horizontal axis.
    /// </summary>
    public enum AvailableHorizAxis
    {
        IntegerAxis,
        DateTimeAxis
    }

    /// <summary>
    /// Data-Types of measure.
    /// </summary>
    public enum GeneralValueTypes
    {
        None,
        ShortInteger,       //2 bytes
        Integer,            //4 bytes
        LongInteger,        //8 bytes
        Real,               //4 bytes
        LongReal,           //8 bytes
        String,
    }

    #endregion
}
