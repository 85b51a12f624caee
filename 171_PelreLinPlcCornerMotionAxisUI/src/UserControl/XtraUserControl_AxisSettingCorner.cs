/*
 * Shows the settings of one axis as five tab pages inside a table layout. The pages are built
 * empty in the constructor and filled by BindingControls once a view model is available through
 * _VModelPtr. BindingControls creates a child control for each page only when AxisType is 0, 1 or
 * 2, and passes each child its own sub-view-model. Most overrides re-read the cached vModel from
 * _VModelPtr, but OnlineEventUpdate, DoImportItemClick and DoExportItemClick use it directly, so
 * it must already have been set by an earlier call. RefreshControls picks a tab from the type of
 * the sub-view-model it is given, and DoRealTimeCheck puts an error icon on pages whose checks
 * fail.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Plc.Corner.Motion.Axis.UI.View;
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;
using DevExpress.XtraBars;
using DevExpress.XtraTab;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.UserControl
{
    public class XtraUserControl_AxisSettingCorner : Component.Motion.Axis.UI.UserControl.XtraUserControlAxisBase
    {
        /// <summary>
        /// Typed copy of _VModelPtr, cast again by each override that guards against null; it stays
        /// null until the first of those calls.
        /// </summary>
        private ViewModel_XtraUserControl_AxisSettingCorner vModel;
        /// <summary>
        /// Only one of the two basic-setting controls is created per binding, chosen by axis type;
        /// the other stays null, which the null-conditional calls in OnlineEventUpdate allow for.
        /// </summary>
        private XtraUserControl_BasicSettingCorner XtraUserControl_BasicSettingQUAMEVIK1;
        private XtraUserControl_BasicSettingEncoder XtraUserControl_BasicSettingEncoder1;
        private XtraUserControl_UnitAndTransmissionMechanismPage XtraUserControl_UnitAndTransmissionMechanismPage1;
        private XtraUserControl_MotionParameterSetting XtraUserControl_MotionParameterSetting1;
        private XtraUserControl_HomingParameterSettingEx XtraUserControl_HomingParameterSetting1;
        private Component.Motion.Axis.UI.XtraUserControl_ParameterSetting XtraUserControl_ParameterSetting1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Tab control whose SelectedTabPage RefreshControls switches to bring a section into view.
        /// </summary>
        private PelreLin.Component.Common.UI.ControlsEx.DXtraTabControl xtraTabControl_AxisServo;
        private XtraTabPage XtraTabPage_BasicSetting;
        private XtraTabPage XtraTabPage_MotionParameterSetting;
        private XtraTabPage XtraTabPage_Homing;
        private XtraTabPage XtraTabPage_ParameterSetting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private XtraTabPage XtraTabPage_UnitAndTransmissionMechanism;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;

        public XtraUserControl_AxisSettingCorner()
        {
            this.InitializeComponent();

            // Set after InitializeComponent so it overrides whatever the applied resources gave
            // the panel; scrolling is enabled per tab page in BindingControls instead.
            this.tableLayoutPanel1.AutoScroll = false;
        }

        protected override void BindingControls()
        {
            // Without a view model nothing is built, and the tab pages stay empty.
            if (this._VModelPtr == null)
            {
                return;
            }

            this.vModel = (ViewModel_XtraUserControl_AxisSettingCorner)this._VModelPtr;
            // Any AxisType other than 0, 1 or 2 skips this block entirely, leaving every child
            // field null; only RefreshOnlineMode below still runs.
            if ((this.vModel.AxisSettingPtr.AxisType.Value == 0) ||
                (this.vModel.AxisSettingPtr.AxisType.Value == 2) ||
                (this.vModel.AxisSettingPtr.AxisType.Value == 1))
            {
                // Value 1 gets the encoder basic-setting control bound to
                // VModel_Control_BasicSettingEncoder; values 0 and 2 get the corner control bound
                // to VModel_Control_BasicSettingServoMode.
                if (this.vModel.AxisSettingPtr.AxisType.Value == 1)
                {
                    this.XtraUserControl_BasicSettingEncoder1 = new XtraUserControl_BasicSettingEncoder();
                    this.XtraTabPage_BasicSetting.Controls.Add(this.XtraUserControl_BasicSettingEncoder1);
                    this.XtraTabPage_BasicSetting.AutoScroll = true;
                    this.XtraUserControl_BasicSettingEncoder1.SetModel(this.vModel.VModel_Control_BasicSettingEncoder);
                }
                else
                {
                    this.XtraUserControl_BasicSettingQUAMEVIK1 = new XtraUserControl_BasicSettingCorner();
                    this.XtraTabPage_BasicSetting.Controls.Add(this.XtraUserControl_BasicSettingQUAMEVIK1);
                    this.XtraTabPage_BasicSetting.AutoScroll = true;
                    this.XtraUserControl_BasicSettingQUAMEVIK1.SetModel(this.vModel.VModel_Control_BasicSettingServoMode);
                }

                // Each child is added to its page before SetModel, and its page gets AutoScroll so
                // a large control can be scrolled inside its tab.
                this.XtraUserControl_UnitAndTransmissionMechanismPage1 = new XtraUserControl_UnitAndTransmissionMechanismPage();
                this.XtraTabPage_UnitAndTransmissionMechanism.Controls.Add(this.XtraUserControl_UnitAndTransmissionMechanismPage1);
                this.XtraTabPage_UnitAndTransmissionMechanism.AutoScroll = true;
                this.XtraUserControl_UnitAndTransmissionMechanismPage1.SetModel(this.vModel.VModel_UnitAndTransmissionMechanismPage);

                this.XtraUserControl_MotionParameterSetting1 = new XtraUserControl_MotionParameterSetting();
                this.XtraTabPage_MotionParameterSetting.Controls.Add(this.XtraUserControl_MotionParameterSetting1);
                this.XtraTabPage_MotionParameterSetting.AutoScroll = true;
                this.XtraUserControl_MotionParameterSetting1.SetModel(this.vModel.VModel_MotionParameterSetting);
                // PageVisible only hides the tab; the child control is still created and bound,
                // and it still receives online-mode calls.
                this.XtraTabPage_MotionParameterSetting.PageVisible = this.vModel.MotionParameterPageVisible;

                this.XtraUserControl_HomingParameterSetting1 = new XtraUserControl_HomingParameterSettingEx();
                // AlwaysScrollActiveControlIntoView is turned off so the page does not scroll on
                // its own to whichever inner control has focus.
                this.XtraTabPage_Homing.Dock = System.Windows.Forms.DockStyle.Fill;
                this.XtraTabPage_Homing.Controls.Add(this.XtraUserControl_HomingParameterSetting1);
                this.XtraTabPage_Homing.AutoScroll = true;
                this.XtraTabPage_Homing.AlwaysScrollActiveControlIntoView = false;
                this.XtraUserControl_HomingParameterSetting1.SetModel(this.vModel.VModel_HomingParameterSetting);
                this.XtraTabPage_Homing.PageVisible = this.vModel.HomingPageVisible;

                // Unlike the other children, this control is docked to fill its page instead of
                // relying on page scrolling.
                this.XtraUserControl_ParameterSetting1 = new Component.Motion.Axis.UI.XtraUserControl_ParameterSetting();
                this.XtraUserControl_ParameterSetting1.Dock = System.Windows.Forms.DockStyle.Fill;
                this.XtraTabPage_ParameterSetting.Controls.Add(this.XtraUserControl_ParameterSetting1);
                this.XtraUserControl_ParameterSetting1.SetModel(this.vModel.VModel_XtraUserControl_ParameterSetting);
            }

            // Runs for every axis type, including when no pages were built.
            this.vModel.RefreshOnlineMode();
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            base.OnlineEventUpdate(isOnline);

            // Null-conditional calls skip children not created for the current axis type, such as
            // the basic-setting control of the type that was not chosen.
            this.XtraUserControl_BasicSettingQUAMEVIK1?.SetOnlineMode(isOnline);
            this.XtraUserControl_BasicSettingEncoder1?.SetOnlineMode(isOnline);
            this.XtraUserControl_UnitAndTransmissionMechanismPage1?.SetOnlineMode(isOnline);
            this.XtraUserControl_MotionParameterSetting1?.SetOnlineMode(isOnline);
            // Reads vModel without a null check, so it relies on vModel having been set before
            // online state changes are raised.
            if (this.vModel.HomingPageVisible)
            {
                this.XtraUserControl_HomingParameterSetting1?.SetOnlineMode(isOnline);
            }
            this.XtraUserControl_ParameterSetting1?.SetOnlineMode(isOnline);
        }

        protected override void RefreshControls(int id, object obj)
        {
            if (this._VModelPtr == null)
            {
                return;
            }

            this.vModel = (ViewModel_XtraUserControl_AxisSettingCorner)this._VModelPtr;

            // Both basic-setting view-model types lead to the same tab. Any other object,
            // including the parameter-setting view model, leaves the selected tab unchanged.
            if (obj is ViewModel_XtraUserControl_BasicSettingCorner ||
                obj is ViewModel_XtraUserControl_BasicSettingEncoder)
            {
                this.xtraTabControl_AxisServo.SelectedTabPage = this.XtraTabPage_BasicSetting;
            }
            else if (obj is ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage)
            {
                this.xtraTabControl_AxisServo.SelectedTabPage = this.XtraTabPage_UnitAndTransmissionMechanism;
            }
            else if (obj is ViewModel_XtraUserControl_MotionParameterSetting)
            {
                this.xtraTabControl_AxisServo.SelectedTabPage = this.XtraTabPage_MotionParameterSetting;
            }
            else if (obj is ViewModel_XtraUserControl_HomingParameterSetting)
            {
                this.xtraTabControl_AxisServo.SelectedTabPage = this.XtraTabPage_Homing;
            }
        }

        protected override void DoImportItemClick()
        {
            // Uses the cached vModel and does not re-read _VModelPtr.
            this.vModel.ImportFile();
        }

        protected override void DoExportItemClick()
        {
            // Passes RefreshControls as a callback, so the view model can select the tab of
            // whichever sub-view-model it hands back.
            this.vModel.BarButtonItem_Export_ItemClick(this.RefreshControls);
        }

        protected override void DoRestoreParameters()
        {
            if (this._VModelPtr == null)
            {
                return;
            }

            this.vModel = (ViewModel_XtraUserControl_AxisSettingCorner)this._VModelPtr;

            // The restored values reach the pages through their bound sub-view-models, not through
            // any direct update here.
            this.vModel.RestoreToDefaultValue();
        }

        protected override void DoRealTimeCheck()
        {
            if (this._VModelPtr == null)
            {
                return;
            }

            this.vModel = (ViewModel_XtraUserControl_AxisSettingCorner)this._VModelPtr;

            // Each checked page gets the cancel icon while its check reports errors. The image is
            // cleared otherwise, so the icon goes away once the errors are fixed; the
            // parameter-setting page is not checked.
            this.XtraTabPage_BasicSetting.ImageOptions.Image = this.vModel.IsBasicSettingPageGetErrors()
                 ? ResourceGeneral.cancel_16x16
                 : null;

            this.XtraTabPage_UnitAndTransmissionMechanism.ImageOptions.Image = this.vModel.IsTransmissionMachanismPageGetErrors()
                ? ResourceGeneral.cancel_16x16
                : null;

            this.XtraTabPage_MotionParameterSetting.ImageOptions.Image = this.vModel.IsMotionParameterPageGetErrors()
                ? ResourceGeneral.cancel_16x16
                : null;

            this.XtraTabPage_Homing.ImageOptions.Image = this.vModel.IsHomingParameterPageGetErrors()
                ? ResourceGeneral.cancel_16x16
                : null;
        }

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit dispose and only if one exists.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // Runs whether or not disposing is true, so base-class cleanup always happens.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_AxisSettingCorner));
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.XtraTabPage_ParameterSetting = new DevExpress.XtraTab.XtraTabPage();
            this.XtraTabPage_Homing = new DevExpress.XtraTab.XtraTabPage();
            this.XtraTabPage_MotionParameterSetting = new DevExpress.XtraTab.XtraTabPage();
            this.XtraTabPage_BasicSetting = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabControl_AxisServo = new PelreLin.Component.Common.UI.ControlsEx.DXtraTabControl();
            this.XtraTabPage_UnitAndTransmissionMechanism = new DevExpress.XtraTab.XtraTabPage();

            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl_AxisServo)).BeginInit();
            this.xtraTabControl_AxisServo.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = null;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = null;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = null;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = null;
            // 
            // XtraTabPage_ParameterSetting
            // 
            this.XtraTabPage_ParameterSetting.Name = "XtraTabPage_ParameterSetting";
            resources.ApplyResources(this.XtraTabPage_ParameterSetting, "XtraTabPage_ParameterSetting");
            // 
            // XtraTabPage_Homing
            // 
            this.XtraTabPage_Homing.Name = "XtraTabPage_Homing";
            resources.ApplyResources(this.XtraTabPage_Homing, "XtraTabPage_Homing");
            // 
            // XtraTabPage_MotionParameterSetting
            // 
            this.XtraTabPage_MotionParameterSetting.Name = "XtraTabPage_MotionParameterSetting";
            resources.ApplyResources(this.XtraTabPage_MotionParameterSetting, "XtraTabPage_MotionParameterSetting");
            // 
            // XtraTabPage_BasicSetting
            // 
            this.XtraTabPage_BasicSetting.Name = "XtraTabPage_BasicSetting";
            resources.ApplyResources(this.XtraTabPage_BasicSetting, "XtraTabPage_BasicSetting");
            // 
            // xtraTabControl_AxisServo
            // 
            resources.ApplyResources(this.xtraTabControl_AxisServo, "xtraTabControl_AxisServo");
            this.xtraTabControl_AxisServo.Name = "xtraTabControl_AxisServo";
            this.xtraTabControl_AxisServo.SelectedTabPage = this.XtraTabPage_BasicSetting;
            this.xtraTabControl_AxisServo.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.XtraTabPage_BasicSetting,
            this.XtraTabPage_UnitAndTransmissionMechanism,
            this.XtraTabPage_MotionParameterSetting,
            this.XtraTabPage_Homing,
            this.XtraTabPage_ParameterSetting});
            // 
            // XtraTabPage_UnitAndTransmissionMechanism
            // 
            this.XtraTabPage_UnitAndTransmissionMechanism.Name = "XtraTabPage_UnitAndTransmissionMechanism";
            resources.ApplyResources(this.XtraTabPage_UnitAndTransmissionMechanism, "XtraTabPage_UnitAndTransmissionMechanism");

            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.xtraTabControl_AxisServo, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // XtraUserControl_AxisSettingCorner
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "XtraUserControl_AxisSettingCorner";
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl_AxisServo)).EndInit();
            this.xtraTabControl_AxisServo.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
