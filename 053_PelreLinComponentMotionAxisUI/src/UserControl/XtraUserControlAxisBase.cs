/*
 * Base user control for axis pages. It has a toolbar with Import, Export and Restore Parameters
 * buttons and a one-second timer, and each one calls a protected virtual hook that subclasses
 * override. The constructor wires the handlers and starts the timer right away, so DoRealTimeCheck
 * runs every 1000 ms from construction until ReleaseEvent stops it. Restore asks for confirmation
 * and then calls DoRestoreParameters followed by DoRefreshControls. Export validates the active
 * control first. While the device is online, Import and Restore are disabled.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.UserControl;
using PelreLin.Component.Common.MultiLangMsg;
using DevExpress.Utils;
using DevExpress.XtraBars;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.Axis.UI.UserControl
{
    public class XtraUserControlAxisBase : XtraUserControlBase
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.BarManager BarManagerAxis;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_Import;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_Export;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_RestoreParameters;
        private System.Windows.Forms.Timer Timer_RealTimeCheck;
        private DevExpress.XtraBars.Bar bar1;

        public XtraUserControlAxisBase()
        {
            InitializeComponent();

            this.BarButtonItem_Import.ItemClick += BarButtonItem_Import_ItemClick;
            this.BarButtonItem_Export.ItemClick += BarButtonItem_Export_ItemClick;
            this.BarButtonItem_RestoreParameters.ItemClick += BarButtonItem_RestoreParameters_ItemClick;

            this.Timer_RealTimeCheck.Tick += Timer_RealTimeCheck_Tick;
            // The timer starts during construction, before the control is shown, so overrides of
            // DoRealTimeCheck must cope with running that early.
            this.Timer_RealTimeCheck.Start();

            //Setup of tooltip for BarButtonItem_RestoreParameters
            this.BarButtonItem_RestoreParameters.SuperTip = new SuperToolTip();
            // Hint is read after InitializeComponent has applied the item's resources, so the
            // tooltip title shows whatever hint those resources set.
            var tip = new DevExpress.Utils.ToolTipTitleItem() { Text = this.BarButtonItem_RestoreParameters.Hint };
            this.BarButtonItem_RestoreParameters.SuperTip.Items.Add(tip);
        }
        public override void CauseUiControlValidation()
        {
            // Validates the focused editor so that a value still being typed is checked before
            // Export acts on it.
            this.Validate();
            return;
        }

        public void RefreshControls()
        {
            this.DoRefreshControls();
        }

        protected virtual void DoImportItemClick() { }
        protected virtual void DoExportItemClick() { }
        protected virtual void DoRestoreParameters() { }
        protected virtual void DoRealTimeCheck() { }
        /// <summary>
        /// Default refresh: if the direct parent is an XtraUserControlDockingContainter, it is
        /// asked to reload this control; with any other parent nothing happens.
        /// </summary>
        protected virtual void DoRefreshControls()
        {
            if ((this.Parent as XtraUserControlDockingContainter) != null)
                (this.Parent as XtraUserControlDockingContainter).ReloadControl(true);
        }
        protected override void OnlineEventUpdate(bool isOnline)
        {
            // Editing is allowed only offline. For example, isOnline true disables Import and
            // Restore, while Export stays enabled.
            bool isEditable = !isOnline;
            this.BarButtonItem_Import.Enabled = isEditable;
            this.BarButtonItem_RestoreParameters.Enabled = isEditable;
        }
        protected override void ReleaseEvent()
        {
            // The timer is stopped first so that ticks cannot call DoRealTimeCheck while the base
            // release runs.
            this.Timer_RealTimeCheck.Stop();
            base.ReleaseEvent();
        }
        private void BarButtonItem_Import_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.DoImportItemClick();
        }

        private void BarButtonItem_Export_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.CauseUiControlValidation();
            this.DoExportItemClick();
        }

        private void BarButtonItem_RestoreParameters_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (DisplayTool.ShowDialog(
                    ResourceAxis.ThisActionWillRefreshAllRelatedParameters + "\n" +
                    ResourceAxis.DoYouWantToResotreParamToDefault,
                    ResourceGeneral.Confirm,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    // The refresh follows the restore so the controls show the restored values.
                    // Both are skipped if the user answers No.
                    this.DoRestoreParameters();
                    this.DoRefreshControls();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog, the restore or the refresh are shown as a warning
                // here instead of escaping the click handler.
                DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void Timer_RealTimeCheck_Tick(object sender, EventArgs e)
        {
            this.DoRealTimeCheck();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControlAxisBase));
            this.BarManagerAxis = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.BarButtonItem_Import = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_Export = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_RestoreParameters = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.Timer_RealTimeCheck = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.BarManagerAxis)).BeginInit();
            this.SuspendLayout();
            // 
            // BarManagerAxis
            // 
            this.BarManagerAxis.AllowCustomization = false;
            this.BarManagerAxis.AllowQuickCustomization = false;
            this.BarManagerAxis.AllowShowToolbarsPopup = false;
            this.BarManagerAxis.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.BarManagerAxis.DockControls.Add(this.barDockControlTop);
            this.BarManagerAxis.DockControls.Add(this.barDockControlBottom);
            this.BarManagerAxis.DockControls.Add(this.barDockControlLeft);
            this.BarManagerAxis.DockControls.Add(this.barDockControlRight);
            this.BarManagerAxis.Form = this;
            this.BarManagerAxis.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.BarButtonItem_Import,
            this.BarButtonItem_Export,
            this.BarButtonItem_RestoreParameters});
            this.BarManagerAxis.MaxItemId = 3;
            // 
            // bar1
            // 
            this.bar1.BarName = "ToolBar";
            this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.FloatLocation = new System.Drawing.Point(306, 101);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_Import),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_Export),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_RestoreParameters)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.AutoPopupMode = DevExpress.XtraBars.BarAutoPopupMode.None;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // BarButtonItem_Import
            // 
            resources.ApplyResources(this.BarButtonItem_Import, "BarButtonItem_Import");
            this.BarButtonItem_Import.Id = 0;
            this.BarButtonItem_Import.ImageOptions.Image = global::PelreLin.Component.Motion.Axis.UI.Properties.Resources.BOP_Import_16;
            this.BarButtonItem_Import.Name = "BarButtonItem_Import";
            // 
            // BarButtonItem_Export
            // 
            resources.ApplyResources(this.BarButtonItem_Export, "BarButtonItem_Export");
            this.BarButtonItem_Export.CausesValidation = true;
            this.BarButtonItem_Export.Id = 1;
            this.BarButtonItem_Export.ImageOptions.Image = global::PelreLin.Component.Motion.Axis.UI.Properties.Resources.BOP_Export_16;
            this.BarButtonItem_Export.Name = "BarButtonItem_Export";
            // 
            // BarButtonItem_RestoreParameters
            // 
            resources.ApplyResources(this.BarButtonItem_RestoreParameters, "BarButtonItem_RestoreParameters");
            this.BarButtonItem_RestoreParameters.Id = 2;
            this.BarButtonItem_RestoreParameters.Name = "BarButtonItem_RestoreParameters";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.BarManagerAxis;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.BarManagerAxis;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.BarManagerAxis;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.BarManagerAxis;
            // 
            // Timer_RealTimeCheck
            // 
            this.Timer_RealTimeCheck.Interval = 1000;
            // 
            // XtraUserControlAxisBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "XtraUserControlAxisBase";
            ((System.ComponentModel.ISupportInitialize)(this.BarManagerAxis)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
