/*
 * Groups eight display-format buttons for the block display setting under one submenu. Each button
 * is built with the same view model the submenu holds and is listed through AddMenuItemRange. The
 * submenu's Visible getter gates the whole group on an online device and a selected monitoring
 * box, re-reading the view model on every access.
 */
using Obledex.GraphicEngine.CFC.UIMenuItem;
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DranoVel.UIFramework;
using SolsaVel.Programming.CFC.GraphicObject;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    /// <summary>
    /// Submenu holding one format button per display format for the block display setting.
    /// </summary>
    internal class MenuOnlineSetPageFormat : AppImpBarSubItemMenu
    {
        internal MenuOnlineSetPageFormat(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            Image = GetDrawingImageFromURI("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_NewDevice.ico");
            // Every child gets the same view model, so all of them read the selection and online
            // state from one place.
            BtnOnlineSetPageFormat_Auto = new ButtonOnlineSetPageFormat_Auto(cfcViewModel);
            BtnOnlineSetPageFormat_Decimal = new ButtonOnlineSetPageFormat_Decimal(cfcViewModel);
            BtnOnlineSetPageFormat_UnsignedDecimal = new ButtonOnlineSetPageFormat_UnsignedDecimal(cfcViewModel);
            BtnOnlineSetPageFormat_Binary = new ButtonOnlineSetPageFormat_Binary(cfcViewModel);
            BtnOnlineSetPageFormat_Hexadecimal = new ButtonOnlineSetPageFormat_Hexadecimal(cfcViewModel);
            BtnOnlineSetPageFormat_Float = new ButtonOnlineSetPageFormat_Float(cfcViewModel);
            BtnOnlineSetPageFormat_ScientificFloat = new ButtonOnlineSetPageFormat_ScientificFloat(cfcViewModel);
            BtnOnlineSetPageFormat_Ascii = new ButtonOnlineSetPageFormat_Ascii(cfcViewModel);
            // Items appear in this order, which is independent of the order they are constructed
            // above.
            AddMenuItemRange(new List<IMenuItem> {
                BtnOnlineSetPageFormat_Auto,
                BtnOnlineSetPageFormat_Decimal,
                BtnOnlineSetPageFormat_UnsignedDecimal,
                BtnOnlineSetPageFormat_Binary,
                BtnOnlineSetPageFormat_Hexadecimal,
                BtnOnlineSetPageFormat_Float,
                BtnOnlineSetPageFormat_ScientificFloat,
                BtnOnlineSetPageFormat_Ascii,
            });
        }

        /// <summary>
        /// The caption is looked up in the language manager on every read, so it follows the
        /// current language rather than a value fixed at construction.
        /// </summary>
        public override string Caption
        {
            get { return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForBlock"); }
        }

        /// <summary>
        /// Shown only while online and when the selection is a monitoring box; unlike the element
        /// button it does not check the address manager or the variable type, so the child buttons
        /// decide that themselves.
        /// </summary>
        public override bool Visible
        {
            get
            {
                // This also covers a null view model: vModel?.DeviceInfoObject is then null, and
                // the short-circuit skips the IsOnline read.
                if (vModel?.DeviceInfoObject == null || !vModel.DeviceInfoObject.IsOnline)
                {
                    return false;
                }
                // A null anywhere in the container, control or designer chain gives null here, so
                // the submenu hides instead of throwing.
                var selectedElement = vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (selectedElement == null)
                {
                    return false;
                }
                if (selectedElement is CAVGraphicBase selectedCavElement)
                {
                    // Only the type test decides the result; the matched box is not inspected
                    // further.
                    if (selectedCavElement.GraphObject is MonitoringRect useRect)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// These are set once in the constructor and exposed as IMenuItem, so callers can reach
        /// each child without knowing its concrete button type.
        /// </summary>
        internal IMenuItem BtnOnlineSetPageFormat_Auto { get; }
        internal IMenuItem BtnOnlineSetPageFormat_Decimal { get; }
        internal IMenuItem BtnOnlineSetPageFormat_UnsignedDecimal { get; }
        internal IMenuItem BtnOnlineSetPageFormat_Binary { get; }
        internal IMenuItem BtnOnlineSetPageFormat_Hexadecimal { get; }
        internal IMenuItem BtnOnlineSetPageFormat_Float { get; }
        internal IMenuItem BtnOnlineSetPageFormat_ScientificFloat { get; }
        internal IMenuItem BtnOnlineSetPageFormat_Ascii { get; }
    }
}
