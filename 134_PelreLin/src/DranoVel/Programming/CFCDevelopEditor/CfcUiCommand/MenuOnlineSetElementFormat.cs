/*
 * Defines the online display-format menus of the CFC editor. A top-level display-format menu holds
 * element, variable and page format submenus, and the element submenu holds eight format buttons.
 * Page-format button variants are defined here as well. Both menus shown here require an online
 * device and a selected CAVGraphicBase whose GraphObject is a MonitoringRect. The top-level menu
 * also requires that the rectangle is not in VariableMonitoring edit style, the opposite of the
 * force-lock menu's rule. Each button subclass here overrides only BaseFormat, with one
 * DisplayFormat value, and Caption, with a matching resource key; everything else comes from its
 * _Auto base class.
 */
using Caliburn.Micro;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    /// <summary>
    /// Element 的選單
    /// </summary>
    internal class MenuOnlineSetElementFormat : AppImpBarSubItemMenu
    {
        /// <summary>
        /// All eight buttons are built from the same view model. Unlike the force-lock buttons,
        /// they receive no visibility delegate from this menu.
        /// </summary>
        internal MenuOnlineSetElementFormat(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // Same icon resource as MenuOnlineDisplayFormat uses.
            base.Image = base.GetDrawingImageFromURI("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico");
            this.BtnOnlineSetElementFormat_Auto = new ButtonOnlineSetElementFormat_Auto(cfcViewModel);
            this.BtnOnlineSetElementFormat_Decimal = new ButtonOnlineSetElementFormat_Decimal(cfcViewModel);
            this.BtnOnlineSetElementFormat_UnsignedDecimal = new ButtonOnlineSetElementFormat_UnsignedDecimal(cfcViewModel);
            this.BtnOnlineSetElementFormat_Binary = new ButtonOnlineSetElementFormat_Binary(cfcViewModel);
            this.BtnOnlineSetElementFormat_Hexadecimal = new ButtonOnlineSetElementFormat_Hexadecimal(cfcViewModel);
            this.BtnOnlineSetElementFormat_Float = new ButtonOnlineSetElementFormat_Float(cfcViewModel);
            this.BtnOnlineSetElementFormat_ScientificFloat = new ButtonOnlineSetElementFormat_ScientificFloat(cfcViewModel);
            this.BtnOnlineSetElementFormat_Ascii = new ButtonOnlineSetElementFormat_Ascii(cfcViewModel);
            // Added in Auto, Decimal, UnsignedDecimal, Binary, Hexadecimal, Float,
            // ScientificFloat, Ascii order.
            base.AddMenuItemRange(new List<IMenuItem>
            {
                this.BtnOnlineSetElementFormat_Auto,
                this.BtnOnlineSetElementFormat_Decimal,
                this.BtnOnlineSetElementFormat_UnsignedDecimal,
                this.BtnOnlineSetElementFormat_Binary,
                this.BtnOnlineSetElementFormat_Hexadecimal,
                this.BtnOnlineSetElementFormat_Float,
                this.BtnOnlineSetElementFormat_ScientificFloat,
                this.BtnOnlineSetElementFormat_Ascii
            });
        }

        public override string Caption
        {
            get
            {
                // Resource key lookup on every read; nothing is cached.
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement");
            }
        }
        /// <summary>
        /// 是否可視
        /// </summary>
        public override bool Visible
        {
            get
            {
                // An offline device, missing device info or a null view model hides this submenu.
                if (this.vModel?.DeviceInfoObject == null || !this.vModel.DeviceInfoObject.IsOnline) return false;
                // Any null link from container to designer gives a null selection, which hides the
                // submenu.
                var selectElement = this.vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (selectElement == null) return false;

                CAVGraphicBase pageGraphicBase = selectElement as CAVGraphicBase;
                // Any MonitoringRect qualifies whatever its EditToolStyle. This makes the test
                // looser than the one in MenuOnlineDisplayFormat, which also rejects the
                // VariableMonitoring style.
                if (pageGraphicBase != null && pageGraphicBase.GraphObject is MonitoringRect)
                {
                    return true;
                }
                return false;
            }
        }

        internal IMenuItem BtnOnlineSetElementFormat_Auto { get; }
        internal IMenuItem BtnOnlineSetElementFormat_Decimal { get; }
        internal IMenuItem BtnOnlineSetElementFormat_UnsignedDecimal { get; }
        internal IMenuItem BtnOnlineSetElementFormat_Binary { get; }
        internal IMenuItem BtnOnlineSetElementFormat_Hexadecimal { get; }
        internal IMenuItem BtnOnlineSetElementFormat_Float { get; }
        internal IMenuItem BtnOnlineSetElementFormat_ScientificFloat { get; }
        internal IMenuItem BtnOnlineSetElementFormat_Ascii { get; }
    }
    /// <summary>
    /// 顯示格式的選單
    /// </summary>
    internal class MenuOnlineDisplayFormat : AppImpBarSubItemMenu
    {
        internal MenuOnlineDisplayFormat(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            base.Image = base.GetDrawingImageFromURI("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico");
            // The property named MenuOnlineSetComponentFormat holds the element-format submenu;
            // the other two properties hold the variable and page submenus.
            this.MenuOnlineSetComponentFormat = new MenuOnlineSetElementFormat(cfcViewModel);
            this.MenuOnlineSetVariableFormat = new MenuOnlineSetVariableFormat(cfcViewModel);
            this.MenuOnlineSetPageFormat = new MenuOnlineSetPageFormat(cfcViewModel);

            // Added in element, variable, page order.
            base.AddMenuItemRange(new List<IMenuItem>
            {
                this.MenuOnlineSetComponentFormat,
                this.MenuOnlineSetVariableFormat,
                this.MenuOnlineSetPageFormat
            });
        }

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormat");
            }
        }
        /// <summary>
        /// 是否可視
        /// </summary>
        public override bool Visible
        {
            get
            {
                // Same online and view-model guard as the element submenu.
                if (this.vModel?.DeviceInfoObject == null || !this.vModel.DeviceInfoObject.IsOnline) return false;
                var selectElement = this.vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (selectElement == null) return false;

                CAVGraphicBase pageGraphicBase = selectElement as CAVGraphicBase;
                if (pageGraphicBase != null)
                {
                    MonitoringRect monitoringRect = pageGraphicBase.GraphObject as MonitoringRect;
                    if (monitoringRect != null)
                    {
                        // Shows only for monitoring rectangles that are not in VariableMonitoring
                        // style. For a VariableMonitoring rectangle this returns false, and the
                        // force-lock menu shows instead if its address check passes.
                        if (!monitoringRect.EditToolStyle.Equals(Dalssoft.DiagramNet.EditToolStyle.VariableMonitoring))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        internal IMenuItem MenuOnlineSetComponentFormat { get; }
        internal IMenuItem MenuOnlineSetVariableFormat { get; }
        internal IMenuItem MenuOnlineSetPageFormat { get; }
    }

    /// <summary>
    /// The constructor only forwards the view model, so BaseFormat and Caption are the sole
    /// differences from ButtonOnlineSetElementFormat_Auto.
    /// </summary>
    internal class ButtonOnlineSetElementFormat_Ascii : ButtonOnlineSetElementFormat_Auto
    {
        internal ButtonOnlineSetElementFormat_Ascii(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }
        /// <summary>
        /// baseFormat認定為Ascii
        /// </summary>
        protected override DisplayFormat BaseFormat
        {
            get
            {
                // ASCII is the value this subclass supplies to its base through the override.
                return DisplayFormat.ASCII;
            }
        }
        public override string Caption
        {
            get
            {
                // Shares its caption key with ButtonOnlineSetPageFormat_Ascii.
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatASCII");
            }
        }
    }

    /// <summary>
    /// This and each following ButtonOnlineSetPageFormat_ class follow one pattern over
    /// ButtonOnlineSetPageFormat_Auto: BaseFormat returns one DisplayFormat, and Caption looks up
    /// the matching resource key.
    /// </summary>
    internal class ButtonOnlineSetPageFormat_Ascii : ButtonOnlineSetPageFormat_Auto
    {
        internal ButtonOnlineSetPageFormat_Ascii(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }
        /// <summary>
        /// baseFormat認定為Ascii
        /// </summary>
        protected override DisplayFormat BaseFormat
        {
            get
            {
                // Same ASCII value as the element-level Ascii button, applied through the
                // page-level base instead.
                return DisplayFormat.ASCII;
            }
        }
        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatASCII");
            }
        }
    }
    internal class ButtonOnlineSetPageFormat_UnsignedDecimal : ButtonOnlineSetPageFormat_Auto
    {
        internal ButtonOnlineSetPageFormat_UnsignedDecimal(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }
        /// <summary>
        /// baseFormat認定為UnsignedDecimal
        /// </summary>
        protected override DisplayFormat BaseFormat
        {
            get
            {
                // The enum member is spelled UnsignDecimal, and the caption key uses the same
                // spelling.
                return DisplayFormat.UnsignDecimal;
            }
        }
        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatUnsignDecimal");
            }
        }
    }

    internal class ButtonOnlineSetPageFormat_ScientificFloat : ButtonOnlineSetPageFormat_Auto
    {
        internal ButtonOnlineSetPageFormat_ScientificFloat(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }
        /// <summary>
        /// baseFormat認定為ScientificFloat
        /// </summary>
        protected override DisplayFormat BaseFormat
        {
            get
            {
                // ScientificFloating is distinct from the Float value used by
                // ButtonOnlineSetPageFormat_Float, and each has its own caption key.
                return DisplayFormat.ScientificFloating;
            }
        }
        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatScientificFloatingPoint");
            }
        }
    }

    internal class ButtonOnlineSetPageFormat_Hexadecimal : ButtonOnlineSetPageFormat_Auto
    {
        internal ButtonOnlineSetPageFormat_Hexadecimal(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }
        /// <summary>
        /// baseFormat認定為Hexadecimal
        /// </summary>
        protected override DisplayFormat BaseFormat
        {
            get
            {
                // Hexadecimal value paired with the PRG_DisplayFormatHexadecimal caption key
                // below.
                return DisplayFormat.Hexadecimal;
            }
        }
        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatHexadecimal");
            }
        }
    }
    internal class ButtonOnlineSetPageFormat_Float : ButtonOnlineSetPageFormat_Auto
    {
        internal ButtonOnlineSetPageFormat_Float(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }
        /// <summary>
        /// baseFormat認定為Float
        /// </summary>
        protected override DisplayFormat BaseFormat
        {
            get
            {
                // Plain Float value; its caption key ends in FloatingPoint, while the scientific
                // variant's ends in ScientificFloatingPoint.
                return DisplayFormat.Float;
            }
        }
        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatFloatingPoint");
            }
        }
    }
    internal class ButtonOnlineSetPageFormat_Decimal : ButtonOnlineSetPageFormat_Auto
    {
        internal ButtonOnlineSetPageFormat_Decimal(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }
        /// <summary>
        /// baseFormat認定為Decimal
        /// </summary>
        protected override DisplayFormat BaseFormat
        {
            get
            {
                // Signed Decimal value, as opposed to UnsignDecimal in
                // ButtonOnlineSetPageFormat_UnsignedDecimal.
                return DisplayFormat.Decimal;
            }
        }
        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatDecimal");
            }
        }
    }
    internal class ButtonOnlineSetPageFormat_Binary : ButtonOnlineSetPageFormat_Auto
    {
        internal ButtonOnlineSetPageFormat_Binary(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
        }
        /// <summary>
        /// baseFormat認定為Binary
        /// </summary>
        protected override DisplayFormat BaseFormat
        {
            get
            {
                // Binary value paired with the PRG_DisplayFormatBinary caption key below.
                return DisplayFormat.Binary;
            }
        }
        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatBinary");
            }
        }
    }
}
