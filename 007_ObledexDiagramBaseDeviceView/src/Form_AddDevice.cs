/*
 * A dialog that shows a product tree from the view controller and hands the chosen node to the
 * controller's add callback. The constructor binds the tree's data source and sets the title. Each
 * focus change calls ShowDeviceDescription, which shows a picture and description only for model
 * nodes. Double-click, Enter and the positive button all go through TryAddSelectedDevice. That
 * method resolves the node, asks CheckCanAddDevice, then invokes OnAddDevice. The search control
 * filters the tree, and _isFilterSearch stops that filtering from moving the focus.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Obledex.Diagram.Base.DeviceView.Form;
using Obledex.Diagram.Base.DeviceView.ProductList;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.Base.DeviceView
{
    /// <summary>
    /// 加入裝置
    /// </summary>
    public sealed class Form_AddDevice : MyRestoreXtraForm
    {
        /// <summary>
        /// Supplies the tree data, the title, the add check and the add callback; it is set once in
        /// the constructor.
        /// </summary>
        private readonly Form_AddDevice_ViewController _viewController;
        /// <summary>
        /// Set to true on each search text change and reset on the next BeforeFocusNode, so only
        /// the first focus attempt after an edit is checked.
        /// </summary>
        private bool _isFilterSearch;

        /// <summary>
        /// Container that owns barManager, which is created with it; Dispose releases it.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private SimpleButton buttonPositive;
        private SimpleButton buttonNegative;
        private XtraScrollableControl xtraScrollableControlInformation;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel5;
        private GroupControl groupControlDeviceInformation;
        private TableLayoutPanel tableLayoutPanel6;
        private TableLayoutPanel tableLayoutPanel8;
        private Label labelDescriptionInfo;
        private Label labelDevice;
        private Label labelDescription;
        private TableLayoutPanel tableLayoutPanel7;
        private PictureBox pictureBoxDevice;
        private MyRestrictTreeList treeListProductList;
        private SearchControl searchControl1;
        private BarManager barManager;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;

        public Form_AddDevice(Form_AddDevice_ViewController viewController)
        {
            Icon = System.Drawing.Icon.FromHandle(Properties.Resources.add_32x32.GetHicon());

            InitializeComponent();

            // Makes the tree finish initializing before the data source is bound and ExpandToLevel
            // runs.
            treeListProductList.ForceInitialize();

            _isFilterSearch = false;
            _viewController = viewController;
            treeListProductList.DataSource = _viewController.GetTreeListDataSource();
            Text = _viewController.GetFormTitle();

            treeListProductList.ExpandToLevel(2);
        }

        public bool HasAnyModuleInList
        {
            get
            {
                // Calls the controller again instead of reading the bound DataSource; true when it
                // yields at least one item.
                return _viewController.GetTreeListDataSource().Any();
            }
        }

        private void ButtonNegative_Click(object sender, EventArgs e)
        {
            Close();
        }
        
        private void ButtonPositive_Click(object sender, EventArgs e)
        {
            TryAddSelectedDevice();
        }

        private void AddDeviceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unbinds the tree from the controller's data while the form closes.
            treeListProductList.DataSource = null;
        }

        private void Form_AddDevice_Shown(object sender, EventArgs e)
        {
            searchControl1.Focus();
        }

        /// <summary>
        /// 取得主樹狀表選擇的資料
        /// </summary>
        private ProductListCustomNode GetSelectedDeviceNode()
        {
            TreeListNode node = treeListProductList.FocusedNode;

            // Returns null when nothing is focused, the record is not a ProductListCustomNode, or
            // DeviceId is -1; TryAddSelectedDevice still passes that null to CheckCanAddDevice.
            if (node == null || !(treeListProductList.GetDataRecordByNode(node) is ProductListCustomNode data) || data.DeviceId == -1)
                return null;

            return data;
        }

        private void TreeListProductList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Right double-clicks are ignored, since right clicks also select nodes
            // (SelectNodesOnRightClick).
            if (e.Button == MouseButtons.Right)
                return;

            TryAddSelectedDevice();
        }

        private void TreeListProductList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                TryAddSelectedDevice();
        }

        private void TreeListProductList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            ShowDeviceDescription(treeListProductList.FocusedNode);
        }

        private void TreeListProductList_ColumnFilterChanged(object sender, EventArgs e)
        {
            treeListProductList.ExpandAll();
        }

        private void TreeListProductList_CustomRowFilter(object sender, CustomRowFilterEventArgs e)
        {
            // Only direct children are checked: a parent stays visible if any child is visible and
            // is hidden otherwise. Handled overrides the default filter result for parents; nodes
            // without children keep the built-in filtering.
            if (e.Node.HasChildren)
            {
                foreach (TreeListNode item in e.Node.Nodes)
                {
                    if (item.Visible == true)
                        return;
                }

                e.Node.Visible = false;
                e.Handled = true;
            }
        }

        private void TreeListProductList_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
        {
            // After a search edit, the tree's first attempt to move focus to a different node is
            // refused, so filtering does not change the selection. If there was no old node, the
            // focus change is allowed.
            if (_isFilterSearch && e.OldNode != null && e.Node.Id != e.OldNode.Id)
                e.CanFocus = false;

            _isFilterSearch = false;
        }

        private void SearchControl1_EditValueChanged(object sender, EventArgs e)
        {
            _isFilterSearch = true;
        }

        /// <summary>
        /// 試圖將選中的裝置加入讀入的專案中
        /// </summary>
        private void TryAddSelectedDevice()
        {
            ProductListCustomNode data = GetSelectedDeviceNode();

            if (!_viewController.CheckCanAddDevice(data))
                return;

            // A missing callback or a false result closes the dialog; a true result keeps it open
            // so more devices can be added.
            if (!(_viewController.OnAddDevice?.Invoke(data) ?? false))
                Close();
        }

        private void ShowDeviceDescription(TreeListNode focusNode)
        {
            if (focusNode == null)
            {
                labelDevice.Visible = false;
                labelDescription.Visible = false;
                pictureBoxDevice.Visible = false;
                labelDescriptionInfo.Visible = false;
                groupControlDeviceInformation.Visible = false;

                buttonPositive.Enabled = false;
                return;
            }

            ProductListCustomNode data = treeListProductList.GetDataRecordByNode(focusNode) as ProductListCustomNode;

            if (data.Type == ProductListNodeType.Model)
            { // 只在模型顯示
                labelDevice.Visible = true;
                pictureBoxDevice.Visible = true;

                Image image = DiaReader.GetSimulateIcon(data.DeviceId, data.Text);
                // Target height is 120 logical units scaled to the current DPI.
                int iconSize = DPI.LogicalToDeviceUnits(120);
                pictureBoxDevice.Image = image;
                // Width keeps the image's aspect ratio with integer division; for example a
                // 200x100 image and a 120-pixel height gives a width of 240.
                pictureBoxDevice.Size = new Size( (image.Width * iconSize) / image.Height, iconSize);

                labelDescription.Visible = true;
                labelDescriptionInfo.Visible = true;
                labelDescriptionInfo.Text = DiaReader.GetDeviceDescription(data.DeviceId, data.Text);
                int size = DPI.LogicalToDeviceUnits(150);
                // A width limit of 150 logical units with height 0 leaves the height unbounded, so
                // with AutoSize the text wraps and grows downward.
                labelDescriptionInfo.MaximumSize = new Size(size, 0);
                labelDescriptionInfo.AutoSize = true;
                groupControlDeviceInformation.Visible = true;

                buttonPositive.Enabled = true;
            }
            else
            {
                labelDevice.Visible = false;
                labelDescription.Visible = false;
                pictureBoxDevice.Visible = false;
                labelDescriptionInfo.Visible = false;
                groupControlDeviceInformation.Visible = false;

                buttonPositive.Enabled = false;
            }
        }

        private void SearchControl1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter focuses the first node whose Text contains the upper-cased query, excluding
            // root nodes and nodes with ParentID 0. Contains is case-sensitive, so "abc" matches
            // only text containing "ABC".
            if (e.KeyChar == '\r')
            {
                // FindNode returns the first match; when there is no match, the focus is left as
                // it was.
                var targetNode = treeListProductList.FindNode(x =>
                {
                    var data = treeListProductList.GetDataRecordByNode(x) as ProductListCustomNode;
                    return data != null && !data.IsRoot && data.ParentID != 0 && data.Text.Contains(searchControl1.Text.ToUpperInvariant());
                });

                if (targetNode != null)
                    treeListProductList.FocusedNode = targetNode;
            }
        }

        private void SearchControl1_KeyUp(object sender, KeyEventArgs e)
        {
            // The same lookup also runs on the key-up of Enter, so one Enter press can search
            // twice and focus the same node.
            if (e.KeyCode == Keys.Enter)
            {
                var targetNode = treeListProductList.FindNode(x =>
                {
                    var data = treeListProductList.GetDataRecordByNode(x) as ProductListCustomNode;
                    return data != null && !data.IsRoot && data.ParentID != 0 && data.Text.Contains(searchControl1.Text.ToUpperInvariant());
                });

                if (targetNode != null)
                    treeListProductList.FocusedNode = targetNode;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes barManager, which was registered with it.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from resources and wires every event handler. FilterMode.ParentBranch
        /// works together with CustomRowFilter, and buttonNegative is both CancelButton and a Close
        /// handler. Each BeginInit or SuspendLayout is matched by an EndInit or ResumeLayout at the
        /// end.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_AddDevice));
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel2 = new TableLayoutPanel();
            buttonPositive = new SimpleButton();
            buttonNegative = new SimpleButton();
            tableLayoutPanel5 = new TableLayoutPanel();
            tableLayoutPanel3 = new TableLayoutPanel();
            treeListProductList = new MyRestrictTreeList();
            barManager = new BarManager(components);
            barDockControlTop = new BarDockControl();
            barDockControlBottom = new BarDockControl();
            barDockControlLeft = new BarDockControl();
            barDockControlRight = new BarDockControl();
            searchControl1 = new SearchControl();
            xtraScrollableControlInformation = new XtraScrollableControl();
            groupControlDeviceInformation = new GroupControl();
            tableLayoutPanel6 = new TableLayoutPanel();
            tableLayoutPanel8 = new TableLayoutPanel();
            labelDescriptionInfo = new Label();
            labelDevice = new Label();
            labelDescription = new Label();
            tableLayoutPanel7 = new TableLayoutPanel();
            pictureBoxDevice = new PictureBox();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)treeListProductList).BeginInit();
            ((ISupportInitialize)barManager).BeginInit();
            ((ISupportInitialize)searchControl1.Properties).BeginInit();
            xtraScrollableControlInformation.SuspendLayout();
            ((ISupportInitialize)groupControlDeviceInformation).BeginInit();
            groupControlDeviceInformation.SuspendLayout();
            tableLayoutPanel6.SuspendLayout();
            tableLayoutPanel8.SuspendLayout();
            tableLayoutPanel7.SuspendLayout();
            ((ISupportInitialize)pictureBoxDevice).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 1);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel5, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(buttonPositive, 1, 0);
            tableLayoutPanel2.Controls.Add(buttonNegative, 3, 0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // buttonPositive
            // 
            resources.ApplyResources(buttonPositive, "buttonPositive");
            buttonPositive.Name = "buttonPositive";
            buttonPositive.Click += new EventHandler(ButtonPositive_Click);
            // 
            // buttonNegative
            // 
            resources.ApplyResources(buttonNegative, "buttonNegative");
            buttonNegative.DialogResult = DialogResult.Cancel;
            buttonNegative.Name = "buttonNegative";
            buttonNegative.Click += new EventHandler(ButtonNegative_Click);
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(tableLayoutPanel5, "tableLayoutPanel5");
            tableLayoutPanel5.Controls.Add(tableLayoutPanel3, 0, 0);
            tableLayoutPanel5.Controls.Add(xtraScrollableControlInformation, 1, 0);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
            tableLayoutPanel3.Controls.Add(treeListProductList, 0, 1);
            tableLayoutPanel3.Controls.Add(searchControl1, 0, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // treeListProductList
            // 
            treeListProductList.AlwaysExpanded = false;
            resources.ApplyResources(treeListProductList, "treeListProductList");
            treeListProductList.MenuManager = barManager;
            treeListProductList.Name = "treeListProductList";
            treeListProductList.OptionsBehavior.Editable = false;
            treeListProductList.OptionsBehavior.SmartMouseHover = false;
            treeListProductList.OptionsCustomization.AllowColumnMoving = false;
            treeListProductList.OptionsCustomization.AllowFilter = false;
            treeListProductList.OptionsCustomization.AllowSort = false;
            treeListProductList.OptionsFilter.FilterMode = FilterMode.ParentBranch;
            treeListProductList.OptionsMenu.EnableColumnMenu = false;
            treeListProductList.OptionsMenu.EnableFooterMenu = false;
            treeListProductList.OptionsMenu.ShowAutoFilterRowItem = false;
            treeListProductList.OptionsMenu.ShowExpandCollapseItems = false;
            treeListProductList.OptionsSelection.EnableAppearanceFocusedCell = false;
            treeListProductList.OptionsSelection.SelectNodesOnRightClick = true;
            treeListProductList.OptionsView.ShowIndicator = false;
            treeListProductList.UseDirectXPaint = DefaultBoolean.False;
            treeListProductList.BeforeFocusNode += new BeforeFocusNodeEventHandler(TreeListProductList_BeforeFocusNode);
            treeListProductList.FocusedNodeChanged += new FocusedNodeChangedEventHandler(TreeListProductList_FocusedNodeChanged);
            treeListProductList.CustomRowFilter += new CustomRowFilterEventHandler(TreeListProductList_CustomRowFilter);
            treeListProductList.ColumnFilterChanged += new EventHandler(TreeListProductList_ColumnFilterChanged);
            treeListProductList.KeyDown += new KeyEventHandler(TreeListProductList_KeyDown);
            treeListProductList.MouseDoubleClick += new MouseEventHandler(TreeListProductList_MouseDoubleClick);
            // 
            // barManager
            // 
            barManager.DockControls.Add(barDockControlTop);
            barManager.DockControls.Add(barDockControlBottom);
            barManager.DockControls.Add(barDockControlLeft);
            barManager.DockControls.Add(barDockControlRight);
            barManager.Form = this;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            resources.ApplyResources(barDockControlTop, "barDockControlTop");
            barDockControlTop.Manager = barManager;
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(barDockControlBottom, "barDockControlBottom");
            barDockControlBottom.Manager = barManager;
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(barDockControlLeft, "barDockControlLeft");
            barDockControlLeft.Manager = barManager;
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            resources.ApplyResources(barDockControlRight, "barDockControlRight");
            barDockControlRight.Manager = barManager;
            // 
            // searchControl1
            // 
            searchControl1.Client = treeListProductList;
            resources.ApplyResources(searchControl1, "searchControl1");
            searchControl1.MenuManager = barManager;
            searchControl1.Name = "searchControl1";
            searchControl1.Properties.Buttons.AddRange(new EditorButton[] {
                new ClearButton(),
                new SearchButton()});
            searchControl1.Properties.Client = treeListProductList;
            searchControl1.Properties.NullValuePrompt = resources.GetString("searchControl1.Properties.NullValuePrompt");
            searchControl1.EditValueChanged += new EventHandler(SearchControl1_EditValueChanged);
            searchControl1.KeyPress += new KeyPressEventHandler(SearchControl1_KeyPress);
            searchControl1.KeyUp += new KeyEventHandler(SearchControl1_KeyUp);
            // 
            // xtraScrollableControlInformation
            // 
            xtraScrollableControlInformation.AllowTouchScroll = true;
            xtraScrollableControlInformation.Controls.Add(groupControlDeviceInformation);
            resources.ApplyResources(xtraScrollableControlInformation, "xtraScrollableControlInformation");
            xtraScrollableControlInformation.Name = "xtraScrollableControlInformation";
            // 
            // groupControlDeviceInformation
            // 
            groupControlDeviceInformation.Controls.Add(tableLayoutPanel6);
            resources.ApplyResources(groupControlDeviceInformation, "groupControlDeviceInformation");
            groupControlDeviceInformation.Name = "groupControlDeviceInformation";
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(tableLayoutPanel6, "tableLayoutPanel6");
            tableLayoutPanel6.Controls.Add(tableLayoutPanel8, 0, 3);
            tableLayoutPanel6.Controls.Add(labelDevice, 0, 0);
            tableLayoutPanel6.Controls.Add(labelDescription, 0, 2);
            tableLayoutPanel6.Controls.Add(tableLayoutPanel7, 0, 1);
            tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(tableLayoutPanel8, "tableLayoutPanel8");
            tableLayoutPanel8.Controls.Add(labelDescriptionInfo, 1, 0);
            tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // labelDescriptionInfo
            // 
            resources.ApplyResources(labelDescriptionInfo, "labelDescriptionInfo");
            labelDescriptionInfo.Name = "labelDescriptionInfo";
            // 
            // labelDevice
            // 
            resources.ApplyResources(labelDevice, "labelDevice");
            labelDevice.Name = "labelDevice";
            // 
            // labelDescription
            // 
            resources.ApplyResources(labelDescription, "labelDescription");
            labelDescription.Name = "labelDescription";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(tableLayoutPanel7, "tableLayoutPanel7");
            tableLayoutPanel7.Controls.Add(pictureBoxDevice, 1, 0);
            tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // pictureBoxDevice
            // 
            pictureBoxDevice.BackColor = Color.Transparent;
            resources.ApplyResources(pictureBoxDevice, "pictureBoxDevice");
            pictureBoxDevice.Name = "pictureBoxDevice";
            pictureBoxDevice.TabStop = false;
            // 
            // Form_AddDevice
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonNegative;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("Form_AddDevice.IconOptions.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form_AddDevice";
            FormClosing += new FormClosingEventHandler(AddDeviceForm_FormClosing);
            Shown += new EventHandler(Form_AddDevice_Shown);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            ((ISupportInitialize)treeListProductList).EndInit();
            ((ISupportInitialize)barManager).EndInit();
            ((ISupportInitialize)searchControl1.Properties).EndInit();
            xtraScrollableControlInformation.ResumeLayout(false);
            ((ISupportInitialize)groupControlDeviceInformation).EndInit();
            groupControlDeviceInformation.ResumeLayout(false);
            tableLayoutPanel6.ResumeLayout(false);
            tableLayoutPanel6.PerformLayout();
            tableLayoutPanel8.ResumeLayout(false);
            tableLayoutPanel8.PerformLayout();
            tableLayoutPanel7.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxDevice).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
