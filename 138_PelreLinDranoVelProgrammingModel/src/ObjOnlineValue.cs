using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The value of a pin while monitoring.
    /// </summary>
    public class ObjOnlineValue : ObjOnlineObjBase
    {
        public Guid CompilerRefGuid { get; set; }

        /// <summary>
        /// The pin among the pins of the block's declaration.
        /// </summary>
        public long PinTypeID { get; set; }

        public string ReferencePinName { get; set; }

        public string ReferenceName { get; set; }

        /// <summary>
        /// The value that the user typed last into the value.
        /// </summary>
        public string LastEditValue { get; set; }

        /// <summary>
        /// An enum value is shown by its name, taken from SourceEnumString.
        /// </summary>
        public bool IsShowForceEnumValue { get; set; }

        public string SourceEnumString { get; set; }

        /// <summary>
        /// Hidden whatever the mode: the value of a network inside a function-block definition.
        /// </summary>
        public bool IsForceHidden { get; set; }

        public IProjectEventObject ProjectEventObject { get; set; }

        /// <summary>
        /// The timer that the value shows has reached its preset.
        /// </summary>
        public bool TimeEnd { get; set; }

        /// <summary>
        /// Length of the value's STRING type; 0 when it is not a string.
        /// </summary>
        public int StringTypeLength { get; set; }

        /// <summary>
        /// The text without the radix prefix of its display format (16#, 2#).
        /// </summary>
        public string NonPrefixText
        {
            get
            {
                string value = Text ?? string.Empty;
                int index = value.IndexOf('#');
                return index < 0 ? value : value.Substring(index + 1);
            }
        }

        public event TryGetVarInLocalAndGlobalHandler OnTryGetVarInLocalAndGlobalEvent;
        public event TryGetDisplayString OnTryGetDisplayStringEvent;
        public event TryGetDefaultDisplayFormatHandler OnTryGetDefaultDisplayFormatEvent;
        public event IsOnlineHandler OnIsOnlineEvent;
        public event IsOnlineHandler OnIsEnabledNetworkEvent;
        public event GetNumberOfDecimalPlace OnGetNumberOfDecimalPlaceEvent;
        public event IsEnumDefinedHandler OnIsEnumDefinedEvent;
        public event GetEnumValueHandler OnGetEnumValueEvent;
        public event GetEnumDefinedHandler OnGetEnumDefinedEvent;

        public ObjOnlineValue(long id, Guid compilerRefGuid, long pinTypeID, BlockParameter parameter, HorizontalAlignment alignment)
            : base(id)
        {
            CompilerRefGuid = compilerRefGuid;
            PinTypeID = pinTypeID;
            HorizontalAlignment = alignment;
        }
    }
}
