/*
 * Shows device usage rows in a DevExpress tree list with description, X, Y and D address, and
 * address-conflict columns, each bound by field name to the view controller's ViewModelList. The
 * designer setup turns off sorting, filtering, column moving and menus and makes every column
 * read-only; UpdateFocus then turns sorting on and sets the data source. A CustomNodeCellEdit
 * handler swaps in a word-wrapping memo editor for D address cells whose text spans several lines.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;

namespace Obledex.Diagram.Base.DeviceView.Forms.DeviceUsageStatistics
{
    /// <summary> Device Usage List</summary>
    internal partial class UserControl_DeviceUsageList : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// One memo editor is shared by every multi-line D address cell; AutoHeight lets the row
        /// grow to fit the lines.
        /// </summary>
        private readonly RepositoryItemMemoEdit _multilineEdit;

        public UserControl_DeviceUsageList()
        {
            this.InitializeComponent();
            // Subscribed after InitializeComponent because treeList is created there.
            this.treeList.CustomNodeCellEdit += this.MyRestrictTreeList1_CustomNodeCellEdit;

            this._multilineEdit = new RepositoryItemMemoEdit
            {
                AutoHeight = true,
                WordWrap = true,
            };
        }

        public void UpdateFocus(UserControl_DeviceUsageList_ViewController vc)
        {
            this.treeList.OptionsCustomization.AllowSort = true;

            // Each call replaces the whole data source with the controller's list.
            this.treeList.DataSource = vc.ViewModelList;
        }

        private void MyRestrictTreeList1_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            // Nodes whose record isn't a UserControl_DeviceUsageList_ViewModel keep the default
            // editor.
            if (!(this.treeList.GetDataRecordByNode(e.Node) is UserControl_DeviceUsageList_ViewModel _data))
            {
                return;
            }

            // "AddressD" must match the FieldName set in InitializeComponent; other columns and
            // blank values keep the default editor.
            if (e.Column.FieldName != "AddressD" || string.IsNullOrWhiteSpace(_data.AddressD) == true)
            {
                return;
            }

            // Compares against Environment.NewLine, which is "\r\n" on Windows, so text broken
            // only by "\n" stays on the default editor.
            if (_data.AddressD.Contains(System.Environment.NewLine))
            {
                //當資料內容有換行字元時，RestrictTreeList會自動會顯示多行設定，所以不要等於null
                e.RepositoryItem = this._multilineEdit;
            }
        }
    }

    partial class UserControl_DeviceUsageList
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnDescription;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnAddressX;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnAddressY;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnAddressD;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnAddressConflict;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Windows Form Designer 產生的程式碼
        /// </summary>
        private void InitializeComponent()
        {
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumnDescription = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnAddressX = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnAddressY = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnAddressD = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnAddressConflict = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            this.SuspendLayout();
            // 
            // treeList
            // 
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnDescription,
            this.treeListColumnAddressX,
            this.treeListColumnAddressY,
            this.treeListColumnAddressD,
            this.treeListColumnAddressConflict});
            this.treeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList.Location = new System.Drawing.Point(0, 0);
            this.treeList.Name = "myRestrictTreeList1";
            this.treeList.OptionsBehavior.SmartMouseHover = false;
            this.treeList.OptionsCustomization.AllowColumnMoving = false;
            this.treeList.OptionsCustomization.AllowFilter = false;
            this.treeList.OptionsCustomization.AllowSort = false;
            this.treeList.OptionsFind.AllowFindPanel = false;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeList.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeList.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.False;
            this.treeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeList.RowHeight = 30;
            this.treeList.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowAlways;
            this.treeList.Size = new System.Drawing.Size(438, 400);
            this.treeList.TabIndex = 0;
            this.treeList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.True;
            // 
            // treeListColumnDescription
            // 
            this.treeListColumnDescription.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnDescription.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnDescription.Caption = "Description";
            this.treeListColumnDescription.FieldName = "Description";
            this.treeListColumnDescription.Name = "treeListColumnDescription";
            this.treeListColumnDescription.OptionsColumn.AllowEdit = false;
            this.treeListColumnDescription.OptionsColumn.ReadOnly = true;
            this.treeListColumnDescription.Visible = true;
            this.treeListColumnDescription.VisibleIndex = 0;
            // 
            // treeListColumnAddressX
            // 
            this.treeListColumnAddressX.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnAddressX.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnAddressX.Caption = "X Address";
            this.treeListColumnAddressX.FieldName = "AddressX";
            this.treeListColumnAddressX.Name = "treeListColumnAddressX";
            this.treeListColumnAddressX.OptionsColumn.AllowEdit = false;
            this.treeListColumnAddressX.OptionsColumn.ReadOnly = true;
            this.treeListColumnAddressX.Visible = true;
            this.treeListColumnAddressX.VisibleIndex = 1;
            // 
            // treeListColumnAddressY
            // 
            this.treeListColumnAddressY.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnAddressY.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnAddressY.Caption = "Y Address";
            this.treeListColumnAddressY.FieldName = "AddressY";
            this.treeListColumnAddressY.Name = "treeListColumnAddressY";
            this.treeListColumnAddressY.OptionsColumn.AllowEdit = false;
            this.treeListColumnAddressY.OptionsColumn.ReadOnly = true;
            this.treeListColumnAddressY.Visible = true;
            this.treeListColumnAddressY.VisibleIndex = 2;
            // 
            // treeListColumnAddressD
            // 
            this.treeListColumnAddressD.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnAddressD.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnAddressD.Caption = "D Address";
            this.treeListColumnAddressD.FieldName = "AddressD";
            this.treeListColumnAddressD.Name = "treeListColumnAddressD";
            this.treeListColumnAddressD.OptionsColumn.AllowEdit = false;
            this.treeListColumnAddressD.OptionsColumn.ReadOnly = true;
            this.treeListColumnAddressD.Visible = true;
            this.treeListColumnAddressD.VisibleIndex = 3;
            // 
            // treeListColumnAddressConflict
            // 
            this.treeListColumnAddressConflict.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnAddressConflict.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnAddressConflict.Caption = "Conflict?";
            this.treeListColumnAddressConflict.FieldName = "IsAddressConflict";
            this.treeListColumnAddressConflict.Name = "treeListColumnAddressConflict";
            this.treeListColumnAddressConflict.OptionsColumn.AllowEdit = false;
            this.treeListColumnAddressConflict.OptionsColumn.ReadOnly = true;
            this.treeListColumnAddressConflict.Visible = true;
            this.treeListColumnAddressConflict.VisibleIndex = 4;
            // 
            // UserControl_DeviceUsageList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeList);
            this.Name = "UserControl_DeviceUsageList";
            this.Size = new System.Drawing.Size(438, 400);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
