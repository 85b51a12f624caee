/*
 * Builds the axis settings screen for a DVP axis as a tab control. The unit-and-transmission
 * sub-page is created and filled only when the view model's axis type is rotating, linear or
 * multiple. BindingControls must run first: it sets the vModel field that the import, export and
 * restore commands forward to. Online-state changes are passed on to the sub-page when it exists.
 * A refresh whose payload is the sub-page's view model brings that tab to the front.
 */
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.UI.UserControl;
using PelreLin.Plc.DVP.Motion.Axis.Model;
using PelreLin.Plc.DVP.Motion.Axis.UI.ViewModel;
using System.Collections.Generic;
using System.Windows.Forms;

// ------------------------------------------------------DVP軸參數介面設定 -------------------------------
namespace PelreLin.Plc.DVP.Motion.Axis.UI.UserControl
{
    public class XtraUserControl_AxisSettingDVP : PelreLin.Component.Motion.Axis.UI.UserControl.XtraUserControlAxisBase
    {
        /// <summary>
        /// Cast from _VModelPtr in BindingControls and RefreshControls; the command overrides call
        /// it directly, so they rely on one of those having assigned it.
        /// </summary>
        private ViewModel_XtraUserControl_AxisSettingDVP vModel;
        public XtraUserControl_AxisSettingDVP()
        {
            InitializeComponent();
            // Outer scrolling is turned off here and scrolling is left to the tab page, which
            // BindingControls sets to AutoScroll.
            this.tableLayoutPanel1.AutoScroll = false;
            this.xtraTabControl_AxisServo.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
            
        }

        /// <summary>
        /// Stays null unless BindingControls saw a supported axis type, which is why
        /// OnlineEventUpdate checks it first.
        /// </summary>
        private XtraUserControl_UnitAndTransmissionMechanismPageNew XtraUserControl_UnitAndTransmissionMechanismPageNew1;
        /// <summary>
        /// Without a view model nothing is built. For a supported axis type, the sub-page is
        /// created, added to the tab page and given its view model, in that order.
        /// RefreshOnlineMode then pushes the current online flag, so the page starts in the right
        /// state instead of waiting for the next change event.
        /// </summary>
        protected override void BindingControls()
        {
            if (_VModelPtr == null)
                return;

            // The cast throws InvalidCastException if the model is any other ViewModelBase type.
            vModel = (ViewModel_XtraUserControl_AxisSettingDVP)_VModelPtr;            

            // Only these three types build the sub-page; for any other value the tab page stays
            // empty.
            if (vModel.AxisSettingPtr.AxisType.Value == (ushort)AxisMode.ParaTypeOptionValue.Rotating ||
                vModel.AxisSettingPtr.AxisType.Value == (ushort)AxisMode.ParaTypeOptionValue.Linear ||
                vModel.AxisSettingPtr.AxisType.Value == (ushort)AxisMode.ParaTypeOptionValue.Multiple
                )
            {
                //單位與傳動機構
                XtraUserControl_UnitAndTransmissionMechanismPageNew1 = new XtraUserControl_UnitAndTransmissionMechanismPageNew();
                this.XtraTabPage_UnitAndTransmissionMechanism.Controls.Add(this.XtraUserControl_UnitAndTransmissionMechanismPageNew1);
                this.XtraUserControl_UnitAndTransmissionMechanismPageNew1.SetModel(vModel.VModel_UnitAndTransmissionMechanismPageNew);
                this.XtraTabPage_UnitAndTransmissionMechanism.AutoScroll = true;

                vModel.RefreshOnlineMode();
            }
        }

        protected override void DoImportItemClick()
        {
            vModel.BarButtonItem_Import_ItemClick();
        }

        protected override void DoExportItemClick()
        {
            // The handler ignores both arguments, so nulls are enough here.
            vModel.BarButtonItem_Export_ItemClick(null, null);
        }

        protected override void DoRestoreParameters()
        {
            vModel.RestoreToDefaultValue();
        }
        protected override void DoRealTimeCheck()
        {

        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            base.OnlineEventUpdate(isOnline);
            // The sub-page exists only for supported axis types; for any other type there is
            // nothing to update.
            if (this.XtraUserControl_UnitAndTransmissionMechanismPageNew1 != null)
                this.XtraUserControl_UnitAndTransmissionMechanismPageNew1.SetOnlineMode(isOnline);           
        }

        /// <summary>
        /// The id argument is not used; only the type of obj decides whether the tab is selected.
        /// </summary>
        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr == null)
                return;
         
            vModel = (ViewModel_XtraUserControl_AxisSettingDVP)_VModelPtr;

            if (obj is ViewModel_XtraUserControl_UnitAndTransmissionMechanismPageNew)
            {
                this.xtraTabControl_AxisServo.SelectedTabPage = XtraTabPage_UnitAndTransmissionMechanism;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: every child is created, then sized and captioned from the resource file
        /// under its name. The dock controls are pushed to index 0 before the table panel, so the
        /// table panel is the first child. Layout is suspended until all children are in place.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_AxisSettingDVP));
            this.xtraTabControl_AxisServo = new PelreLin.Component.Common.UI.ControlsEx.DXtraTabControl();
            this.XtraTabPage_UnitAndTransmissionMechanism = new DevExpress.XtraTab.XtraTabPage();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl_AxisServo)).BeginInit();
            this.xtraTabControl_AxisServo.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtraTabControl_AxisServo
            // 
            resources.ApplyResources(this.xtraTabControl_AxisServo, "xtraTabControl_AxisServo");
            this.xtraTabControl_AxisServo.Name = "xtraTabControl_AxisServo";
            this.xtraTabControl_AxisServo.SelectedTabPage = this.XtraTabPage_UnitAndTransmissionMechanism;
            this.xtraTabControl_AxisServo.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.XtraTabPage_UnitAndTransmissionMechanism});
            // 
            // XtraTabPage_UnitAndTransmissionMechanism
            // 
            this.XtraTabPage_UnitAndTransmissionMechanism.Name = "XtraTabPage_UnitAndTransmissionMechanism";
            resources.ApplyResources(this.XtraTabPage_UnitAndTransmissionMechanism, "XtraTabPage_UnitAndTransmissionMechanism");
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = null;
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
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = null;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.xtraTabControl_AxisServo, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // XtraUserControl_AxisSettingDVP
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "XtraUserControl_AxisSettingDVP";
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

        private DevExpress.XtraTab.XtraTabPage XtraTabPage_UnitAndTransmissionMechanism;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private PelreLin.Component.Common.UI.ControlsEx.DXtraTabControl xtraTabControl_AxisServo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Not assigned in InitializeComponent, so the null check in Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;
    }
}
