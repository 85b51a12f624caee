/*
 * Provides a menu button that applies one display format to every editable monitoring rectangle on
 * all pages of the open diagram document. The button shows only while the device is online and a
 * monitoring rectangle is selected, and the click handler re-checks that Visible rule first. Each
 * rectangle is filtered by owner and by a valid variable token parsed from its normalized
 * expression, then by type rules that keep float formats on REAL or LREAL values and ASCII on
 * strings, and keep all other formats off strings.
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
    class ButtonOnlineSetPageFormat_Auto : AppImpBarSubItemButton
    {
        internal ButtonOnlineSetPageFormat_Auto(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            Image = GetDrawingImageFromURI(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico");
            
            // BaseFormat is read virtually inside this handler, so a subclass override changes
            // what gets written without any change to the handler.
            OnButtonClickEvt += () =>
            {
                // A click that arrives while the button would be hidden, for example when offline,
                // does nothing.
                if (!Visible)
                {
                    return;
                }

                // Visibility depends on the selection, yet this loop covers every sub-element of
                // every top-level element, not only the selected one.
                foreach (BaseElement page in vModel.CfcContainer.GraphicControl.Designer.Document.Elements)
                {
                    foreach (BaseElement oo in page.SubElements)
                    {
                        if (!(oo is CAVGraphicBase cav))
                        {
                            continue;
                        }

                        if (!(cav.GraphObject is MonitoringRect rect))
                        {
                            continue;
                        }

                        if (rect.EditToolStyle.Equals(EditToolStyle.ReadOnly))
                        {
                            continue;
                        }

                        if (!(rect.Owner is IGraphObjWithMonitoringRect owner))
                        {
                            continue;
                        }

                        // Owners whose normalized expression does not parse are left unchanged;
                        // the parsed name d feeds the address checks below.
                        if (!VariableNameUtils.AnalysisVariableValidToken(vModel?.GetNormalizeRegisterDeviceName(owner.Expression), out VariableNameUtils d))
                        {
                            continue;
                        }

                        // Example with Float: an owner whose TypeList holds REAL gets Float; an
                        // owner with only an integer type gets it only if its name is a valid
                        // address, otherwise it keeps its old format.
                        if (BaseFormat.Equals(DisplayFormat.Float) || BaseFormat.Equals(DisplayFormat.ScientificFloating))
                        {
                            if (owner.TypeList.FirstOrDefault(x => x.ToString().Equals("REAL") || x.ToString().Equals("LREAL")) != null || vModel.AddressManager.IsValidAddress(d.VariableName))
                            {
                                rect.Valueformat = BaseFormat;
                            }
                        }
                        else if (BaseFormat.Equals(DisplayFormat.ASCII))
                        {
                          
                            // ASCII likewise needs a StringType anywhere in TypeList or a valid
                            // address.
                            if (owner.TypeList.FirstOrDefault(x => x is StringType) != null || vModel.AddressManager.IsValidAddress(d.VariableName))
                            {
                                rect.Valueformat = BaseFormat;
                            }
                        }
                        else if (owner.TypeList.FirstOrDefault(x => x is StringType) != null)
                        {
                            continue;
                        }
                        else
                        {
                            rect.Valueformat = BaseFormat;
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

                var ele = vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (ele == null)
                {
                    return false;
                }

                if (!(ele is CAVGraphicBase cav))
                {
                    return false;
                }

                if (cav.GraphObject is MonitoringRect rect)
                {
                    return true;
                }

                return false;
            }
        }

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatAutomatic");
    }
}
