/*
 * Builds the axis parameter editor: a tab control with six tab pages that stay empty until a view
 * model is attached. When the base class calls BindingControls, the page reads the axis type from
 * the view model and creates a child page for each tab, giving each one its own sub-view-model.
 * Import, export, restore and real-time check actions are passed on to the view model.
 * RefreshControls switches to the tab that matches the type of the object it receives. Every
 * override starts by re-casting the shared _VModelPtr from the base class into vModel, so the cast
 * always reflects the current pointer.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.UserControl;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;
using System;
using System.Windows.Forms;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    /// <summary>
    /// 軸參數設定頁
    /// </summary>
    public class XtraUserControl_AxisParameterPage_WJ : XtraUserControlAxisBase
    {
        #region Private

        /// <summary>
        /// Typed copy of the base class's _VModelPtr. Each override assigns it again before using
        /// it, so no method depends on an earlier call having set it.
        /// </summary>
        private ViewModel_XtraUserControl_AxisParameterPage_WJ vModel;

        /// <summary>
        /// 基本資料（伺服頁 or 編碼器頁）
        /// </summary>
        private DevExpress.XtraEditors.XtraUserControl _basicPage;

        /// <summary>
        /// 單位與傳動機構頁
        /// </summary>
        private XtraUserControl_UnitAndTransmissionMechanismPage _TransmissionPage;

        /// <summary>
        /// 運動參數頁
        /// </summary>
        private DevExpress.XtraEditors.XtraUserControl _motionParameterPage;

        /// <summary>
        /// Homing參數頁
        /// </summary>
        private DevExpress.XtraEditors.XtraUserControl _homingPage;

        /// <summary>
        /// 參數設定頁
        /// </summary>
        private DevExpress.XtraEditors.XtraUserControl _parameterSettingPage;

        /// <summary>
        /// 如果軸配置為編碼器，則此頁不需要顯示的
        /// </summary>
        private DevExpress.XtraEditors.XtraUserControl _cyclicCommunicationDataPage;

        #endregion

        #region Designer

        /// <summary>
        /// Created in InitializeComponent and released in Dispose. Nothing in this class adds
        /// components to it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl_AxisServo;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_BasicSetting;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_MotionParameters;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_Homing;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_CyclicCommunicationData;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_ParameterSetting;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_TransmissionMechanism;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;

        /// <summary>
        /// 釋放資源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the container only on an explicit Dispose, not from a finalizer. The child
            // pages added to the tab pages are children in the control tree, so base.Dispose
            // disposes them through that tree.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Must run on both paths so the base control and its child controls are released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout code generated by the designer. ComponentResourceManager applies the localized
        /// text, sizes and docking from the resource file. The order passed to TabPages.AddRange
        /// sets the tab order: basic, transmission, motion, homing, cyclic data, parameter setting.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_AxisParameterPage_WJ));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.xtraTabControl_AxisServo = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage_BasicSetting = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage_TransmissionMechanism = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage_MotionParameters = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage_Homing = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage_CyclicCommunicationData = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage_ParameterSetting = new DevExpress.XtraTab.XtraTabPage();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl_AxisServo)).BeginInit();
            this.xtraTabControl_AxisServo.SuspendLayout();
            this.SuspendLayout();
            //
            // tableLayoutPanel1
            //
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.xtraTabControl_AxisServo, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            //
            // xtraTabControl_AxisServo
            //
            resources.ApplyResources(this.xtraTabControl_AxisServo, "xtraTabControl_AxisServo");
            this.xtraTabControl_AxisServo.Name = "xtraTabControl_AxisServo";
            this.xtraTabControl_AxisServo.SelectedTabPage = this.xtraTabPage_BasicSetting;
            this.xtraTabControl_AxisServo.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
                this.xtraTabPage_BasicSetting,
                this.xtraTabPage_TransmissionMechanism,
                this.xtraTabPage_MotionParameters,
                this.xtraTabPage_Homing,
                this.xtraTabPage_CyclicCommunicationData,
                this.xtraTabPage_ParameterSetting});
            //
            // xtraTabPage_BasicSetting
            //
            resources.ApplyResources(this.xtraTabPage_BasicSetting, "xtraTabPage_BasicSetting");
            this.xtraTabPage_BasicSetting.Name = "xtraTabPage_BasicSetting";
            //
            // xtraTabPage_TransmissionMechanism
            //
            resources.ApplyResources(this.xtraTabPage_TransmissionMechanism, "xtraTabPage_TransmissionMechanism");
            this.xtraTabPage_TransmissionMechanism.Name = "xtraTabPage_TransmissionMechanism";
            //
            // xtraTabPage_MotionParameters
            //
            resources.ApplyResources(this.xtraTabPage_MotionParameters, "xtraTabPage_MotionParameters");
            this.xtraTabPage_MotionParameters.Name = "xtraTabPage_MotionParameters";
            //
            // xtraTabPage_Homing
            //
            resources.ApplyResources(this.xtraTabPage_Homing, "xtraTabPage_Homing");
            this.xtraTabPage_Homing.Name = "xtraTabPage_Homing";
            //
            // xtraTabPage_CyclicCommunicationData
            //
            resources.ApplyResources(this.xtraTabPage_CyclicCommunicationData, "xtraTabPage_CyclicCommunicationData");
            this.xtraTabPage_CyclicCommunicationData.Name = "xtraTabPage_CyclicCommunicationData";
            //
            // xtraTabPage_ParameterSetting
            //
            resources.ApplyResources(this.xtraTabPage_ParameterSetting, "xtraTabPage_ParameterSetting");
            this.xtraTabPage_ParameterSetting.Name = "xtraTabPage_ParameterSetting";
            //
            // barDockControlTop
            //
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            //
            // barDockControlBottom
            //
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            //
            // barDockControlLeft
            //
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            //
            // barDockControlRight
            //
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            //
            // XtraUserControl_AxisParameterPage_WJ
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "XtraUserControl_AxisParameterPage_WJ";
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl_AxisServo)).EndInit();
            this.xtraTabControl_AxisServo.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region UserControl Overrides

        /// <summary>
        /// 建構
        /// </summary>
        public XtraUserControl_AxisParameterPage_WJ()
        {
            // Only the empty tabs are built here. Their content is added later in BindingControls,
            // once a view model exists.
            InitializeComponent();
        }

        /// <summary>
        /// 繫結本控件
        /// </summary>
        protected override void BindingControls()
        {
            // With no view model the tabs stay empty and the tab selection is left unchanged.
            if (_VModelPtr is null)
            {
                return;
            }

            // Throws InvalidCastException if the base class holds a view model of any other type.
            vModel = (ViewModel_XtraUserControl_AxisParameterPage_WJ)_VModelPtr;

            // A servo axis fills all six tabs. An encoder axis fills every tab except cyclic
            // communication data. Any other axis type leaves all tabs empty, but RefreshControls
            // still runs at the end.
            if (vModel.AxisType == AxisPropertiesWJ.SingleAxisType.Servo_Axis) // the WJ model's one servo type
            {
                #region 基本資料頁面
                XtraUserControl_ServoPage servoPage = new XtraUserControl_ServoPage();
                xtraTabPage_BasicSetting.Controls.Add(servoPage);
                servoPage.SetModel(vModel.VModel_XtraUserControl_ServoPage);
                xtraTabPage_BasicSetting.AutoScroll = true;
                // _basicPage holds either the servo page or the encoder page, depending on which
                // branch ran.
                _basicPage = servoPage;
                #endregion

                #region 單位與傳動機構頁面
                XtraUserControl_UnitAndTransmissionMechanismPage unitAndtransmissionMechanismPage = new XtraUserControl_UnitAndTransmissionMechanismPage();
                unitAndtransmissionMechanismPage.SetModel(vModel.VModel_XtraUserControl_UnitAndTransmissionMechanismPage);
                xtraTabPage_TransmissionMechanism.Controls.Add(unitAndtransmissionMechanismPage);
                xtraTabPage_TransmissionMechanism.AutoScroll = true;
                // The transmission page is built the same way in both branches and uses the same
                // sub-view-model.
                _TransmissionPage = unitAndtransmissionMechanismPage;
                #endregion

                #region 運動參數頁面
                XtraUserControl_MotionParameters_WJ motionParameters = new XtraUserControl_MotionParameters_WJ();
                motionParameters.SetModel(vModel.VModel_XtraUserControl_MotionParameters_WJ);
                xtraTabPage_MotionParameters.Controls.Add(motionParameters);
                xtraTabPage_MotionParameters.AutoScroll = true;
                _motionParameterPage = motionParameters;
                #endregion

                #region Homing參數頁面
                XtraUserControl_HomingPageWJ homingPageWJ = new XtraUserControl_HomingPageWJ();
                homingPageWJ.SetModel(vModel.VModel_XtraUserControl_Homing);
                xtraTabPage_Homing.Controls.Add(homingPageWJ);
                xtraTabPage_Homing.AutoScroll = true;
                // Stops the homing tab from scrolling by itself to whichever child control has
                // focus, so the scroll position stays where the user left it.
                xtraTabPage_Homing.AlwaysScrollActiveControlIntoView = false;
                _homingPage = homingPageWJ;
                #endregion

                #region Cyclic communication data
                XtraUserControl_CyclicCommunicationData cyclicCommunicationData = new XtraUserControl_CyclicCommunicationData();
                cyclicCommunicationData.SetModel(vModel.VModel_XtraUserControl_CyclicCommunicationData);
                xtraTabPage_CyclicCommunicationData.Controls.Add(cyclicCommunicationData);
                xtraTabPage_CyclicCommunicationData.AutoScroll = true;
                // Only the servo branch assigns this field. For an encoder axis it stays null.
                _cyclicCommunicationDataPage = cyclicCommunicationData;
                #endregion

                #region 參數設定頁面
                // The type is fully qualified. This is the only child page docked to Fill, so it
                // stretches to the size of the tab instead of keeping its own size and relying on
                // AutoScroll.
                PelreLin.Component.Motion.Axis.UI.XtraUserControl_ParameterSetting parameterSetting = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_ParameterSetting();
                parameterSetting.Dock = DockStyle.Fill;
                parameterSetting.SetModel(vModel.VModel_XtraUserControl_ParameterSetting);
                xtraTabPage_ParameterSetting.Controls.Add(parameterSetting);
                xtraTabPage_ParameterSetting.AutoScroll = true;
                _parameterSettingPage = parameterSetting;
                #endregion
            }
            else if (vModel.AxisType == AxisPropertiesWJ.SingleAxisType.Encoder_Axis)
            {
                #region 基本資料頁面
                // The encoder page takes the basic settings slot and is bound to the encoder
                // sub-view-model instead of the servo one.
                XtraUserControl_EncoderPage _encoderPage = new XtraUserControl_EncoderPage();
                _encoderPage.SetModel(vModel.VModel_XtraUserControl_EncoderPage);
                xtraTabPage_BasicSetting.Controls.Add(_encoderPage);
                xtraTabPage_BasicSetting.AutoScroll = true;
                _basicPage = _encoderPage;
                #endregion

                #region 單位與傳動機構頁面
                XtraUserControl_UnitAndTransmissionMechanismPage unitAndtransmissionMechanismPage = new XtraUserControl_UnitAndTransmissionMechanismPage();
                unitAndtransmissionMechanismPage.SetModel(vModel.VModel_XtraUserControl_UnitAndTransmissionMechanismPage);
                xtraTabPage_TransmissionMechanism.Controls.Add(unitAndtransmissionMechanismPage);
                xtraTabPage_TransmissionMechanism.AutoScroll = true;
                _TransmissionPage = unitAndtransmissionMechanismPage;
                #endregion

                #region 運動參數頁面
                XtraUserControl_MotionParameters_WJ motionParameters = new XtraUserControl_MotionParameters_WJ();
                motionParameters.SetModel(vModel.VModel_XtraUserControl_MotionParameters_WJ);
                xtraTabPage_MotionParameters.Controls.Add(motionParameters);
                xtraTabPage_MotionParameters.AutoScroll = true;
                _motionParameterPage = motionParameters;
                #endregion

                #region Homing參數頁面
                XtraUserControl_HomingPageWJ homingPageWJ = new XtraUserControl_HomingPageWJ();
                homingPageWJ.SetModel(vModel.VModel_XtraUserControl_Homing);
                xtraTabPage_Homing.Controls.Add(homingPageWJ);
                xtraTabPage_Homing.AutoScroll = true;
                xtraTabPage_Homing.AlwaysScrollActiveControlIntoView = false;
                _homingPage = homingPageWJ;
                #endregion

                #region 參數設定頁面
                // The encoder branch ends here, so the cyclic communication data tab has no
                // content and only RefreshControls decides whether it is shown.
                PelreLin.Component.Motion.Axis.UI.XtraUserControl_ParameterSetting parameterSetting = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_ParameterSetting();
                parameterSetting.Dock = DockStyle.Fill;
                parameterSetting.SetModel(vModel.VModel_XtraUserControl_ParameterSetting);
                xtraTabPage_ParameterSetting.Controls.Add(parameterSetting);
                xtraTabPage_ParameterSetting.AutoScroll = true;
                _parameterSettingPage = parameterSetting;
                #endregion
            }

            // Passing null matches none of the type checks in RefreshControls, so the selected tab
            // stays on the designer default (basic settings). Only the visibility of the cyclic
            // data tab is applied.
            RefreshControls(0, null);
        }

        /// <summary>
        /// 這裡加入Import按鈕所點擊的後續動作
        /// </summary>
        protected override void DoImportItemClick()
        {
            if (_VModelPtr is null)
            {
                return;
            }

            vModel = (ViewModel_XtraUserControl_AxisParameterPage_WJ)_VModelPtr;

            // Any exception from ImportFile is caught and its message is shown as a warning box,
            // so a failed import leaves the page open and usable.
            try
            {
                vModel.ImportFile();
            }
            catch (Exception ex)
            {
                DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 這裡加入Export按鈕所點擊的後續動作
        /// </summary>
        protected override void DoExportItemClick()
        {
            if (_VModelPtr is null)
            {
                return;
            }

            vModel = (ViewModel_XtraUserControl_AxisParameterPage_WJ)_VModelPtr;

            // Handled the same way as import: a failed export shows a warning and is not rethrown.
            try
            {
                vModel.ExportFile();
            }
            catch (Exception ex)
            {
                DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 這裡加入回復參數設定button所點擊的後續動作
        /// </summary>
        protected override void DoRestoreParameters()
        {
            if (_VModelPtr is null)
            {
                return;
            }

            vModel = (ViewModel_XtraUserControl_AxisParameterPage_WJ)_VModelPtr;
            // This call is not wrapped in try, so unlike import and export, an exception here goes
            // back to the caller.
            vModel.RestoreToDefaultValue();
        }

        /// <summary>
        /// 這裡加入即時檢查button所點擊的後續動作
        /// </summary>
        protected override void DoRealTimeCheck()
        {
            if (_VModelPtr is null)
            {
                return;
            }

            vModel = (ViewModel_XtraUserControl_AxisParameterPage_WJ)_VModelPtr;

            // Only the basic settings tab shows an error icon. When the check finds no errors the
            // image is set to null, which removes any icon left from an earlier check.
            xtraTabPage_BasicSetting.ImageOptions.Image = vModel.IsBasicSettingPageGetErrors() ? ResourceGeneral.cancel_16x16 : null;
        }

        /// <summary>
        /// UI刷新
        /// </summary>
        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr is null)
            {
                return;
            }

            vModel = (ViewModel_XtraUserControl_AxisParameterPage_WJ)_VModelPtr;

            // The tab is chosen from the runtime type of obj, and the first matching check wins.
            // For example, passing the homing view model selects the Homing tab. A null or
            // unrelated object leaves the current selection as it is.
            if (obj is ViewModel_XtraUserControl_ServoPage || obj is ViewModel_XtraUserControl_EncoderPage)
            {
                xtraTabControl_AxisServo.SelectedTabPage = xtraTabPage_BasicSetting;
            }
            else if (obj is ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage)
            {
                xtraTabControl_AxisServo.SelectedTabPage = xtraTabPage_TransmissionMechanism;
            }
            else if (obj is ViewModel_XtraUserControl_MotionParameters_WJ)
            {
                xtraTabControl_AxisServo.SelectedTabPage = xtraTabPage_MotionParameters;
            }
            else if (obj is ViewModel_XtraUserControl_HomingParameterSettingWJ)
            {
                xtraTabControl_AxisServo.SelectedTabPage = xtraTabPage_Homing;
            }
            else if (obj is ViewModel_XtraUserControl_ParameterSetting)
            {
                xtraTabControl_AxisServo.SelectedTabPage = xtraTabPage_ParameterSetting;
            }
            else if (obj is ViewModel_XtraUserControl_CyclicCommunicationData)
            {
                // This can select the cyclic data tab even when the line below is about to hide
                // it.
                xtraTabControl_AxisServo.SelectedTabPage = xtraTabPage_CyclicCommunicationData;
            }

            // Runs after the type checks on every refresh, whatever obj is, so the tab's
            // visibility always follows the view model's current flag.
            xtraTabPage_CyclicCommunicationData.PageVisible = vModel.IsCyclicCommunicationDataPageVisible;
        }
        #endregion
    }
}
