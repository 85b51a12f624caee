/*
 * Menu button that opens the instance view of a selected function block while the device is
 * online. CanGoToInstance holds every condition; Visible returns it, and the click handler
 * re-evaluates it before passing the block's instance name to the view model. Its block checks
 * match those of the Go To Definition button, with an online-state gate added in front.
 */
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonGoToInstance : AppImpBarSubItemButton
    {
        #region Constructor
        internal ButtonGoToInstance(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            this.Image = GetDrawingImageFromURI("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FunctionBlock.ico");

            this.OnButtonClickEvt += () =>
            {
                if (CanGoToInstance)
                {
                    var fbelm = vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVFBGraphic;
                    if (fbelm != null)
                    {
                        // The instance name, not the type name, selects which instance view is
                        // opened.
                        vModel.OnInvokeFbInstanceView(fbelm.Block.InstanceName);
                    }
                }
            };
        }
        #endregion

        public override bool Visible
        {
            get
            {
                return CanGoToInstance;
            }
        }

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_GoToInstance");

        #region Private Function
        bool CanGoToInstance
        {
            get
            {
                // Requires an online connection that is not in online edit mode; offline, or
                // editing while online, hides the button.
                if (!vModel.DeviceInfoObject.IsOnline || vModel.DeviceInfoObject.IsOnlineEditMode)
                    return false;

                // No null-conditional access here, so the container chain must exist whenever
                // Visible is read.
                Dalssoft.DiagramNet.BaseElement baseElm = vModel.CfcContainer.GraphicControl.Designer.SelectedElement;
                if (baseElm == null || !(baseElm is CAVFBGraphic) || ((CAVFBGraphic)baseElm).Block == null)
                    return false;
                var fbElm = baseElm as CAVFBGraphic;
                if (!((CAVFBGraphic)baseElm).Block.IsEnableInstanceName)
                    return false;
                PelreLin.DranoVel.Programming.Project.Type.POU InstPou;
                // The block type must map to an FB POU in the project that does not carry the
                // library flag tested here.
                if (!vModel.Project.PouManager.TryGetFbPouByName(fbElm.Block.TypeName, out InstPou) || InstPou.IsDeltaLib)
                    return false;

                return true;
            }
        }
        #endregion
    }
}
