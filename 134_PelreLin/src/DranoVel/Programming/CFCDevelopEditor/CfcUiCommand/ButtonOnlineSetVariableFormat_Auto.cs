/*
 * Provides a menu button that sets one display format on every monitoring rectangle in the
 * document whose owner expression matches the selected rectangle's owner expression, ignoring
 * case. Type checks happen only in Visible. The button shows when the device is online, the
 * selection is a monitoring rectangle with an owner, and the normalized expression parses as a
 * valid variable token. After that, the format must suit the value type unless the name is a valid
 * address. The click handler calls Visible first, so a hidden button cannot apply a format.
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
using System.Linq;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    class ButtonOnlineSetVariableFormat_Auto : AppImpBarSubItemButton
    {
        internal ButtonOnlineSetVariableFormat_Auto(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            Image = GetDrawingImageFromURI(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico");

            OnButtonClickEvt += () =>
            {
                if (!Visible)
                {
                    return;
                }

                // The selected element supplies the expression that decides which rectangles are
                // updated.
                var ele = vModel.CfcContainer.GraphicControl.Designer.SelectedElement;
                if (ele == null)
                {
                    return;
                }

                if (!(ele is CAVGraphicBase cav))
                {
                    return;
                }

                if (!(cav.GraphObject is MonitoringRect rect))
                {
                    return;
                }

                if (!(rect.Owner is IGraphObjWithMonitoringRect owner))
                {
                    return;
                }

                // Upper-casing both sides makes the match case-insensitive, so ab and AB select
                // the same rectangles.
                string str = owner.Expression.ToUpper();
                foreach (BaseElement page in vModel.CfcContainer.GraphicControl.Designer.Document.Elements)
                {
                    foreach (BaseElement oo in page.SubElements)
                    {
                        if (!(oo is CAVGraphicBase cav1))
                        {
                            continue;
                        }

                        if (!(cav1.GraphObject is MonitoringRect rect1))
                        {
                            continue;
                        }

                        if (!(rect1.Owner is IGraphObjWithMonitoringRect ele1))
                        {
                            continue;
                        }

                        // Unlike the page-wide button, no read-only or type check is made here;
                        // every matching rectangle gets BaseFormat.
                        if (ele1.Expression.ToUpper().Equals(str))
                        {
                            rect1.Valueformat = BaseFormat;
                        }
                    }
                }
            };
        }

        protected virtual DisplayFormat BaseFormat => DisplayFormat.Auto;

        public override bool Visible
        {
            get
            {
                if(vModel?.DeviceInfoObject== null || !vModel.DeviceInfoObject.IsOnline)
                {
                    return false;
                }

                var ele= vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (ele == null)
                {
                    return false;
                }

                if(!(ele is CAVGraphicBase cav))
                {
                    return false;
                }

                if(!(cav.GraphObject is MonitoringRect rect))
                {
                    return false;
                }

                if(!(rect.Owner is IGraphObjWithMonitoringRect owner))
                {
                    return false;
                }

                if (!VariableNameUtils.AnalysisVariableValidToken(vModel?.GetNormalizeRegisterDeviceName(owner.Expression), out VariableNameUtils s))
                {
                    return false;
                }

                // A valid address accepts any format, including ASCII and the float formats,
                // before the type rules are consulted.
                if (vModel.AddressManager.IsValidAddress(s.VariableName))
                {
                    return true;
                }

                // REAL or LREAL anywhere in TypeList allows every format except ASCII; this branch
                // wins even when the first type is a string.
                if (owner.TypeList.FirstOrDefault(x => x.ToString().Equals("REAL") || x.ToString().Equals("LREAL")) != null)
                {
                    if (BaseFormat.Equals(DisplayFormat.Auto) ||
                    BaseFormat.Equals(DisplayFormat.Decimal) ||
                    BaseFormat.Equals(DisplayFormat.UnsignDecimal) ||
                    BaseFormat.Equals(DisplayFormat.Binary) ||
                    BaseFormat.Equals(DisplayFormat.Hexadecimal) ||
                    BaseFormat.Equals(DisplayFormat.Float) ||
                    BaseFormat.Equals(DisplayFormat.ScientificFloating))
                    {
                        return true;
                    }
                }
                else if(owner.TypeList.FirstOrDefault() is StringType)
                {
                    if (BaseFormat.Equals(DisplayFormat.Auto) || BaseFormat.Equals(DisplayFormat.ASCII))
                    {
                        return true;
                    }
                }
                else
                {
                    // Remaining types allow the integer formats and ASCII but not Float or
                    // ScientificFloating. Example: the Float button on an INT variable whose name
                    // is not a valid address reaches the final return false and stays hidden.
                    if (BaseFormat.Equals(DisplayFormat.Auto) ||
                    BaseFormat.Equals(DisplayFormat.Decimal) ||
                    BaseFormat.Equals(DisplayFormat.UnsignDecimal) ||
                    BaseFormat.Equals(DisplayFormat.Binary) ||
                    BaseFormat.Equals(DisplayFormat.Hexadecimal) ||
                    BaseFormat.Equals(DisplayFormat.ASCII))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatAutomatic");
    }
}
