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
    /// The variable or address text of a contact, coil, trigger or pin.
    /// </summary>
    public class ObjAddressInfo : ObjectSymbolBase
    {
        protected string symbolName = string.Empty;
        protected string address = string.Empty;

        public virtual string SymbolName
        {
            get { return symbolName; }
            set { symbolName = value; }
        }

        public virtual string Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// The object type of the instruction that the text belongs to.
        /// </summary>
        public OBJECT_TYPE ParentObjType { get; set; }

        public bool IsTransition { get; set; }

        /// <summary>
        /// The name of the pin that the text stands at.
        /// </summary>
        public string ReferencePinName { get; set; }

        public IProjectEventObject ProjectEventObject { get; set; }

        /// <summary>
        /// The pin among the pins of the block's declaration.
        /// </summary>
        public long PinTypeID { get; set; }

        public event TryGetVarAddressInLocalAndGlobalScopeHandler OnTryGetVarAddressInLocalAndGlobalScopeEvent;
        public event IsFunctionBlockHandler OnIsFunctionBlockEvent;
        public event IsTransitionHandler OnIsTransitionEvent;

        public ObjAddressInfo(long id, string text, bool isTransition)
            : base(id, text, true)
        {
            IsTransition = isTransition;
        }

        public ObjAddressInfo(long id, Guid compilerRefGuid, long pinTypeID, BlockParameter parameter, HorizontalAlignment alignment)
            : base(id, parameter.Value, true)
        {
            CompilerRefGuid = compilerRefGuid;
            PinTypeID = pinTypeID;
            HorizontalAlignment = alignment;
            AcceptVarTypeList = parameter.AcceptVarTypeList;
        }

        /// <summary>
        /// The text as typed, without the decimal places of the display.
        /// </summary>
        public string GetText()
        {
            return FullText;
        }

        /// <summary>
        /// Takes the typed text as the symbol and finds the address of the variable it names;
        /// text that names no variable is taken as an address.
        /// </summary>
        public void OnSyncSymbolAndAddressHandler(ref string text)
        {
            SymbolName = text;
            string varAddress = string.Empty;
            if (OnTryGetVarAddressInLocalAndGlobalScopeEvent != null && OnTryGetVarAddressInLocalAndGlobalScopeEvent(text, ref varAddress))
                Address = varAddress;
            else
                Address = text;
            InvalidateVisual();
        }

        public bool OnIsFunctionBlockHandler()
        {
            return OnIsFunctionBlockEvent?.Invoke() ?? false;
        }

        public bool OnIsTransitionHandler()
        {
            return OnIsTransitionEvent?.Invoke() ?? IsTransition;
        }
    }
}
