/*
 * A settings dialog that shows a two-level tree on the left and the matching settings page on the
 * right. The tree has a root named after the form's caption, with one child per listed page name.
 * Focusing a node calls ActiveTab, which shows the page whose NodeName matches and hides the rest.
 * All three pages are created and kept in _tabList, so OK saves each of them and Default resets
 * each of them, even a page with no node. The International node is listed only when the startup
 * type is not OutSide, and the color page never gets a node. Node ids come from a static counter
 * that the root node's constructor resets.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.Shared.Forms.EnvironmentSetting
{
    internal sealed class Form_EnvironmentSettings : MyRestoreXtraForm
    {
        private readonly ViewController _viewController;
        /// <summary>
        /// Filled as International, ColorPick, General, which is also the order in which Save and
        /// SetDefault run.
        /// </summary>
        private readonly List<IEnvironmentSetting> _tabList;

        private readonly UserControl_TabColorPick _tabPageColorPick;
        private readonly UserControl_TabGeneral _tabGeneral;
        private readonly UserControl_TabInternational _tabInternational;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private SimpleButton simpleButtonDefault;
        private SimpleButton simpleButtonOK;
        private SimpleButton simpleButtonCancel;
        private Panel panel1;
        private SplitContainer splitContainer1;
        private MyRestrictTreeList treeList;
        private BarDockControl barDockControlLeft;
        private BarManager barManager;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlRight;
        private BarButtonItem barButtonItem1;
        private BarButtonItem barButtonItem2;
        private PopupMenu popupMenu;

        public Form_EnvironmentSettings()
        {
            this.InitializeComponent();

            // 清單項目加入到List中
            this._tabList = new List<IEnvironmentSetting>();

            this._tabInternational = new UserControl_TabInternational();
            this._tabList.Add(this._tabInternational);

            this._tabPageColorPick = new UserControl_TabColorPick();
            this._tabList.Add(this._tabPageColorPick);

            this._tabGeneral = new UserControl_TabGeneral();
            this._tabList.Add(this._tabGeneral);

            // General comes first, so with International it gets id 2 and International gets id 3
            // after the root's id 1.
            List<String> nodeList = new List<String>() { this._tabGeneral.NodeName };
            if (ProjectInfo.StartupType != SolsaVel.Define.Enum.AppStartupMethod.OutSide)
                nodeList.Add(this._tabInternational.NodeName);

            // this.Text already holds the caption that InitializeComponent applied from resources,
            // and it becomes the root node's name.
            this._viewController = new ViewController(nodeList, this.Text);
            this.Icon = Icon.FromHandle(Properties.Resources.colors_16x16.GetHicon());

            // Bind ViewModel
            this.treeList.ForceInitialize();
            // The tree is built from the rows' ID and ParentID values, which match the tree list's
            // default key and parent field names.
            this.treeList.DataSource = this._viewController.ViewModelList;
            // Expands the root so the page nodes show without a click.
            this.treeList.ExpandToLevel(0);

            // Runs after binding because Initial looks up the General node in the bound tree.
            Initial();
        }

        /// <summary>
        /// 畫面初始化作業
        /// </summary>
        private void Initial()
        {
            //――――――――――――――――――――――――――――――――――――――――――――――――――――
            #region 初始化treeList

            treeList.OptionsBehavior.Editable = false;
            treeList.OptionsSelection.EnableAppearanceFocusedCell = false;

            // 不顯示最左側Indicator,目前看到為左側分行符號
            treeList.OptionsView.ShowIndicator = false;

            // 不顯示ColumnsHeader
            treeList.OptionsView.ShowColumns = false;

            // 顯示水平分隔線,不顯示垂直分隔線
            treeList.OptionsView.ShowHorzLines = true;
            treeList.OptionsView.ShowVertLines = false;
            treeList.TreeLineStyle = LineStyle.Percent50;

            #endregion
            //――――――――――――――――――――――――――――――――――――――――――――――――――――

            this.AddTabInPanel(this._tabGeneral);
            // Every page starts hidden; the focus set on the General node just after this raises
            // FocusedNodeChanged, which makes the General page visible.
            this.AddTabInPanel(this._tabPageColorPick);
            this.AddTabInPanel(this._tabInternational);

            // 顯示「一般」選項頁籤
            this.treeList.FocusedNode = this.treeList.FindNode(x => (this.treeList.GetDataRecordByNode(x) as ViewModel_TreeList).Name == this._tabGeneral.NodeName);
        }

        /// <summary>
        /// 加入彈出視窗每一個分頁的介面UserControl
        /// </summary>
        /// <param name="tab">分頁UserControl</param>
        private void AddTabInPanel(UserControl tab)
        {
            // Pages share the right panel and are stacked with Fill docking, so only the visible
            // flags set by ActiveTab decide which one is seen.
            this.splitContainer1.Panel2.Controls.Add(tab);
            tab.Visible = false;
            tab.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// 按下確定時離開視窗
        /// </summary>
        private void SimpleButtonOk_Click(Object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;

            // The language check runs before any page saves.
            this._tabInternational.CheckLanguageChange();
            // Saves every page in _tabList, including the color page, which the tree cannot
            // select.
            this._tabList.ForEach(x => { x.Save(); });
            this.Close();
        }

        /// <summary>
        /// 按下取消時離開視窗
        /// </summary>
        private void SimpleButtonClose_Click(Object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// 按下預設時還原預設設定
        /// </summary>
        private void SimpleButtonDefault_Click(Object sender, EventArgs e)
        {
            // Pages are reset only on Yes; any other answer leaves them unchanged.
            DialogResult dialogResult = MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.SetDefaultConfirm, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (dialogResult == DialogResult.Yes)
            {
                this._tabList.ForEach(x => { x.SetDefault(); });
            }
        }

        /// <summary>
        /// TreeList點選不同Node觸發讓指定分頁顯示
        /// </summary>
        private void TreeList1_FocusedNodeChanged(Object sender, FocusedNodeChangedEventArgs e)
        {
            // The focus can be null, for example while the tree has no rows.
            if (this.treeList.FocusedNode == null)
            {
                return;
            }
            // Returns null when the record is not a tree row, and then nothing changes.
            ViewModel_TreeList viewModel = this.treeList.GetDataRecordByNode(this.treeList.FocusedNode) as ViewModel_TreeList;
            if (viewModel == null)
            {
                return;
            }
            ActiveTab(viewModel.Name);
        }

        /// <summary>
        /// 更換分頁所顯示的頁籤
        /// </summary>
        /// <param name="tabName">指定分頁Name</param>
        private void ActiveTab(String tabName)
        {
            // Focusing the root, whose name is the caption, matches no page, so the fallback below
            // runs.
            Boolean isContainTab = this._tabList.Any(x => x.NodeName.Equals(tabName));
            if (!isContainTab)
            {
                // The fallback only shows and enables General; other pages keep whatever
                // visibility they had.
                var defaultSetting = this._tabList.FirstOrDefault(x => x is UserControl_TabGeneral);
                if (defaultSetting != null)
                {
                    (defaultSetting as UserControl).Enabled = true;
                    (defaultSetting as UserControl).Visible = true;
                }
                return;
            }

            // Here exactly one page ends up visible and enabled, and every other page is hidden
            // and disabled.
            foreach (var x in this._tabList)
            {
                if (x.NodeName.Equals(tabName))
                {
                    (x as UserControl).Enabled = true;
                    (x as UserControl).Visible = true;
                }
                else
                {
                    (x as UserControl).Enabled = false;
                    (x as UserControl).Visible = false;
                }
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the OK button is the AcceptButton and the Cancel button is the
        /// CancelButton, so Enter and Esc reach the same click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_EnvironmentSettings));
            this.splitContainer1 = new SplitContainer();
            this.treeList = new MyRestrictTreeList();
            this.barDockControlLeft = new BarDockControl();
            this.barManager = new BarManager(this.components);
            this.barDockControlTop = new BarDockControl();
            this.barDockControlBottom = new BarDockControl();
            this.barDockControlRight = new BarDockControl();
            this.barButtonItem1 = new BarButtonItem();
            this.barButtonItem2 = new BarButtonItem();
            this.simpleButtonDefault = new SimpleButton();
            this.simpleButtonOK = new SimpleButton();
            this.simpleButtonCancel = new SimpleButton();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.popupMenu = new PopupMenu(this.components);
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)this.treeList).BeginInit();
            ((ISupportInitialize)this.barManager).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)this.popupMenu).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.treeList);
            // 
            // treeList
            // 
            resources.ApplyResources(this.treeList, "treeList");
            this.treeList.Name = "treeList";
            this.treeList.OptionsBehavior.SmartMouseHover = false;
            this.treeList.OptionsCustomization.AllowColumnMoving = false;
            this.treeList.OptionsCustomization.AllowFilter = false;
            this.treeList.OptionsCustomization.AllowSort = false;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeList.OptionsNavigation.UseTabKey = false;
            this.treeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeList.FocusedNodeChanged += new FocusedNodeChangedEventHandler(this.TreeList1_FocusedNodeChanged);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager;
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new BarItem[] { this.barButtonItem1, this.barButtonItem2 });
            this.barManager.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager;
            // 
            // barButtonItem1
            // 
            resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
            this.barButtonItem1.Id = 0;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barButtonItem2
            // 
            resources.ApplyResources(this.barButtonItem2, "barButtonItem2");
            this.barButtonItem2.Id = 1;
            this.barButtonItem2.Name = "barButtonItem2";
            // 
            // simpleButtonDefault
            // 
            resources.ApplyResources(this.simpleButtonDefault, "simpleButtonDefault");
            this.simpleButtonDefault.Name = "simpleButtonDefault";
            this.simpleButtonDefault.Click += new EventHandler(this.SimpleButtonDefault_Click);
            // 
            // simpleButtonOK
            // 
            resources.ApplyResources(this.simpleButtonOK, "simpleButtonOK");
            this.simpleButtonOK.Name = "simpleButtonOK";
            this.simpleButtonOK.Click += new EventHandler(this.SimpleButtonOk_Click);
            // 
            // simpleButtonCancel
            // 
            this.simpleButtonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.simpleButtonCancel, "simpleButtonCancel");
            this.simpleButtonCancel.Name = "simpleButtonCancel";
            this.simpleButtonCancel.Click += new EventHandler(this.SimpleButtonClose_Click);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.simpleButtonOK, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.simpleButtonCancel, 6, 0);
            this.tableLayoutPanel2.Controls.Add(this.simpleButtonDefault, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
                new LinkPersistInfo(this.barButtonItem1),
                new LinkPersistInfo(this.barButtonItem2)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.Name = "popupMenu";
            // 
            // Form_EnvironmentSettings
            // 
            this.AcceptButton = this.simpleButtonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.simpleButtonCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "Form_EnvironmentSettings";
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)this.treeList).EndInit();
            ((ISupportInitialize)this.barManager).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)this.popupMenu).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Holds the flat row list that the tree turns into a root plus its children through ID and
        /// ParentID.
        /// </summary>
        private sealed class ViewController
        {
            public ViewController(List<String> nodeList, String rootName)
            {
                this.ViewModelList = new BindingListEx<ViewModel_TreeList>();
                this.InitialViewModel(nodeList, rootName);
            }

            /// <summary>
            /// TreeList的ViewModel
            /// </summary>
            public BindingListEx<ViewModel_TreeList> ViewModelList { get; }

            /// <summary>
            /// 初始化TreeList的ViewModle
            /// </summary>
            /// <param name="nodeList"></param>
            /// <param name="rootName"></param>
            public void InitialViewModel(List<String> nodeList, String rootName)
            {
                // Turning change events off stops the bound tree from being notified on every
                // Clear and Add; they are turned back on at the end.
                this.ViewModelList.RaiseListChangedEvents = false;
                this.ViewModelList.Clear();

                // The root must be created first, because its constructor resets the shared id
                // counter, which gives the root id 1 and the following children ids 2, 3 and so
                // on.
                ViewModel_TreeList rootNode = new ViewModel_TreeList(rootName);
                this.ViewModelList.Add(rootNode);

                foreach (String node in nodeList)
                {
                    // Every page node hangs directly under the root, so the tree is only two
                    // levels deep.
                    var item = new ViewModel_TreeList(rootNode.ID, node);
                    this.ViewModelList.Add(item);
                }

                this.ViewModelList.RaiseListChangedEvents = true;
            }
        }

        private sealed class ViewModel_TreeList
        {
            /// <summary>
            /// Static, so all instances share it; it is valid only while one list is built at a
            /// time.
            /// </summary>
            private static Int32 _autoId = 1;

            public ViewModel_TreeList(Int32 parentId, String name)
            {
                this.Name = name;
                this.ParentID = parentId;
                this.ID = _autoId++;
                this.IsRootNode = false;
            }

            public ViewModel_TreeList(String name)
            {
                // Resetting here means each new tree numbers from 1 again, whatever ids earlier
                // forms used.
                _autoId = 1;
                this.Name = name;
                // ParentID 0 matches no row, since ids start at 1, so the root is the top level.
                this.ParentID = 0;
                this.ID = _autoId++;
                this.IsRootNode = true;
            }

            public Int32 ID { get; }
            public Int32 ParentID { get; }
            public String Name { get; }

            /// <summary>
            /// Kept out of automatically generated columns, so the tree shows only the name.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public Boolean IsRootNode { get; }
        }
    }
}
