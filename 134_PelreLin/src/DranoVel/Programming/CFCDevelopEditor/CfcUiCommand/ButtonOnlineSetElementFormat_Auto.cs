/*
 * A display-format menu button that, when clicked, writes BaseFormat (Auto here) into the value
 * format of the selected monitoring rectangle. Visible decides whether the button applies at all.
 * The device must be online, an address manager must exist, and the selection must be a monitoring
 * rectangle whose owner's expression parses. After that, either a register address or the owner's
 * data types decide which formats are allowed. Enabled builds on Visible and also turns the button
 * off when the rectangle already uses BaseFormat, and the click handler checks Visible again
 * before writing.
 */
using System;
using System.Linq;
using PelreLin.DranoVel.UIFramework;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC.GraphicObject;

using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonOnlineSetElementFormat_Auto : AppImpBarSubItemButton
    {
        internal ButtonOnlineSetElementFormat_Auto(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            Image = GetDrawingImageFromURI("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_NewDevice.ico");
            // Visible is evaluated again at click time. Once it is true, the selection chain below
            // is known to be non-null, which is why plain member access is used there.
            OnButtonClickEvt += (() =>
            {
                if (!Visible)
                {
                    return;
                }
                var selectedCavElement = vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
                if (selectedCavElement != null)
                {
                    var monitoringRect = selectedCavElement.GraphObject as MonitoringRect;
                    if (monitoringRect != null)
                    {
                        monitoringRect.Valueformat = BaseFormat;
                    }
                }
            });
        }

        /// <summary>
        /// The format this button applies and compares against. A derived class can override it,
        /// which also changes which type branches in Visible accept the button.
        /// </summary>
        protected virtual DisplayFormat BaseFormat
        {
            get { return DisplayFormat.Auto; }
        }

        public override bool Enabled
        {
            get
            {
                if (!Visible)
                {
                    return false;
                }

                var selectedCavElement = vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement as CAVGraphicBase;
                if (selectedCavElement != null)
                {
                    var monitoringRect = selectedCavElement.GraphObject as MonitoringRect;
                    if (monitoringRect != null)
                    {
                        // A rectangle already showing BaseFormat disables the button. Visible has
                        // already required a selected MonitoringRect, so the final true means the
                        // rectangle's format differs from BaseFormat.
                        if (monitoringRect.Valueformat.Equals(BaseFormat))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        public override bool Visible
        {
            get
            {
                // A missing view model or device info, or a device that is not online, hides the
                // item, and a hidden item is also disabled.
                if ((vModel?.DeviceInfoObject==null) || !vModel.DeviceInfoObject.IsOnline)
                    return false;

                if (vModel.AddressManager == null)
                    return false;

                var selectedElement = vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (selectedElement == null)
                    return false;

                if (selectedElement is CAVGraphicBase selectedCavElement)
                {
                    if (selectedCavElement.GraphObject is MonitoringRect useRect)
                    {
                        if (useRect.Owner is IGraphObjWithMonitoringRect ownerObj)
                        {
                            // The owner's expression is normalized as a register device name and
                            // then parsed. If parsing fails the item is hidden, and variableStruct
                            // is only read after a successful parse.
                            var analysisResult = VariableNameUtils.AnalysisVariableValidToken(vModel?.GetNormalizeRegisterDeviceName(ownerObj.Expression), out VariableNameUtils variableStruct);
                            if (!analysisResult)
                                return false;

                            //確認為暫存器起始位置
                            var isRegisterVariable = vModel.AddressManager.IsValidAddress(variableStruct.VariableName);
                            // For a valid register address every format is allowed, so the type
                            // checks below are skipped.
                            if (isRegisterVariable)
                                return true;

                            //根據類型判斷是否有效
                            var realType = ownerObj.TypeList.FirstOrDefault(x => x.ToString().Equals("REAL") || x.ToString().Equals("LREAL"));
                            // Any REAL or LREAL anywhere in TypeList selects this branch, even
                            // when the first type is a string. For example, with [STRING, REAL]
                            // the float formats apply and ASCII does not.
                            if (realType != null)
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
                            else if (ownerObj.TypeList.FirstOrDefault() is StringType)
                            {
                                // Reached only when no REAL/LREAL is present and the first type is
                                // StringType. Only Auto and ASCII are accepted.
                                if (BaseFormat.Equals(DisplayFormat.Auto) ||
                                    BaseFormat.Equals(DisplayFormat.ASCII))
                                {
                                    return true;
                                }
                            }
                            else if (BaseFormat.Equals(DisplayFormat.Auto) ||
                                    BaseFormat.Equals(DisplayFormat.Decimal) ||
                                    BaseFormat.Equals(DisplayFormat.UnsignDecimal) ||
                                    BaseFormat.Equals(DisplayFormat.Binary) ||
                                    BaseFormat.Equals(DisplayFormat.Hexadecimal) ||
                                    BaseFormat.Equals(DisplayFormat.ASCII))
                            {
                                // All other types accept the integer formats and ASCII but not
                                // Float or ScientificFloating. This includes an empty TypeList,
                                // where FirstOrDefault gives null.
                                return true;
                            }
                        }
                    }
                }

                // Also reached when a type branch above rejects BaseFormat.
                return false;
            }
        }

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatAutomatic");
            }

        }

        /// <summary>
        /// Performs the same guarded write as the click handler, setting the selected rectangle's
        /// format to BaseFormat only while Visible is true.
        /// </summary>
        private void SetDisplayFormatAutomatic()
        {
            if (!Visible)
            {
                return;
            }
            CAVGraphicBase selectedCavElement = vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
            if (selectedCavElement != null)
            {
                MonitoringRect monitoringRect = selectedCavElement.GraphObject as MonitoringRect;
                if (monitoringRect != null)
                {
                    monitoringRect.Valueformat = BaseFormat;
                }
            }
        }
    }
}
