// Adapted from 009 (./EditAreaPage/UserControl_DistributedClocks.Designer.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage
{
  partial class UserControl_DistributedClocks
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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_DistributedClocks));
            this.tablePanelMain = new DevExpress.Utils.Layout.TablePanel();
            this.labelControlCycleTime = new DevExpress.XtraEditors.LabelControl();
            this.lookUpEditOperationMode = new DevExpress.XtraEditors.LookUpEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanelMain)).BeginInit();
            this.tablePanelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditOperationMode.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tablePanelMain
            // 
            this.tablePanelMain.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 46.56F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 170F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 11.93F)});
            this.tablePanelMain.Controls.Add(this.labelControlCycleTime);
            this.tablePanelMain.Controls.Add(this.lookUpEditOperationMode);
            this.tablePanelMain.Controls.Add(this.labelControl3);
            this.tablePanelMain.Controls.Add(this.labelControl2);
            resources.ApplyResources(this.tablePanelMain, "tablePanelMain");
            this.tablePanelMain.Name = "tablePanelMain";
            this.tablePanelMain.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // labelControlCycleTime
            // 
            this.tablePanelMain.SetColumn(this.labelControlCycleTime, 3);
            resources.ApplyResources(this.labelControlCycleTime, "labelControlCycleTime");
            this.labelControlCycleTime.Name = "labelControlCycleTime";
            this.tablePanelMain.SetRow(this.labelControlCycleTime, 2);
            // 
            // lookUpEditOperationMode
            // 
            this.tablePanelMain.SetColumn(this.lookUpEditOperationMode, 3);
            resources.ApplyResources(this.lookUpEditOperationMode, "lookUpEditOperationMode");
            this.lookUpEditOperationMode.Name = "lookUpEditOperationMode";
            this.lookUpEditOperationMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditOperationMode.Properties.Buttons"))))});
            this.lookUpEditOperationMode.Properties.NullText = resources.GetString("lookUpEditOperationMode.Properties.NullText");
            this.tablePanelMain.SetRow(this.lookUpEditOperationMode, 1);
            this.lookUpEditOperationMode.EditValueChanged += new System.EventHandler(this.LookUpEditOperationMode_EditValueChanged);
            // 
            // labelControl3
            // 
            this.tablePanelMain.SetColumn(this.labelControl3, 1);
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            this.tablePanelMain.SetRow(this.labelControl3, 2);
            // 
            // labelControl2
            // 
            this.tablePanelMain.SetColumn(this.labelControl2, 1);
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            this.tablePanelMain.SetRow(this.labelControl2, 1);
            // 
            // UserControl_DistributedClocks
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tablePanelMain);
            this.Name = "UserControl_DistributedClocks";
            this.Load += new System.EventHandler(this.UserControl_DistributedClocks_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanelMain)).EndInit();
            this.tablePanelMain.ResumeLayout(false);
            this.tablePanelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditOperationMode.Properties)).EndInit();
            this.ResumeLayout(false);

    }
    #endregion

    private SolsaVel.ProjectFile.V0008.BuildingBlock _currentFocusBuildingBlock;
    private PelreLin.DranoVel.Network.EtherCAT.Network _network;
    private DevExpress.Utils.Layout.TablePanel tablePanelMain;
    private DevExpress.XtraEditors.LookUpEdit lookUpEditOperationMode;
    private DevExpress.XtraEditors.LabelControl labelControl3;
    private DevExpress.XtraEditors.LabelControl labelControl2;
    private DevExpress.XtraEditors.LabelControl labelControlCycleTime;
  }
}
