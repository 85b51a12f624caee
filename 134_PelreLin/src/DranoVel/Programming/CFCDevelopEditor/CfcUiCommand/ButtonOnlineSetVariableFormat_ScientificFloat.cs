/*
 * A button that inherits the click and visibility logic of ButtonOnlineSetVariableFormat_Auto,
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
    class ButtonOnlineSetVariableFormat_ScientificFloat : ButtonOnlineSetVariableFormat_Auto
    {
        internal ButtonOnlineSetVariableFormat_ScientificFloat(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }

        /// <summary>
        /// Inherited Visible rules offer ScientificFloating only when TypeList holds REAL or LREAL
        /// or the name is a valid address; integer and string types hide it.
        /// </summary>
        protected override DisplayFormat BaseFormat => DisplayFormat.ScientificFloating;

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatScientificFloatingPoint"); 
    }
}
