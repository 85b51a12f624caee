/*
 * A button that inherits all click and visibility logic from ButtonOnlineSetVariableFormat_Auto,
 * overriding only the applied format and its caption.
 */
using PelreLin.DranoVel.Programming.CFCDevelopEditor;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using Obledex.GraphicEngine.CFC.UiComponent;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using Dalssoft.DiagramNet;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    class ButtonOnlineSetVariableFormat_Decimal : ButtonOnlineSetVariableFormat_Auto
    {
        internal ButtonOnlineSetVariableFormat_Decimal(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }

        /// <summary>
        /// Inherited Visible rules offer Decimal for REAL, LREAL and non-string types, and hide it
        /// when the first type is a string, unless the name is a valid address.
        /// </summary>
        protected override DisplayFormat BaseFormat => DisplayFormat.Decimal;

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatDecimal");  
    }
}
