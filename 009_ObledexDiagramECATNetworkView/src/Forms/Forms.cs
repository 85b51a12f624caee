/*
 * Provides dialog forms: one lets the user pick a single CPU module from candidate (bid, sid,
 * module) tuples shown in a radio-style tree list, another hosts a supplied user control, and an
 * abstract base describes forms that produce a result. For the selection form, the constructor
 * builds the designer controls, then a ViewController turns each tuple into a ViewModel with IDs
 * counted from 1, and its BindingList becomes the tree list's data source. The first candidate
 * starts checked, and clicking a node's check image checks that node. OK takes the first checked
 * row, passes its module to the callback and closes; the callback is invoked nowhere else.
 */
using SolsaVel.Network.DeviceBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using Obledex.Diagram.ECAT.NetworkView.Properties;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.Utils;

namespace Obledex.Diagram.ECAT.NetworkView.Forms
{
    /// <summary>
    /// 選擇Cpu Modeul 介面
    /// </summary>
    public sealed class Form_SelectCpuModule : MyRestoreXtraForm
    {
        /// <summary>
        /// 返回選擇新模組的callback
        /// </summary>
        private readonly Action<ModuleBase> _returnNewCpuModuleBase;

        /// <summary>
        /// viewController
        /// </summary>
        private ViewController _viewController;

        /// <summary>
        /// Designer
        /// </summary>
        private System.ComponentModel.IContainer components;

        private DevExpress.Utils.Layout.TablePanel tablePanel;

        private DevExpress.XtraEditors.SimpleButton simpleButtonOk;

        private MyRestrictTreeList myRestrictTreeList;

        private DevExpress.XtraTreeList.Columns.TreeListColumn ModuleName;

        private DevExpress.XtraTreeList.Columns.TreeListColumn Bid;

        private DevExpress.XtraTreeList.Columns.TreeListColumn Sid;

        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;

        public Form_SelectCpuModule(Action<ModuleBase> returnNewCpuModuleBase, IEnumerable<(int, int, ModuleBase)> candidatesModuleBaseList)
        {
            _returnNewCpuModuleBase = returnNewCpuModuleBase;

            // InitializeComponent must run before Init, because Init configures
            // myRestrictTreeList, which is created there.
            InitializeComponent();
            Init(candidatesModuleBaseList);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="candidatesModuleBaseList"></param>
        private void Init(IEnumerable<(int, int, ModuleBase)> candidatesModuleBaseList)
        {
            // The controller builds its list once here, and that same list is bound below, so
            // changes to a row's Checked reach the tree list through the binding.
            _viewController = new ViewController(candidatesModuleBaseList);
            InitTreeList(_viewController.GetTreeListDataSource());
        }

        /// <summary>
        /// Ok按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButtonOk_Click(object sender, EventArgs e)
        {
            ModuleBase selectCpuModuleBase = null;
            foreach (var node in myRestrictTreeList.GetNodeList())
            {
                // Checked is read with .Value, so every row must hold true or false; the ViewModel
                // constructor sets one of the two.
                var data = myRestrictTreeList.GetDataRecordByNode(node) as ViewModel;
                if (data.Checked.Value)
                {
                    selectCpuModuleBase = data.CpuModuleBase;
                    break;
                }
            }

            // With no checked row, for example when there were no candidates, the button does
            // nothing and the form stays open.
            if (selectCpuModuleBase != null)
            {
                _returnNewCpuModuleBase(selectCpuModuleBase);
                this.Close();
            }
        }

        /// <summary>
        /// 初始化模組列表
        /// </summary>
        /// <param name="bindingList"></param>
        private void InitTreeList(BindingList<ViewModel> bindingList)
        {
            // Forces the control to finish initializing before its options and data source are
            // set.
            myRestrictTreeList.ForceInitialize();
            // ParentID is always 0 and IDs start at 1, so no row is another row's parent and the
            // list is flat; recursive checking is turned off as well.
            myRestrictTreeList.OptionsBehavior.AllowRecursiveNodeChecking = false;
            myRestrictTreeList.OptionsBehavior.Editable = false;
            myRestrictTreeList.OptionsBehavior.ReadOnly = true;
            // Binds each node's check box to ViewModel.Checked, which is where the OK handler
            // looks for the selection.
            myRestrictTreeList.CheckBoxFieldName = "Checked";
            myRestrictTreeList.DataSource = bindingList;
            myRestrictTreeList.OptionsView.CheckBoxStyle = DefaultNodeCheckBoxStyle.Radio;
        }

        private void MyRestrictTreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // Only the focused node gets the skin's selected color; other nodes keep their default
            // appearance.
            if (e.Node.Focused)
            {
                e.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        private void MyRestrictTreeList_MouseClick(object sender, MouseEventArgs e)
        {
            TreeListHitInfo hitInfo = myRestrictTreeList.CalcHitInfo(e.Location);
            // The list is read-only and not editable, so a click on the check image (StateImage)
            // is turned into an explicit check here.
            if (hitInfo.HitInfoType == HitInfoType.StateImage)
            {
                // The false argument leaves child node check states alone.
                this.myRestrictTreeList.SetNodeCheckState(hitInfo.Node, CheckState.Checked, false);
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Component view
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_SelectCpuModule));
            this.tablePanel = new DevExpress.Utils.Layout.TablePanel();
            this.simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
            this.myRestrictTreeList = new MyRestrictTreeList();
            this.ModuleName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.Bid = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.Sid = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel)).BeginInit();
            this.tablePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.myRestrictTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // tablePanel
            // 
            this.tablePanel.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 84F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tablePanel.Controls.Add(this.simpleButtonOk);
            this.tablePanel.Controls.Add(this.myRestrictTreeList);
            resources.ApplyResources(this.tablePanel, "tablePanel");
            this.tablePanel.Name = "tablePanel";
            this.tablePanel.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 228F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 28F)});
            // 
            // simpleButtonOk
            // 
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
            this.myRestrictTreeList.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
            this.myRestrictTreeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.myRestrictTreeList.OptionsView.ShowRoot = false;
            this.tablePanel.SetRow(this.myRestrictTreeList, 0);
            this.myRestrictTreeList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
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
            // $this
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
            this.tablePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.myRestrictTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 各個cpu module base顯示於介面的model
        /// </summary>
        private sealed class ViewModel : PropertyObservable
        {
            /// <summary>
            /// sid
            /// </summary>
            private readonly int _sid;

            /// <summary>
            /// 是否已選中Cpu模組
            /// </summary>
            private bool? _checkedCore;

            /// <summary>
            /// ID 1 is the first candidate, so it starts checked and OK works without any click;
            /// every other row starts unchecked.
            /// </summary>
            public ViewModel(ModuleBase moduleBase, int bid, int sid, int id)
            {
                (ID, ParentID) = (id, 0);
                if (ID == 1)
                {
                    _checkedCore = true;
                }
                else
                {
                    _checkedCore = false;
                }
                (this.CpuModuleBase, this.Bid, this._sid) = (moduleBase, bid, sid);
            }

            /// <summary>
            /// id
            /// </summary>
            public int ID { get; }

            /// <summary>
            /// 父id
            /// </summary>
            public int ParentID { get; }

            /// <summary>
            /// 是否已選中CpuModule
            /// </summary>
            public bool? Checked
            {
                get
                {
                    return _checkedCore;
                }
                set
                {
                    // An unchanged value returns early, so PropertyChanged is raised only on a
                    // real change.
                    if (_checkedCore == value)
                    {
                        return;
                    }
                    _checkedCore = value;
                    OnPropertyChanged(nameof(Checked));
                }
            }

            /// <summary>
            /// 的幾個槽位的模塊標簽
            /// </summary>
            public int Bid { get; }

            /// <summary>
            /// 的幾個槽的對應的位置
            /// <br>CPU模組在第0個位置,其餘IO模組在第1個位置之後</br>
            /// <br>ex. slot 0: "CPU module", slot 1: "I/O 0", slot 2: "I/O 1", ...</br>
            /// </summary>
            public string Sid
            {
                get
                {
                    // A main module shows the CPU label from the language resources whatever its
                    // sid is.
                    if (this.CpuModuleBase.IsMainModule)
                        return UserInterface.ModuleCpu;
                    else
                    {
                        // Non-main modules count I/O from sid 1, so sid 1 shows "I/O 0" and sid 3
                        // shows "I/O 2".
                        var ioNO = _sid - 1;
                        return $"I/O {ioNO}";
                    }
                }
            }

            /// <summary>
            /// 模組名稱
            /// </summary>
            public string ModuleName
            {
                get
                {
                    // Read on each call from the module's field bus hardware configuration, so the
                    // shown name follows the module's current product info.
                    return this.CpuModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                }
            }

            /// <summary>
            /// 該模組的base
            /// </summary>
            [Display(AutoGenerateField = false)]
            public ModuleBase CpuModuleBase { get; }
        }

        private sealed class ViewController
        {
            /// <summary>
            /// The sole data source for the tree list; it is filled once in the constructor.
            /// </summary>
            private readonly BindingList<ViewModel> _viewModelList;

            public ViewController(IEnumerable<(int, int, ModuleBase)> candidatesModuleBaseList)
            {
                _viewModelList = new BindingList<ViewModel>();
                InitViewModelComponent(candidatesModuleBaseList);
            }

            internal BindingList<ViewModel> GetTreeListDataSource()
            {
                return _viewModelList;
            }

            /// <summary>
            /// 初始化viewModelComponent
            /// </summary>
            private void InitViewModelComponent(IEnumerable<(int, int, ModuleBase)> candidatesModuleBaseList)
            {
                // IDs follow enumeration order starting at 1, which puts the initial check on the
                // first candidate.
                var id = 1;
                foreach (var moduleBase in candidatesModuleBaseList)
                {
                    // Tuple order matters: Item1 becomes Bid and Item2 becomes the sid used for
                    // the I/O label.
                    _viewModelList.Add(new ViewModel(moduleBase.Item3, moduleBase.Item1, moduleBase.Item2, id++));
                }
            }
        }
    }

    /// <summary>
    /// Scan form
    /// </summary>
    public class Form_Scan : MyRestoreXtraForm
    {
        /// <summary>
        /// Designer
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="usercontrol">Hosted user control</param>
        public Form_Scan(UserControl usercontrol)
        {
            this.InitializeComponent();
            // Set after InitializeComponent, so this scan bitmap converted to an icon replaces the
            // icon loaded from resources there.
            this.Icon = Icon.FromHandle(((System.Drawing.Bitmap)Resources.scan_16x16).GetHicon());
            // The hosted control is added to the form, then docked to fill its whole client area.
            Controls.Add(usercontrol);
            usercontrol.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Close form
        /// </summary>
        public void FormClose()
        {
            // Public, so code that owns this form can close it.
            this.Close();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Component view
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Scan));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("Form_Scan.IconOptions.Icon")));
            this.Name = "Form_Scan";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// The abstract class of result forms
    /// </summary>
    abstract class MyResultForm : MyRestoreXtraForm
    {
        /// <summary>
        /// Each result form supplies its own MyResult through this method.
        /// </summary>
        public abstract MyResult GetResult();
    }
}
