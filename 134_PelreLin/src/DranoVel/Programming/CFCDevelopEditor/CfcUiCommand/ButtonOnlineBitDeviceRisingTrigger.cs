/*
 * Adds an online-monitoring button that registers a rising trigger on the device shown by the
 * selected bit-style monitoring box in the CFC designer. The click handler first re-reads Visible,
 * then walks the designer selection to a MonitoringRect and hands its RealDevice to
 * RisingTriggerExecute. The icon and caption both come from RisingTriggerRegisterCommand, through
 * its Glyph and its Key used as a language key.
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
    internal class ButtonOnlineBitDeviceRisingTrigger : AppImpBarSubItemButton
    {
        /// <summary>
        /// Taken from the IoC command manager; supplies the icon and the caption key, but the click
        /// does not run it.
        /// </summary>
        private CommandViewModel _risingTrigger;

        internal ButtonOnlineBitDeviceRisingTrigger(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _risingTrigger = cmdManager.GetCommand(typeof(RisingTriggerRegisterCommand));
            Image = BitmapImageToBitmap(_risingTrigger.Glyph);
            OnButtonClickEvt += () =>
            {
                // Re-checking Visible here means a click arriving after the selection or
                // connection changed does nothing. Visible also proves that the unguarded designer
                // chain below is not null.
                if (Visible)
                {
                    CAVGraphicBase cavGraph = vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
                    if (cavGraph != null)
                    {
                        MonitoringRect cavGraphic = cavGraph.GraphObject as MonitoringRect;
                        if (cavGraphic != null)
                        {
                            // RealDevice of the selected box is what gets the trigger, not the
                            // graphic itself.
                            vModel.RisingTriggerExecute(cavGraphic.RealDevice);
                        }
                    }
                }
            };
        }

        public override string Caption
        {
            get
            {
                return UIFramework.UIFrameworkManager.LanguageManager.GetString(_risingTrigger.Key);
            }
        }

        public override bool Visible
        {
            get
            {
                // The null-conditional on vModel makes a missing view model yield false instead of
                // throwing.
                if (vModel?.DeviceInfoObject == null || !vModel.DeviceInfoObject.IsOnline)
                {
                    return false;
                }
                // Each ?. step turns a missing container, control or designer into null, which the
                // next check treats as no selection.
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
                        // Only bit-style boxes qualify. A CAVGraphicBase whose GraphObject is not
                        // a MonitoringRect also ends in false.
                        if (mr.EditToolStyle.Equals(Dalssoft.DiagramNet.EditToolStyle.BitStyle))
                            return true;
                    }
                }
                return false;
            }
        }
    }
}
