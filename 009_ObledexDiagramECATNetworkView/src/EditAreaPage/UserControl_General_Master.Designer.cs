namespace Obledex.Diagram.ECAT.NetworkView.EditAreaPage
{
    using System.ComponentModel;
    using DevExpress.Utils;
    using DevExpress.Utils.Layout;
    using DevExpress.XtraEditors;


    partial class UserControl_General_Master
    {
        private IContainer components = null;

        private TablePanel tablePanelMain;
        private LabelControl labelControl4;
        private LabelControl labelControlCycleTime;
        private LabelControl labelControl2;
        private LookUpEdit lookUpEditCycleTime;
        private LabelControl labelControlModelName;
        private CheckEdit checkEditDownloadNotify;
        private MemoEdit memoEditComment;
        private LabelControl labelControl5;
        private SimpleButton simpleButtonChangeMasterDevice;
        private LabelControl labelControlSelectMasterNode;

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改此方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_General_Master));
            this.tablePanelMain = new DevExpress.Utils.Layout.TablePanel();
            this.simpleButtonChangeMasterDevice = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlSelectMasterNode = new DevExpress.XtraEditors.LabelControl();
            this.memoEditComment = new DevExpress.XtraEditors.MemoEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.lookUpEditCycleTime = new DevExpress.XtraEditors.LookUpEdit();
            this.labelControlModelName = new DevExpress.XtraEditors.LabelControl();
            this.checkEditDownloadNotify = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControlCycleTime = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanelMain)).BeginInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)(this.tablePanelMain)).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditComment.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditCycleTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditDownloadNotify.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tablePanelMain
            // 
            this.tablePanelMain.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 5F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 35.39F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 118F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 400F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 37.4F)});
            this.tablePanelMain.Controls.Add(this.simpleButtonChangeMasterDevice);
            this.tablePanelMain.Controls.Add(this.labelControlSelectMasterNode);
            this.tablePanelMain.Controls.Add(this.memoEditComment);
            this.tablePanelMain.Controls.Add(this.labelControl5);
            this.tablePanelMain.Controls.Add(this.lookUpEditCycleTime);
            this.tablePanelMain.Controls.Add(this.labelControlModelName);
            this.tablePanelMain.Controls.Add(this.checkEditDownloadNotify);
            this.tablePanelMain.Controls.Add(this.labelControl4);
            this.tablePanelMain.Controls.Add(this.labelControlCycleTime);
            this.tablePanelMain.Controls.Add(this.labelControl2);
            resources.ApplyResources(this.tablePanelMain, "tablePanelMain");
            this.tablePanelMain.Name = "tablePanelMain";
            this.tablePanelMain.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 32F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 38F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 26F)});
            // 
            // simpleButtonChangeMasterDevice
            // 
            this.tablePanelMain.SetColumn(this.simpleButtonChangeMasterDevice, 4);
            resources.ApplyResources(this.simpleButtonChangeMasterDevice, "simpleButtonChangeMasterDevice");
            this.simpleButtonChangeMasterDevice.Name = "simpleButtonChangeMasterDevice";
            this.tablePanelMain.SetRow(this.simpleButtonChangeMasterDevice, 4);
            this.simpleButtonChangeMasterDevice.Click += new System.EventHandler(this.SimpleButtonChangeMasterDevice_Click);
            // 
            // labelControlSelectMasterNode
            // 
            this.tablePanelMain.SetColumn(this.labelControlSelectMasterNode, 2);
            resources.ApplyResources(this.labelControlSelectMasterNode, "labelControlSelectMasterNode");
            this.labelControlSelectMasterNode.Name = "labelControlSelectMasterNode";
            this.tablePanelMain.SetRow(this.labelControlSelectMasterNode, 4);
            // 
            // memoEditComment
            // 
            this.tablePanelMain.SetColumn(this.memoEditComment, 7);
            this.tablePanelMain.SetColumnSpan(this.memoEditComment, 2);
            resources.ApplyResources(this.memoEditComment, "memoEditComment");
            this.memoEditComment.Name = "memoEditComment";
            this.tablePanelMain.SetRow(this.memoEditComment, 3);
            this.tablePanelMain.SetRowSpan(this.memoEditComment, 3);
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl5.Appearance.Font")));
            this.labelControl5.Appearance.Options.UseFont = true;
            this.tablePanelMain.SetColumn(this.labelControl5, 6);
            this.tablePanelMain.SetColumnSpan(this.labelControl5, 2);
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            this.tablePanelMain.SetRow(this.labelControl5, 2);
            // 
            // lookUpEditCycleTime
            // 
            this.tablePanelMain.SetColumn(this.lookUpEditCycleTime, 4);
            resources.ApplyResources(this.lookUpEditCycleTime, "lookUpEditCycleTime");
            this.lookUpEditCycleTime.Name = "lookUpEditCycleTime";
            this.lookUpEditCycleTime.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditCycleTime.Properties.Buttons"))))});
            this.lookUpEditCycleTime.Properties.NullText = resources.GetString("lookUpEditCycleTime.Properties.NullText");
            this.tablePanelMain.SetRow(this.lookUpEditCycleTime, 3);
            // 
            // labelControlModelName
            // 
            this.tablePanelMain.SetColumn(this.labelControlModelName, 4);
            resources.ApplyResources(this.labelControlModelName, "labelControlModelName");
            this.labelControlModelName.Name = "labelControlModelName";
            this.tablePanelMain.SetRow(this.labelControlModelName, 2);
            // 
            // checkEditDownloadNotify
            // 
            this.tablePanelMain.SetColumn(this.checkEditDownloadNotify, 6);
            this.tablePanelMain.SetColumnSpan(this.checkEditDownloadNotify, 3);
            resources.ApplyResources(this.checkEditDownloadNotify, "checkEditDownloadNotify");
            this.checkEditDownloadNotify.Name = "checkEditDownloadNotify";
            this.checkEditDownloadNotify.Properties.Caption = resources.GetString("checkEditDownloadNotify.Properties.Caption");
            this.tablePanelMain.SetRow(this.checkEditDownloadNotify, 1);
            this.checkEditDownloadNotify.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.CheckEditDownloadNotify_EditValueChanging);
            // 
            // labelControl4
            // 
            this.tablePanelMain.SetColumn(this.labelControl4, 2);
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            this.tablePanelMain.SetRow(this.labelControl4, 2);
            // 
            // labelControlCycleTime
            // 
            this.tablePanelMain.SetColumn(this.labelControlCycleTime, 2);
            resources.ApplyResources(this.labelControlCycleTime, "labelControlCycleTime");
            this.labelControlCycleTime.Name = "labelControlCycleTime";
            this.tablePanelMain.SetRow(this.labelControlCycleTime, 3);
            // 
            // labelControl2
            // 
            this.tablePanelMain.SetColumn(this.labelControl2, 2);
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            this.tablePanelMain.SetRow(this.labelControl2, 1);
            // 
            // UserControl_General_Master
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tablePanelMain);
            this.Name = "UserControl_General_Master";
            this.Load += new System.EventHandler(this.UserControl_General_Master_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanelMain)).EndInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)(this.tablePanelMain)).ResumeLayout(false);
            this.tablePanelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditComment.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditCycleTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditDownloadNotify.Properties)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
