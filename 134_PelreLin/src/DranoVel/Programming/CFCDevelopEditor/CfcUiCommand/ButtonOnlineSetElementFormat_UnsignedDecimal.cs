/*
 * A button class built on ButtonOnlineSetElementFormat_Auto that differs only in the display
 * format it reports and the caption it displays.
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
    class ButtonOnlineSetElementFormat_UnsignedDecimal : ButtonOnlineSetElementFormat_Auto
    {
        internal ButtonOnlineSetElementFormat_UnsignedDecimal(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }

        /// <summary>
        /// UnsignDecimal is the sole override; the constructor forwards the view model unchanged,
        /// so the rest of the behaviour is inherited from the base.
        /// </summary>
        protected override DisplayFormat BaseFormat => DisplayFormat.UnsignDecimal;

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatUnsignDecimal");  
    }
}
