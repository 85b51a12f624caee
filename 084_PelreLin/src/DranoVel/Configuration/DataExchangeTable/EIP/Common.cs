using System.Collections.Generic;
using DDFLibrary;
using DDF.Parameter;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.CommProcessMgrInterface;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Localization;
using System.Windows;
using PelreLin.DranoVel.Configuration.Utility;
using PelreLin.DranoVel.Configuration.NetworkTopology.UIModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.Parser.MacFileParser;
using PelreLin.DranoVel.CommProcessMgrInterface.Parser;
using PelreLin.DranoVel.Configuration.NetworkTopology.Parser.MacFileCreate;
using PelreLin.DranoVel.Common.Refresh.Definition;
using Delta.DranoVel.Product.MacFile;
using System.ComponentModel.Design;
using DevExpress.Mvvm.Native;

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
