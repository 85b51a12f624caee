using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Localization;
using System.Windows;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using System.ComponentModel.Design;
using DevExpress.Mvvm.Native;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// The struct containning assembly and parameters mapping
    /// </summary>
    public struct ParamSet
    {
        /// <summary>
        /// The name of the assembly
        /// </summary>
        public string AssembName;

        /// <summary>
        /// The parameters list
        /// </summary>
        public List<ParamInfo> Params;
    }
}

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// Run /Idle mode
    /// </summary>
    public enum StartModeEnum
    {
        /// <summary>
        /// Program control
        /// </summary>
        [LanguageKey("NWC_DATAEX_MODBUS_UI_PROGRAM_CONTROL")]
        PROGRAM_CONTROL = 0,

        /// <summary>
        /// PLC RUN
        /// </summary>
        [LanguageKey("NWC_DATAEX_MODBUS_UI_PLC_RUN")]
        PLC_RUN = 1,

        /// <summary>
        /// Always Enable
        /// </summary>
        [LanguageKey("NWC_DATAEX_MODBUS_UI_ALWAYS_ENABLE")]
        ALWAYS_ENABLE = 2
    }
}
