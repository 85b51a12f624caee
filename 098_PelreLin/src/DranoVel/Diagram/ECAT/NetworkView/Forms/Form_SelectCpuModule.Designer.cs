#pragma warning disable 1591
#pragma warning disable CS0635 // 屬性 (XtraSerializable.PreviewSurfaces) XML 註解有無效字元 '
#pragma warning disable CS0618 // 類型或成員已淘汰
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms
{
    partial class Form_SelectCpuModule
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_SelectCpuModule));
            this.tablePanel = new DevExpress.Utils.Layout.TablePanel();
            this.simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
            this.myRestrictTreeList = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.ModuleName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.Bid = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.Sid = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel)).BeginInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)(this.tablePanel)).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.myRestrictTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // tablePanel
            // 
            this.tablePanel.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 84F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tablePanel.Controls.Add(this.simpleButtonOk);
            this.tablePanel.Controls.Add(this.myRestrictTreeList);
            resources.ApplyResources(this.tablePanel, "tablePanel");
            this.tablePanel.Name = "tablePanel";
            this.tablePanel.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 228F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 28F)});
            this.tablePanel.SetColumn(this.simpleButtonOk, 1);
            resources.ApplyResources(this.simpleButtonOk, "simpleButtonOk");
            this.simpleButtonOk.Name = "simpleButtonOk";
            this.tablePanel.SetRow(this.simpleButtonOk, 1);
            this.simpleButtonOk.Click += new System.EventHandler(this.SimpleButtonOk_Click);
            // 
            // myRestrictTreeList
            // 
            this.myRestrictTreeList.AlwaysExpanded = false;
            this.tablePanel.SetColumn(this.myRestrictTreeList, 0);
            this.myRestrictTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.ModuleName,
            this.Bid,
            this.Sid});
            this.tablePanel.SetColumnSpan(this.myRestrictTreeList, 3);
            resources.ApplyResources(this.myRestrictTreeList, "myRestrictTreeList");
            this.myRestrictTreeList.Name = "myRestrictTreeList";
            this.myRestrictTreeList.OptionsBehavior.SmartMouseHover = false;
            this.myRestrictTreeList.OptionsCustomization.AllowColumnMoving = false;
            this.myRestrictTreeList.OptionsCustomization.AllowFilter = false;
            this.myRestrictTreeList.OptionsCustomization.AllowSort = false;
            this.myRestrictTreeList.OptionsFind.AllowFindPanel = false;
            this.myRestrictTreeList.OptionsMenu.EnableColumnMenu = false;
            this.myRestrictTreeList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.myRestrictTreeList.OptionsMenu.ShowExpandCollapseItems = false;
            this.myRestrictTreeList.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.False;
            this.myRestrictTreeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.myRestrictTreeList.OptionsView.ShowRoot = false;
            this.tablePanel.SetRow(this.myRestrictTreeList, 0);
            this.myRestrictTreeList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.True;
            this.myRestrictTreeList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.MyRestrictTreeList_NodeCellStyle);
            this.myRestrictTreeList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MyRestrictTreeList_MouseClick);
            // 
            // ModuleName
            // 
            this.ModuleName.AppearanceHeader.Options.UseTextOptions = true;
            this.ModuleName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.ModuleName, "ModuleName");
            this.ModuleName.FieldName = "ModuleName";
            this.ModuleName.Name = "ModuleName";
            // 
            // Bid
            // 
            this.Bid.AppearanceCell.Options.UseTextOptions = true;
            this.Bid.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Bid.AppearanceHeader.Options.UseTextOptions = true;
            this.Bid.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.Bid, "Bid");
            this.Bid.FieldName = "Bid";
            this.Bid.Name = "Bid";
            // 
            // Sid
            // 
            this.Sid.AppearanceHeader.Options.UseTextOptions = true;
            this.Sid.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.Sid, "Sid");
            this.Sid.FieldName = "Sid";
            this.Sid.Name = "Sid";
            // 
            // Form_SelectCpuModule
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tablePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("Form_SelectCpuModule.IconOptions.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_SelectCpuModule";
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel)).EndInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)(this.tablePanel)).ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.myRestrictTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevExpress.Utils.Layout.TablePanel tablePanel;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOk;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList myRestrictTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn ModuleName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn Bid;
        private DevExpress.XtraTreeList.Columns.TreeListColumn Sid;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
    }
}
