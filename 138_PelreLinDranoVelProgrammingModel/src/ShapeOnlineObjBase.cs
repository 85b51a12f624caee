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
    /// Shape of an online object: its value while monitoring.
    /// </summary>
    public class ShapeOnlineObjBase : ShapeTextBase
    {
        public ShapeOnlineObjBase(IRendering renderingObj)
            : base(renderingObj)
        {
        }
        public event IsMonitorableAddressHandler OnIsMonitorableAddressEvent;
        public event GetMonitorTypeModeHanlder OnGetMonitorTypeModeEvent;
        public event IsDeviceDisplayOctHandler OnIsDeviceDisplayOctEvent;
        public event IsOnlineHandler OnIsOnlineEvent;
        public event IsOnlineHandler OnIsEnabledNetworkEvent;
        public event TryGetDefaultDisplayFormatHandler OnTryGetDefaultDisplayFormatEvent;
        public event TryGetDisplayString OnTryGetDisplayStringEvent;
        public event GetEnumDefinedHandler OnGetEnumDefinedEvent;
        public event GetEnumValueHandler OnGetEnumValueEvent;
        public event IsEnumDefinedHandler OnIsEnumDefinedEvent;
        public event TryGetVarAddressTypeInLocalAndGlobalScopeHandler OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent;
        public int IsMonitorableAddressEventCount => OnIsMonitorableAddressEvent?.GetInvocationList().Length ?? 0;
        public int GetMonitorTypeModeEventCount => OnGetMonitorTypeModeEvent?.GetInvocationList().Length ?? 0;
        public int IsDeviceDisplayOctCount => OnIsDeviceDisplayOctEvent?.GetInvocationList().Length ?? 0;
        public int IsOnlineEventCount => OnIsOnlineEvent?.GetInvocationList().Length ?? 0;
        public int IsEnabledNetworkEventCount => OnIsEnabledNetworkEvent?.GetInvocationList().Length ?? 0;
        public int TryGetDefaultDisplayFormatEventCount => OnTryGetDefaultDisplayFormatEvent?.GetInvocationList().Length ?? 0;
        public int TryGetDisplayStringEventCount => OnTryGetDisplayStringEvent?.GetInvocationList().Length ?? 0;
        public int GetEnumDefinedEventCount => OnGetEnumDefinedEvent?.GetInvocationList().Length ?? 0;
        public int GetEnumValueEventCount => OnGetEnumValueEvent?.GetInvocationList().Length ?? 0;
        public int IsEnumDefinedEventCount => OnIsEnumDefinedEvent?.GetInvocationList().Length ?? 0;
        public int TryGetVarAddressTypeInLocalAndGlobalScopeEventCount => OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent?.GetInvocationList().Length ?? 0;
        /// <summary>
        /// Hands the symbol name to the rendering object, which may rewrite it through the ref.
        /// </summary>
        public void OnSyncSymbolAndAddressHandler(ref string symbolName)
        {
            (RenderingObj as ObjOnlineObjBase).OnSyncSymbolAndAddressHandler(ref symbolName);
        }
    }
}
