namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    ///     Eip data exchange setting.
    /// </summary>
    sealed partial class Form_DataExchangeSetting
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_DataExchangeSetting));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControlGeneralSetting = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControl12 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.lookUpEditConnection = new DevExpress.XtraEditors.LookUpEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.lookUpEditEdsCompare = new DevExpress.XtraEditors.LookUpEdit();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.checkEditIsEnable = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl6 = new DevExpress.XtraEditors.PanelControl();
            this.checkEditTag = new DevExpress.XtraEditors.CheckEdit();
            this.groupControlParameterSetting = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControl19 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.spinEditRpi = new DevExpress.XtraEditors.SpinEdit();
            this.checkUpdateRpiApplyToAll = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl15 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl16 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.lookUpEditMulticast = new DevExpress.XtraEditors.LookUpEdit();
            this.panelControl17 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl18 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.lookUpEditTimeout = new DevExpress.XtraEditors.LookUpEdit();
            this.checkUpdateCycleApplyToAll = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl20 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.lookUpEditTriggerMode = new DevExpress.XtraEditors.LookUpEdit();
            this.groupControlPathSetting = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.spinEditInputInstance = new DevExpress.XtraEditors.SpinEdit();
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.spinEditOutputInstance = new DevExpress.XtraEditors.SpinEdit();
            this.panelControl5 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.spinEditConfigureInstance = new DevExpress.XtraEditors.SpinEdit();
            this.tableLayoutPanelReadWriteArea = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControlRead = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControlLocalRead = new DevExpress.XtraEditors.PanelControl();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.pictureEditReadArrow = new DevExpress.XtraEditors.PictureEdit();
            this.panelControlRemoteRead = new DevExpress.XtraEditors.PanelControl();
            this.panelControlQuantityRead = new DevExpress.XtraEditors.PanelControl();
            this.groupControlWrite = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControlLocalWrite = new DevExpress.XtraEditors.PanelControl();
            this.tableLayoutPanel12 = new System.Windows.Forms.TableLayoutPanel();
            this.pictureEditWriteArrow = new DevExpress.XtraEditors.PictureEdit();
            this.panelControlRemoteWrite = new DevExpress.XtraEditors.PanelControl();
            this.panelControlQuantityWrite = new DevExpress.XtraEditors.PanelControl();
            this.panelParameter = new System.Windows.Forms.Panel();
            this.groupControlConfigData = new DevExpress.XtraEditors.GroupControl();
            this.labelControlConfigDataToolTip = new System.Windows.Forms.Label();
            this.treeListConfigData = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.TreeList_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeList_Value = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButtonDefault = new DevExpress.XtraEditors.SimpleButton();
            this.buttonOk = new DevExpress.XtraEditors.SimpleButton();
            this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlGeneralSetting)).BeginInit();
            this.groupControlGeneralSetting.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl12)).BeginInit();
            this.panelControl12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditConnection.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditEdsCompare.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditIsEnable.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl6)).BeginInit();
            this.panelControl6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTag.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlParameterSetting)).BeginInit();
            this.groupControlParameterSetting.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl19)).BeginInit();
            this.panelControl19.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditRpi.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkUpdateRpiApplyToAll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl15)).BeginInit();
            this.panelControl15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl16)).BeginInit();
            this.panelControl16.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditMulticast.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl17)).BeginInit();
            this.panelControl17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl18)).BeginInit();
            this.panelControl18.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkUpdateCycleApplyToAll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl20)).BeginInit();
            this.panelControl20.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditTriggerMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlPathSetting)).BeginInit();
            this.groupControlPathSetting.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditInputInstance.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            this.panelControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditOutputInstance.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).BeginInit();
            this.panelControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditConfigureInstance.Properties)).BeginInit();
            this.tableLayoutPanelReadWriteArea.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlRead)).BeginInit();
            this.groupControlRead.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlLocalRead)).BeginInit();
            this.tableLayoutPanel11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEditReadArrow.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlRemoteRead)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlQuantityRead)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlWrite)).BeginInit();
            this.groupControlWrite.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlLocalWrite)).BeginInit();
            this.tableLayoutPanel12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEditWriteArrow.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlRemoteWrite)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlQuantityWrite)).BeginInit();
            this.panelParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlConfigData)).BeginInit();
            this.groupControlConfigData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListConfigData)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanelReadWriteArea, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.groupControlGeneralSetting, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.groupControlParameterSetting, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.groupControlPathSetting, 2, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // groupControlGeneralSetting
            // 
            this.groupControlGeneralSetting.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.groupControlGeneralSetting, "groupControlGeneralSetting");
            this.groupControlGeneralSetting.Name = "groupControlGeneralSetting";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.panelControl12, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.panelControl1, 0, 3);
            this.tableLayoutPanel5.Controls.Add(this.panelControl2, 0, 5);
            this.tableLayoutPanel5.Controls.Add(this.panelControl6, 0, 7);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // panelControl12
            // 
            this.panelControl12.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl12.Controls.Add(this.labelControl10);
            this.panelControl12.Controls.Add(this.lookUpEditConnection);
            resources.ApplyResources(this.panelControl12, "panelControl12");
            this.panelControl12.Name = "panelControl12";
            // 
            // labelControl10
            // 
            resources.ApplyResources(this.labelControl10, "labelControl10");
            this.labelControl10.Name = "labelControl10";
            // 
            // lookUpEditConnection
            // 
            resources.ApplyResources(this.lookUpEditConnection, "lookUpEditConnection");
            this.lookUpEditConnection.Name = "lookUpEditConnection";
            this.lookUpEditConnection.Properties.Appearance.Options.UseTextOptions = true;
            this.lookUpEditConnection.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.lookUpEditEdsCompare);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // lookUpEditEdsCompare
            // 
            resources.ApplyResources(this.lookUpEditEdsCompare, "lookUpEditEdsCompare");
            this.lookUpEditEdsCompare.Name = "lookUpEditEdsCompare";
            this.lookUpEditEdsCompare.Properties.Appearance.Options.UseTextOptions = true;
            this.lookUpEditEdsCompare.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.checkEditIsEnable);
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // checkEditIsEnable
            // 
            resources.ApplyResources(this.checkEditIsEnable, "checkEditIsEnable");
            this.checkEditIsEnable.Name = "checkEditIsEnable";
            this.checkEditIsEnable.Properties.Caption = resources.GetString("checkEditIsEnable.Properties.Caption");
            // 
            // panelControl6
            // 
            this.panelControl6.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl6.Controls.Add(this.checkEditTag);
            resources.ApplyResources(this.panelControl6, "panelControl6");
            this.panelControl6.Name = "panelControl6";
            // 
            // checkEditTag
            // 
            resources.ApplyResources(this.checkEditTag, "checkEditTag");
            this.checkEditTag.Name = "checkEditTag";
            this.checkEditTag.Properties.Caption = resources.GetString("checkEditTag.Properties.Caption");
            // 
            // groupControlParameterSetting
            // 
            this.groupControlParameterSetting.Controls.Add(this.tableLayoutPanel8);
            resources.ApplyResources(this.groupControlParameterSetting, "groupControlParameterSetting");
            this.groupControlParameterSetting.Name = "groupControlParameterSetting";
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.panelControl19, 0, 1);
            this.tableLayoutPanel8.Controls.Add(this.panelControl15, 0, 3);
            this.tableLayoutPanel8.Controls.Add(this.panelControl17, 0, 5);
            this.tableLayoutPanel8.Controls.Add(this.panelControl20, 0, 7);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // panelControl19
            // 
            this.panelControl19.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl19.Controls.Add(this.labelControl2);
            this.panelControl19.Controls.Add(this.spinEditRpi);
            this.panelControl19.Controls.Add(this.checkUpdateRpiApplyToAll);
            resources.ApplyResources(this.panelControl19, "panelControl19");
            this.panelControl19.Name = "panelControl19";
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // spinEditRpi
            // 
            resources.ApplyResources(this.spinEditRpi, "spinEditRpi");
            this.spinEditRpi.Name = "spinEditRpi";
            this.spinEditRpi.Properties.Appearance.Options.UseTextOptions = true;
            this.spinEditRpi.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spinEditRpi.Properties.IsFloatValue = false;
            this.spinEditRpi.Properties.MaskSettings.Set("mask", "d");
            this.spinEditRpi.Properties.ValidateOnEnterKey = true;
            this.spinEditRpi.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SpinEditRpi_KeyDown);
            // 
            // checkUpdateRpiApplyToAll
            // 
            resources.ApplyResources(this.checkUpdateRpiApplyToAll, "checkUpdateRpiApplyToAll");
            this.checkUpdateRpiApplyToAll.Name = "checkUpdateRpiApplyToAll";
            this.checkUpdateRpiApplyToAll.Properties.Caption = resources.GetString("checkUpdateRpiApplyToAll.Properties.Caption");
            // 
            // panelControl15
            // 
            this.panelControl15.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl15.Controls.Add(this.panelControl16);
            resources.ApplyResources(this.panelControl15, "panelControl15");
            this.panelControl15.Name = "panelControl15";
            // 
            // panelControl16
            // 
            this.panelControl16.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl16.Controls.Add(this.labelControl7);
            this.panelControl16.Controls.Add(this.lookUpEditMulticast);
            resources.ApplyResources(this.panelControl16, "panelControl16");
            this.panelControl16.Name = "panelControl16";
            // 
            // labelControl7
            // 
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            // 
            // lookUpEditMulticast
            // 
            resources.ApplyResources(this.lookUpEditMulticast, "lookUpEditMulticast");
            this.lookUpEditMulticast.Name = "lookUpEditMulticast";
            this.lookUpEditMulticast.Properties.Appearance.Options.UseTextOptions = true;
            this.lookUpEditMulticast.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            // 
            // panelControl17
            // 
            this.panelControl17.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl17.Controls.Add(this.panelControl18);
            resources.ApplyResources(this.panelControl17, "panelControl17");
            this.panelControl17.Name = "panelControl17";
            // 
            // panelControl18
            // 
            this.panelControl18.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl18.Controls.Add(this.labelControl8);
            this.panelControl18.Controls.Add(this.lookUpEditTimeout);
            this.panelControl18.Controls.Add(this.checkUpdateCycleApplyToAll);
            resources.ApplyResources(this.panelControl18, "panelControl18");
            this.panelControl18.Name = "panelControl18";
            // 
            // labelControl8
            // 
            resources.ApplyResources(this.labelControl8, "labelControl8");
            this.labelControl8.Name = "labelControl8";
            // 
            // lookUpEditTimeout
            // 
            resources.ApplyResources(this.lookUpEditTimeout, "lookUpEditTimeout");
            this.lookUpEditTimeout.Name = "lookUpEditTimeout";
            this.lookUpEditTimeout.Properties.Appearance.Options.UseTextOptions = true;
            this.lookUpEditTimeout.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            // 
            // checkUpdateCycleApplyToAll
            // 
            resources.ApplyResources(this.checkUpdateCycleApplyToAll, "checkUpdateCycleApplyToAll");
            this.checkUpdateCycleApplyToAll.Name = "checkUpdateCycleApplyToAll";
            this.checkUpdateCycleApplyToAll.Properties.Caption = resources.GetString("checkUpdateCycleApplyToAll.Properties.Caption");
            // 
            // panelControl20
            // 
            this.panelControl20.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl20.Controls.Add(this.labelControl9);
            this.panelControl20.Controls.Add(this.lookUpEditTriggerMode);
            resources.ApplyResources(this.panelControl20, "panelControl20");
            this.panelControl20.Name = "panelControl20";
            // 
            // labelControl9
            // 
            resources.ApplyResources(this.labelControl9, "labelControl9");
            this.labelControl9.Name = "labelControl9";
            // 
            // lookUpEditTriggerMode
            // 
            resources.ApplyResources(this.lookUpEditTriggerMode, "lookUpEditTriggerMode");
            this.lookUpEditTriggerMode.Name = "lookUpEditTriggerMode";
            this.lookUpEditTriggerMode.Properties.Appearance.Options.UseTextOptions = true;
            this.lookUpEditTriggerMode.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            // 
            // groupControlPathSetting
            // 
            this.groupControlPathSetting.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.groupControlPathSetting, "groupControlPathSetting");
            this.groupControlPathSetting.Name = "groupControlPathSetting";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.panelControl3, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.panelControl4, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.panelControl5, 0, 5);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Controls.Add(this.labelControl3);
            this.panelControl3.Controls.Add(this.spinEditInputInstance);
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // labelControl3
            // 
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // spinEditInputInstance
            // 
            resources.ApplyResources(this.spinEditInputInstance, "spinEditInputInstance");
            this.spinEditInputInstance.Name = "spinEditInputInstance";
            this.spinEditInputInstance.Properties.Appearance.Options.UseTextOptions = true;
            this.spinEditInputInstance.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spinEditInputInstance.Properties.IsFloatValue = false;
            this.spinEditInputInstance.Properties.MaskSettings.Set("mask", "d");
            this.spinEditInputInstance.Properties.ValidateOnEnterKey = true;
            this.spinEditInputInstance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SpinEditInputInstance_KeyDown);
            // 
            // panelControl4
            // 
            this.panelControl4.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl4.Controls.Add(this.labelControl4);
            this.panelControl4.Controls.Add(this.spinEditOutputInstance);
            resources.ApplyResources(this.panelControl4, "panelControl4");
            this.panelControl4.Name = "panelControl4";
            // 
            // labelControl4
            // 
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            // 
            // spinEditOutputInstance
            // 
            resources.ApplyResources(this.spinEditOutputInstance, "spinEditOutputInstance");
            this.spinEditOutputInstance.Name = "spinEditOutputInstance";
            this.spinEditOutputInstance.Properties.Appearance.Options.UseTextOptions = true;
            this.spinEditOutputInstance.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spinEditOutputInstance.Properties.IsFloatValue = false;
            this.spinEditOutputInstance.Properties.MaskSettings.Set("mask", "d");
            this.spinEditOutputInstance.Properties.ValidateOnEnterKey = true;
            this.spinEditOutputInstance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SpinEditOutputInstance_KeyDown);
            // 
            // panelControl5
            // 
            this.panelControl5.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl5.Controls.Add(this.labelControl5);
            this.panelControl5.Controls.Add(this.spinEditConfigureInstance);
            resources.ApplyResources(this.panelControl5, "panelControl5");
            this.panelControl5.Name = "panelControl5";
            // 
            // labelControl5
            // 
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // spinEditConfigureInstance
            // 
            resources.ApplyResources(this.spinEditConfigureInstance, "spinEditConfigureInstance");
            this.spinEditConfigureInstance.Name = "spinEditConfigureInstance";
            this.spinEditConfigureInstance.Properties.Appearance.Options.UseTextOptions = true;
            this.spinEditConfigureInstance.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spinEditConfigureInstance.Properties.IsFloatValue = false;
            this.spinEditConfigureInstance.Properties.MaskSettings.Set("mask", "d");
            this.spinEditConfigureInstance.Properties.ValidateOnEnterKey = true;
            this.spinEditConfigureInstance.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SpinEditConfigureInstance_KeyDown);
            // 
            // tableLayoutPanelReadWriteArea
            // 
            resources.ApplyResources(this.tableLayoutPanelReadWriteArea, "tableLayoutPanelReadWriteArea");
            this.tableLayoutPanelReadWriteArea.Controls.Add(this.tableLayoutPanel10, 0, 0);
            this.tableLayoutPanelReadWriteArea.Controls.Add(this.panelParameter, 1, 0);
            this.tableLayoutPanelReadWriteArea.Name = "tableLayoutPanelReadWriteArea";
            // 
            // tableLayoutPanel10
            // 
            resources.ApplyResources(this.tableLayoutPanel10, "tableLayoutPanel10");
            this.tableLayoutPanel10.Controls.Add(this.groupControlRead, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this.groupControlWrite, 0, 1);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            // 
            // groupControlRead
            // 
            this.groupControlRead.Controls.Add(this.tableLayoutPanel6);
            resources.ApplyResources(this.groupControlRead, "groupControlRead");
            this.groupControlRead.Name = "groupControlRead";
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.panelControlLocalRead, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.tableLayoutPanel11, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.panelControlRemoteRead, 2, 0);
            this.tableLayoutPanel6.Controls.Add(this.panelControlQuantityRead, 3, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // panelControlLocalRead
            // 
            this.panelControlLocalRead.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControlLocalRead, "panelControlLocalRead");
            this.panelControlLocalRead.Name = "panelControlLocalRead";
            // 
            // tableLayoutPanel11
            // 
            resources.ApplyResources(this.tableLayoutPanel11, "tableLayoutPanel11");
            this.tableLayoutPanel11.Controls.Add(this.pictureEditReadArrow, 0, 1);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            // 
            // pictureEditReadArrow
            // 
            resources.ApplyResources(this.pictureEditReadArrow, "pictureEditReadArrow");
            this.pictureEditReadArrow.EditValue = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.arrow_left_dark_76x76;
            this.pictureEditReadArrow.Name = "pictureEditReadArrow";
            this.pictureEditReadArrow.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureEditReadArrow.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            this.pictureEditReadArrow.Properties.ShowMenu = false;
            this.pictureEditReadArrow.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            // 
            // panelControlRemoteRead
            // 
            this.panelControlRemoteRead.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControlRemoteRead, "panelControlRemoteRead");
            this.panelControlRemoteRead.Name = "panelControlRemoteRead";
            // 
            // panelControlQuantityRead
            // 
            this.panelControlQuantityRead.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControlQuantityRead, "panelControlQuantityRead");
            this.panelControlQuantityRead.Name = "panelControlQuantityRead";
            // 
            // groupControlWrite
            // 
            this.groupControlWrite.Controls.Add(this.tableLayoutPanel7);
            resources.ApplyResources(this.groupControlWrite, "groupControlWrite");
            this.groupControlWrite.Name = "groupControlWrite";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.panelControlLocalWrite, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.tableLayoutPanel12, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.panelControlRemoteWrite, 2, 0);
            this.tableLayoutPanel7.Controls.Add(this.panelControlQuantityWrite, 3, 0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // panelControlLocalWrite
            // 
            this.panelControlLocalWrite.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControlLocalWrite, "panelControlLocalWrite");
            this.panelControlLocalWrite.Name = "panelControlLocalWrite";
            // 
            // tableLayoutPanel12
            // 
            resources.ApplyResources(this.tableLayoutPanel12, "tableLayoutPanel12");
            this.tableLayoutPanel12.Controls.Add(this.pictureEditWriteArrow, 0, 1);
            this.tableLayoutPanel12.Name = "tableLayoutPanel12";
            // 
            // pictureEditWriteArrow
            // 
            resources.ApplyResources(this.pictureEditWriteArrow, "pictureEditWriteArrow");
            this.pictureEditWriteArrow.EditValue = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.arrow_right_dark_76x76;
            this.pictureEditWriteArrow.Name = "pictureEditWriteArrow";
            this.pictureEditWriteArrow.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureEditWriteArrow.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            this.pictureEditWriteArrow.Properties.ShowMenu = false;
            this.pictureEditWriteArrow.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            // 
            // panelControlRemoteWrite
            // 
            this.panelControlRemoteWrite.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControlRemoteWrite, "panelControlRemoteWrite");
            this.panelControlRemoteWrite.Name = "panelControlRemoteWrite";
            // 
            // panelControlQuantityWrite
            // 
            this.panelControlQuantityWrite.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControlQuantityWrite, "panelControlQuantityWrite");
            this.panelControlQuantityWrite.Name = "panelControlQuantityWrite";
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.groupControlConfigData);
            resources.ApplyResources(this.panelParameter, "panelParameter");
            this.panelParameter.Name = "panelParameter";
            // 
            // groupControlConfigData
            // 
            this.groupControlConfigData.Controls.Add(this.labelControlConfigDataToolTip);
            this.groupControlConfigData.Controls.Add(this.treeListConfigData);
            resources.ApplyResources(this.groupControlConfigData, "groupControlConfigData");
            this.groupControlConfigData.Name = "groupControlConfigData";
            // 
            // labelControlConfigDataToolTip
            // 
            resources.ApplyResources(this.labelControlConfigDataToolTip, "labelControlConfigDataToolTip");
            this.labelControlConfigDataToolTip.BackColor = System.Drawing.Color.Transparent;
            this.labelControlConfigDataToolTip.Name = "labelControlConfigDataToolTip";
            // 
            // treeListConfigData
            // 
            this.treeListConfigData.AlwaysExpanded = false;
            this.treeListConfigData.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.TreeList_Name,
            this.TreeList_Value});
            resources.ApplyResources(this.treeListConfigData, "treeListConfigData");
            this.treeListConfigData.Name = "treeListConfigData";
            this.treeListConfigData.OptionsBehavior.SmartMouseHover = false;
            this.treeListConfigData.OptionsCustomization.AllowColumnMoving = false;
            this.treeListConfigData.OptionsCustomization.AllowFilter = false;
            this.treeListConfigData.OptionsCustomization.AllowSort = false;
            this.treeListConfigData.OptionsFind.AllowFindPanel = false;
            this.treeListConfigData.OptionsMenu.EnableColumnMenu = false;
            this.treeListConfigData.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListConfigData.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListConfigData.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListConfigData.OptionsView.ShowRoot = false;
            this.treeListConfigData.TabStop = false;
            this.treeListConfigData.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeListConfigData.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeListConfigData_CustomNodeCellEdit);
            this.treeListConfigData.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListConfigData_NodeCellStyle);
            this.treeListConfigData.ShownEditor += new System.EventHandler(this.TreeListConfigData_ShownEditor);
            this.treeListConfigData.CustomDrawNodeIndicator += new DevExpress.XtraTreeList.CustomDrawNodeIndicatorEventHandler(this.TreeListConfigData_CustomDrawNodeIndicator);
            this.treeListConfigData.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeListConfigData_CustomDrawNodeCell);
            this.treeListConfigData.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListConfigData_ShowingEditor);
            // 
            // TreeList_Name
            // 
            this.TreeList_Name.AppearanceHeader.Options.UseTextOptions = true;
            this.TreeList_Name.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.TreeList_Name.FieldName = "Name";
            this.TreeList_Name.Name = "TreeList_Name";
            this.TreeList_Name.OptionsColumn.ReadOnly = true;
            resources.ApplyResources(this.TreeList_Name, "TreeList_Name");
            // 
            // TreeList_Value
            // 
            this.TreeList_Value.AppearanceHeader.Options.UseTextOptions = true;
            this.TreeList_Value.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.TreeList_Value.FieldName = "Value";
            this.TreeList_Value.Name = "TreeList_Value";
            resources.ApplyResources(this.TreeList_Value, "TreeList_Value");
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.simpleButtonDefault, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.buttonOk, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.buttonCancel, 5, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // simpleButtonDefault
            // 
            resources.ApplyResources(this.simpleButtonDefault, "simpleButtonDefault");
            this.simpleButtonDefault.Name = "simpleButtonDefault";
            this.simpleButtonDefault.Click += new System.EventHandler(this.SimpleButtonDefault_Click);
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.ButtonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // popupMenu1
            // 
            this.popupMenu1.Name = "popupMenu1";
            // 
            // Form_DataExchangeSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("Form_DataExchangeSetting.IconOptions.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_DataExchangeSetting";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_DataExchangeSetting_FormClosing);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlGeneralSetting)).EndInit();
            this.groupControlGeneralSetting.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl12)).EndInit();
            this.panelControl12.ResumeLayout(false);
            this.panelControl12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditConnection.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditEdsCompare.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditIsEnable.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl6)).EndInit();
            this.panelControl6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTag.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlParameterSetting)).EndInit();
            this.groupControlParameterSetting.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl19)).EndInit();
            this.panelControl19.ResumeLayout(false);
            this.panelControl19.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditRpi.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkUpdateRpiApplyToAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl15)).EndInit();
            this.panelControl15.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl16)).EndInit();
            this.panelControl16.ResumeLayout(false);
            this.panelControl16.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditMulticast.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl17)).EndInit();
            this.panelControl17.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl18)).EndInit();
            this.panelControl18.ResumeLayout(false);
            this.panelControl18.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkUpdateCycleApplyToAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl20)).EndInit();
            this.panelControl20.ResumeLayout(false);
            this.panelControl20.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditTriggerMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlPathSetting)).EndInit();
            this.groupControlPathSetting.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.panelControl3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditInputInstance.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            this.panelControl4.ResumeLayout(false);
            this.panelControl4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditOutputInstance.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).EndInit();
            this.panelControl5.ResumeLayout(false);
            this.panelControl5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditConfigureInstance.Properties)).EndInit();
            this.tableLayoutPanelReadWriteArea.ResumeLayout(false);
            this.tableLayoutPanel10.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlRead)).EndInit();
            this.groupControlRead.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControlLocalRead)).EndInit();
            this.tableLayoutPanel11.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureEditReadArrow.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlRemoteRead)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlQuantityRead)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlWrite)).EndInit();
            this.groupControlWrite.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControlLocalWrite)).EndInit();
            this.tableLayoutPanel12.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureEditWriteArrow.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlRemoteWrite)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlQuantityWrite)).EndInit();
            this.panelParameter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlConfigData)).EndInit();
            this.groupControlConfigData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListConfigData)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.SimpleButton buttonOk;
        private DevExpress.XtraEditors.SimpleButton buttonCancel;
        private DevExpress.XtraEditors.GroupControl groupControlRead;
        private DevExpress.XtraEditors.GroupControl groupControlWrite;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.GroupControl groupControlGeneralSetting;
        private DevExpress.XtraEditors.GroupControl groupControlPathSetting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.PanelControl panelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.PanelControl panelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private DevExpress.XtraEditors.PanelControl panelControlLocalWrite;
        private DevExpress.XtraEditors.PanelControl panelControlRemoteWrite;
        private DevExpress.XtraEditors.PanelControl panelControlQuantityWrite;
        private DevExpress.XtraEditors.PanelControl panelControlLocalRead;
        private DevExpress.XtraEditors.PanelControl panelControlRemoteRead;
        private DevExpress.XtraEditors.PanelControl panelControlQuantityRead;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl12;
        private DevExpress.XtraEditors.SpinEdit spinEditInputInstance;
        private DevExpress.XtraEditors.SpinEdit spinEditOutputInstance;
        private DevExpress.XtraEditors.SpinEdit spinEditConfigureInstance;
        private DevExpress.XtraEditors.GroupControl groupControlParameterSetting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private DevExpress.XtraEditors.PanelControl panelControl15;
        private DevExpress.XtraEditors.PanelControl panelControl16;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditMulticast;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.PanelControl panelControl17;
        private DevExpress.XtraEditors.PanelControl panelControl18;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditTimeout;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.PanelControl panelControl19;
        private DevExpress.XtraEditors.SpinEdit spinEditRpi;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl20;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditTriggerMode;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelReadWriteArea;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private DevExpress.XtraEditors.GroupControl groupControlConfigData;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeListConfigData;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeList_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeList_Value;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditEdsCompare;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditConnection;
        private DevExpress.XtraEditors.SimpleButton simpleButtonDefault;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.CheckEdit checkEditIsEnable;
        private DevExpress.XtraEditors.PanelControl panelControl6;
        private DevExpress.XtraEditors.CheckEdit checkEditTag;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel12;
        private System.Windows.Forms.Label labelControlConfigDataToolTip;
        private DevExpress.XtraEditors.CheckEdit checkUpdateCycleApplyToAll;
        private DevExpress.XtraEditors.CheckEdit checkUpdateRpiApplyToAll;
        private System.Windows.Forms.Panel panelParameter;
        private DevExpress.XtraEditors.PictureEdit pictureEditReadArrow;
        private DevExpress.XtraEditors.PictureEdit pictureEditWriteArrow;
    }
}
