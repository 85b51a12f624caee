/*
 * A button that keeps the click and visibility logic of ButtonOnlineSetVariableFormat_Auto,
 * changing only the format it applies and its caption.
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
    class ButtonOnlineSetVariableFormat_Ascii:ButtonOnlineSetVariableFormat_Auto
    {
        internal ButtonOnlineSetVariableFormat_Ascii(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }

        /// <summary>
        /// Inherited Visible rules offer ASCII for string and other non-float types, but hide it
        /// when TypeList holds REAL or LREAL, unless the name is a valid address.
        /// </summary>
        protected override DisplayFormat BaseFormat => DisplayFormat.ASCII;

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatASCII"); 
    }
}
