/*
 * Groups eight display-format buttons for the tag display setting under one submenu, each built
 * with the view model this submenu keeps. AddMenuItemRange lists them in a fixed order. The
 * Visible getter is read on demand and checks the device's online flag and the current designer
 * selection each time, so the menu tracks state without caching.
 */
using Obledex.GraphicEngine.CFC.UIMenuItem;
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DranoVel.UIFramework;
using SolsaVel.Programming.CFC.GraphicObject;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    /// <summary>
    /// Submenu holding one format button per display format for the tag display setting.
    /// </summary>
    internal class MenuOnlineSetVariableFormat : AppImpBarSubItemMenu
    {
        internal MenuOnlineSetVariableFormat(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // This uses the same icon path as the block-format submenu and the element format
            // button. The shared base helper turns the pack URI into a drawing image.
            Image = GetDrawingImageFromURI("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_NewDevice.ico");
            // The buttons share one view model, so a selection change is seen by the submenu and
            // all of its children alike.
            BtnOnlineSetVariableFormat_Auto = new ButtonOnlineSetVariableFormat_Auto(cfcViewModel);
            BtnOnlineSetVariableFormat_Binary = new ButtonOnlineSetVariableFormat_Binary(cfcViewModel);
            BtnOnlineSetVariableFormat_Decimal = new ButtonOnlineSetVariableFormat_Decimal(cfcViewModel);
            BtnOnlineSetVariableFormat_Float = new ButtonOnlineSetVariableFormat_Float(cfcViewModel);
            BtnOnlineSetVariableFormat_Hexadecimal = new ButtonOnlineSetVariableFormat_Hexadecimal(cfcViewModel);
            BtnOnlineSetVariableFormat_UnsignedDecimal = new ButtonOnlineSetVariableFormat_UnsignedDecimal(cfcViewModel);
            BtnOnlineSetVariableFormat_ScientificFloat = new ButtonOnlineSetVariableFormat_ScientificFloat(cfcViewModel);
            BtnOnlineSetVariableFormat_Ascii = new ButtonOnlineSetVariableFormat_Ascii(cfcViewModel);
            // Menu order differs from the construction order above; this list alone decides what
            // the user sees.
            AddMenuItemRange(new List<IMenuItem> {
                BtnOnlineSetVariableFormat_Auto,
                BtnOnlineSetVariableFormat_Decimal,
                BtnOnlineSetVariableFormat_UnsignedDecimal,
                BtnOnlineSetVariableFormat_Binary,
                BtnOnlineSetVariableFormat_Hexadecimal,
                BtnOnlineSetVariableFormat_Float,
                BtnOnlineSetVariableFormat_ScientificFloat,
                BtnOnlineSetVariableFormat_Ascii,
            });
        }

        public override string Caption
        {
            // This is read through the language manager on each access, so switching the language
            // changes the shown text.
            get { return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForTag"); }
        }

        /// <summary>
        /// Same rule as the block format submenu: online device plus a selected monitoring box.
        /// </summary>
        public override bool Visible
        {
            get
            {
                // A null view model or a missing device info object stops here, and IsOnline is
                // read only when both exist.
                if (vModel?.DeviceInfoObject == null || !vModel.DeviceInfoObject.IsOnline)
                {
                    return false;
                }
                // The null-conditional chain turns any absent container, control or designer into
                // a hidden submenu.
                var selectedElement = vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (selectedElement == null)
                {
                    return false;
                }
                // Any other element type, or a graphic whose object is not a monitoring box,
                // returns false below.
                if (selectedElement is CAVGraphicBase selectedCavElement)
                {
                    if (selectedCavElement.GraphObject is MonitoringRect useRect)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// These get-only values are assigned once in the constructor. They hold the same instances
        /// that were passed to AddMenuItemRange.
        /// </summary>
        internal IMenuItem BtnOnlineSetVariableFormat_Auto { get; }
        internal IMenuItem BtnOnlineSetVariableFormat_Binary { get;  }
        internal IMenuItem BtnOnlineSetVariableFormat_Decimal { get; }
        internal IMenuItem BtnOnlineSetVariableFormat_Float { get; }
        internal IMenuItem BtnOnlineSetVariableFormat_Hexadecimal { get; }
        internal IMenuItem BtnOnlineSetVariableFormat_UnsignedDecimal { get; }
        internal IMenuItem BtnOnlineSetVariableFormat_ScientificFloat { get; }
        internal IMenuItem BtnOnlineSetVariableFormat_Ascii { get; }
    }
}
