/*
 * Adds an online-monitoring button that registers a falling trigger on the device behind the
 * selected bit-style monitoring box in the CFC designer. Visible walks the designer selection down
 * to a MonitoringRect with BitStyle edit style, and the click handler repeats that walk and passes
 * its RealDevice to FallingTriggerExecute. The icon is the command's Glyph, and the caption is
 * localized from the command's Key, so both follow FallingTriggerRegisterCommand.
 */
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonOnlineBitDeviceFallingTrigger : AppImpBarSubItemButton
    {
        /// <summary>
        /// Looked up from the IoC command manager and used for both the icon Glyph and the
        /// caption's language key.
        /// </summary>
        private CommandViewModel _fallingTrigger;

        internal ButtonOnlineBitDeviceFallingTrigger(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _fallingTrigger = cmdManager.GetCommand(typeof(FallingTriggerRegisterCommand));
            Image = BitmapImageToBitmap(_fallingTrigger.Glyph);
            OnButtonClickEvt += () =>
            {
                // Visible returns false whenever any link of the CfcContainer, GraphicControl,
                // Designer and SelectedElement chain is null. Once it passes, the unguarded chain
                // below finds a selection.
                if (Visible)
                {
                    // Any selection that is not a CAVGraphicBase over a MonitoringRect is ignored
                    // without an error.
                    CAVGraphicBase cavGraph = vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
                    if (cavGraph != null)
                    {
                        MonitoringRect cavGraphic = cavGraph.GraphObject as MonitoringRect;
                        if (cavGraphic != null)
                        {
                            vModel.FallingTriggerExecute(cavGraphic.RealDevice);
                        }
                    }
                }
            };
        }

        public override string Caption
        {
            get
            {
                // The language key is the command's Key, so renaming that key changes this caption
                // as well.
                return UIFramework.UIFrameworkManager.LanguageManager.GetString(_fallingTrigger.Key);
            }
        }

        public override bool Visible
        {
            get
            {
                // Offline or without device info the button hides, even with a valid selection.
                if (vModel?.DeviceInfoObject == null || !vModel.DeviceInfoObject.IsOnline)
                {
                    return false;
                }
                var selectElement = vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (selectElement == null)
                {
                    return false;
                }

                CAVGraphicBase cavGr = selectElement as CAVGraphicBase;
                if (cavGr != null)
                {
                    MonitoringRect mr = cavGr.GraphObject as MonitoringRect;
                    if (mr != null)
                    {
                        // A monitoring box in any other edit style gets false here, so falling
                        // triggers are offered only for bit-style boxes.
                        if (mr.EditToolStyle.Equals(Dalssoft.DiagramNet.EditToolStyle.BitStyle))
                            return true;
                    }
                }
                return false;
            }
        }
    }
}
