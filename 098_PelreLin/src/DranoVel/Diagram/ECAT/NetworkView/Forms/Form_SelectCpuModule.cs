/*
 * Shows a dialog that lists candidate modules, each with a Bid and Sid, as radio-style rows in a
 * flat tree list, and hands the chosen module back through a callback. The constructor stores the
 * callback, builds the designer controls, then wraps each candidate in a ViewModel through
 * ViewController and binds that list to the tree. The first candidate starts checked, and a click
 * on a row's checkbox only ever sets it to checked. On OK, the first checked row's module goes to
 * the callback and the form closes; if no row is checked, the form stays open.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms
{
#pragma warning disable 1591

    public sealed partial class Form_SelectCpuModule : MyRestoreXtraForm
    {
        /// <summary>
        /// Receives the chosen module; it is called at most once per OK click, just before the form
        /// closes.
        /// </summary>
        private Action<ModuleBase> _returnNewCpuModuleBase;

        /// <summary>
        /// Owns the candidate view models; it is built in Init, after InitializeComponent, so the
        /// tree list already exists when it is bound.
        /// </summary>
        private ViewController _viewController;

        public Form_SelectCpuModule(Action<ModuleBase> returnNewCpuModuleBase, IEnumerable<(int Bid, int Sid, ModuleBase Module)> candidatesModuleBaseList)
        {
            _returnNewCpuModuleBase = returnNewCpuModuleBase;
            // Must run before Init, because InitTreeList configures and binds myRestrictTreeList,
            // which is created here.
            InitializeComponent();
            Init(candidatesModuleBaseList);
        }

        /// <summary>
        /// 產生掃描新CPU模組需要的參數
        /// </summary>
        /// <param name="candidatesModuleBaseList"></param>
        private void Init(IEnumerable<(int Bid, int Sid, ModuleBase Module)> candidatesModuleBaseList)
        {
            _viewController = new ViewController(candidatesModuleBaseList);
            InitTreeList(_viewController.GetTreeListDataSource());
        }

        private void SimpleButtonOk_Click(object sender, EventArgs e)
        {
            // Stays null when no row is checked, for example with an empty candidate list, and
            // then OK leaves the form open.
            ModuleBase selectedModule = null;

            // Rows are scanned in node order and the scan stops at the first checked one, so if
            // several were checked the topmost wins.
            foreach (var node in myRestrictTreeList.GetNodeList())
            {
                var model = myRestrictTreeList.GetDataRecordByNode(node) as ViewModel;
                if (model.Checked.Value)
                {
                    selectedModule = model.CpuModuleBase;
                    break;
                }
            }

            if (selectedModule != null)
            {
                _returnNewCpuModuleBase.Invoke(selectedModule);
                this.Close();
            }
        }

        #region "  init TreeList  "
        /// <summary>
        /// Uses Checked as the checkbox field, so checking a node writes ViewModel.Checked and the
        /// OK handler reads it back; with editing off, the checkbox is the only thing the user can
        /// change.
        /// </summary>
        private void InitTreeList(BindingList<ViewModel> bindingList)
        {
            // Makes the control finish initializing before its options and data source are set.
            myRestrictTreeList.ForceInitialize();
            myRestrictTreeList.OptionsBehavior.AllowRecursiveNodeChecking = false;
            myRestrictTreeList.OptionsBehavior.Editable = false;
            myRestrictTreeList.OptionsBehavior.ReadOnly = true;
            myRestrictTreeList.CheckBoxFieldName = nameof(ViewModel.Checked);
            myRestrictTreeList.DataSource = bindingList;
            myRestrictTreeList.OptionsView.CheckBoxStyle = DevExpress.XtraTreeList.DefaultNodeCheckBoxStyle.Radio;
        }

        private void MyRestrictTreeList_NodeCellStyle(object sender, DevExpress.XtraTreeList.GetCustomNodeCellStyleEventArgs e)
        {
            // Only the focused row is recoloured; every other row keeps the default style.
            if (e.Node.Focused)
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
        }

        private void MyRestrictTreeList_MouseClick(object sender, MouseEventArgs e)
        {
            TreeListHitInfo hitInfo = myRestrictTreeList.CalcHitInfo(e.Location);

            //已選擇的不可以取消選擇, (每一台設備都需要有CPU, 設定文件重新整理後該選擇又會自動選擇回來)
            if (hitInfo.HitInfoType == HitInfoType.NodeCheckBox)
            {
                // The last argument keeps the state change from spreading to child or parent
                // nodes.
                myRestrictTreeList.SetNodeCheckState(hitInfo.Node, CheckState.Checked, false);
            }
        }

        private sealed class ViewController
        {
            private readonly BindingList<ViewModel> _viewModelList;

            public ViewController(IEnumerable<(int Bid, int Sid, ModuleBase Module)> candidatesModuleBaseList)
            {
                _viewModelList = new BindingList<ViewModel>();
                InitViewModelComponent(candidatesModuleBaseList);
            }

            /// <summary>
            /// 取得 trrelistView DataSource
            /// </summary>
            /// <returns></returns>
            internal BindingList<ViewModel> GetTreeListDataSource()
            {
                return _viewModelList;
            }

            private void InitViewModelComponent(IEnumerable<(int Bid, int Sid, ModuleBase Module)> candidatesModuleBaseList)
            {
                // Numbering starts at 1, and ViewModel checks only the row with ID 1; for example,
                // three candidates get IDs 1, 2 and 3, and only the first starts checked.
                int id = 1;
                foreach (var item in candidatesModuleBaseList)
                {
                    _viewModelList.Add(new ViewModel(item.Module, item.Bid, item.Sid, id++));
                }
            }
        }

        /// <summary>
        /// One tree row per candidate module; ID and ParentID match the tree list's default key and
        /// parent field names, and a ParentID of 0 on every row keeps them all at one level.
        /// </summary>
        private sealed class ViewModel : PropertyObservable
        {
            private readonly int _sid;

            private bool? _checkedCore;

            public ViewModel(ModuleBase moduleBase, int bid, int sid, int id)
            {
                this.ID = id;
                this.ParentID = 0;
                if (this.ID == 1)
                    this._checkedCore = true;
                else
                    this._checkedCore = false;

                this.CpuModuleBase = moduleBase;
                this.Bid = bid;
                this._sid = sid;
            }

            public int ID { get; }

            public int ParentID { get; }

            public bool? Checked
            {
                get { return _checkedCore; }
                set
                {
                    // Assigning the current value does nothing and raises no change notification.
                    if (_checkedCore == value)
                        return;

                    _checkedCore = value;
                    OnPropertyChanged(nameof(Checked));
                }
            }

            public int Bid { get; }

            /// <summary>
            /// The main module shows a fixed language label; any other module shows "I/O" plus its
            /// Sid minus one, so Sid 3 gives "I/O 2".
            /// </summary>
            public string Sid
            {
                get
                {
                    if (this.CpuModuleBase.IsMainModule)
                        return UserInterface.ModuleCpu;
                    else
                        return string.Format("I/O {0}", _sid - 1);
                }
            }

            /// <summary>
            /// Read through FieldBus and HardwareConfiguration on each get rather than stored.
            /// </summary>
            public string ModuleName => this.CpuModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;

            /// <summary>
            /// Excluded from automatically generated fields, so the module object itself never
            /// becomes a column.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public ModuleBase CpuModuleBase { get; }
        }
        #endregion
    }
#pragma warning restore 1591
}
