using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Shape of an address or variable text.
    /// </summary>
    public class ShapeAddressInfo : ShapeTextBase
    {
        public ShapeAddressInfo(IRendering renderingObj)
            : base(renderingObj)
        {
        }
        public event IsFunctionBlockHandler OnIsFunctionBlockEvent;
        public event IsTransitionHandler OnIsTransitionEvent;
        public event GetSymbolModeHandler OnGetSymbolModeEvent;
        public int IsFunctionBlockEventCount => OnIsFunctionBlockEvent?.GetInvocationList().Length ?? 0;
        public int IsTransitionEventCount => OnIsTransitionEvent?.GetInvocationList().Length ?? 0;
        public int GetSymbolModeEventCount => OnGetSymbolModeEvent?.GetInvocationList().Length ?? 0;
        /// <summary>
        /// Hands the symbol name to the rendering object, which may rewrite it through the ref.
        /// </summary>
        public void OnSyncSymbolAndAddressHandler(ref string symbolName)
        {
            (RenderingObj as ObjAddressInfo).OnSyncSymbolAndAddressHandler(ref symbolName);
        }
    }
}
