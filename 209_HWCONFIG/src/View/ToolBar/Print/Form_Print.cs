/*
 * Shows a dialog listing printable items as a two-level checklist and returns the items the user
 * left checked. The nested ViewController owns a flat BindingList of VM_PrintItem rows, linked by
 * ID and ParentID, which the tree list is bound to. Ticking a row posts the value to the view
 * model at once. The controller's PropertyChanged handler then pushes a root's state down to its
 * enabled leaves or recomputes the root from its leaves, and the tree is refreshed to show rows
 * changed silently. Closing the form unhooks these handlers and resets the shared ID counter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using HWCONFIG.Properties;

namespace HWCONFIG.View.ToolBar.Print
{
    /// <inheritdoc />
    // ReSharper disable once ClassNeverInstantiated.Global
    // 使用反射建立實體
    internal sealed partial class Form_Print : MyRestoreXtraForm
    {
        private ViewController _viewController;

        public Form_Print()
        {
            InitializeComponent();

            Icon = Icon.FromHandle(Resources.print_16x16.GetHicon());

            InitViewController();

            // Hiding the indicator, vertical lines and column headers makes the tree look like a
            // plain checklist rather than a grid.
            treeListPrintItem.OptionsView.ShowIndicator = false;
            treeListPrintItem.OptionsView.ShowVertLines = false;
            treeListPrintItem.OptionsView.ShowColumns = false;
        }

        public IEnumerable<PrintItem> GetActivePrintItems()
        {
            return _viewController.GetActivePrintItems();
        }

        private void InitViewController()
        {
            _viewController = new ViewController();

            // Binding happens after the controller has built all rows, so the tree sees the
            // complete two-level list at once.
            treeListPrintItem.DataSource = _viewController.ViewModelList;

            treeListPrintItem.ExpandAll();
        }

        private void TreeListPrintItem_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            // Each cell asks for its editor here, so every row gets its own check box captioned
            // with that row's name.
            var viewModel = treeListPrintItem.GetDataRecordByNode(e.Node) as VM_PrintItem;

            if (e.Column.FieldName == nameof(VM_PrintItem.Active))
            {
                // Disabled rows get a check box that is both disabled and read-only; ShowingEditor
                // also cancels editing for them.
                var repositoryItemCheckEdit = new RepositoryItemCheckEdit
                {
                    Caption = viewModel.Name,
                    GlyphAlignment = HorzAlignment.Default,
                    Enabled = viewModel.Enable,
                    ReadOnly = !viewModel.Enable
                };

                // Without this handler the new value would only reach the view model when the
                // editor loses focus.
                repositoryItemCheckEdit.CheckedChanged += Checkbox_CheckedChanged;

                e.RepositoryItem = repositoryItemCheckEdit;
            }
        }

        private void Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // PostEditor writes the check box value into Active, which fires
            // Active_PropertyChanged. RefreshDataSource then redraws the rows that the handler
            // changed through SetActive, since SetActive raises no notification.
            treeListPrintItem.PostEditor();
            treeListPrintItem.RefreshDataSource();
        }

        /// <summary>
        /// 遮蔽checkbox外的滑鼠事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Checkbox_MouseDown(object sender, MouseEventArgs e)
        {
            if (!(sender is CheckEdit clickControl)) return;

            if (!(clickControl.GetViewInfo() is CheckEditViewInfo info)) return;

            var glyphRect = info.CheckInfo.GlyphRect;

            var cellRect = new Rectangle(new Point(0, 0), clickControl.Size);

            if (!glyphRect.Contains(e.Location) && cellRect.Contains(e.Location))
                ((DXMouseEventArgs)e).Handled = true; //這邊最直觀的解法是呼叫(sender as CheckEdit).Select()強制使焦點離開原本控制件, 但因這裡有 "可呼叫按鈕切換checkbox" 功能, 會使得checkbox無法切換會出現不盡人意結果
        }

        private void Form_Print_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The null-conditional guards the case where the controller was never created.
            _viewController?.Dispose();
        }

        private void TreeListPrintItem_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (!(treeListPrintItem.GetDataRecordByNode(e.Node) is VM_PrintItem viewModel)) return;

            // Disabled rows are drawn in the skin's non-editable colour so they read as greyed
            // out.
            if (!viewModel.Enable)
                e.Appearance.ForeColor = AutoColorDefine.FromSkin.CANNOT_EDIT_FORE;
        }

        private void TreeListPrintItem_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (!(treeListPrintItem.GetDataRecordByNode(treeListPrintItem.FocusedNode) is VM_PrintItem viewModel)) return;

            if (!viewModel.Enable) e.Cancel = true;
        }

        private sealed class ViewController : IDisposable
        {
            /// <summary>
            /// Holds roots and leaves in one flat list; roots have ParentID 0 and leaves hold their
            /// root's ID.
            /// </summary>
            public BindingList<VM_PrintItem> ViewModelList { get; } = new BindingList<VM_PrintItem>();

            public ViewController()
            {
                InitViewModelList();
            }

            public void Dispose()
            {
                foreach (var viewModel in ViewModelList)
                {
                    viewModel.PropertyChanged -= Active_PropertyChanged;
                }

                // The ID counter is static, so resetting it lets the next dialog number its rows
                // from 1 again.
                VM_PrintItem.ResetAutoId();
            }

            public IEnumerable<PrintItem> GetActivePrintItems()
            {
                // Roots are built with PrintItem 0, so this keeps only checked leaves. Unchecked
                // and indeterminate rows are dropped. The query is lazy and reads the list when
                // enumerated.
                return ViewModelList.Where(x => x.Active == true && x.PrintItem != 0).Select(x => x.PrintItem);
            }

            private void InitViewModelList()
            {
                // Only the Topology group is enabled: the root and Device start checked, while
                // Graph and the whole HWCONFIG group start disabled and unchecked.
                var topologyRoot = new VM_PrintItem(new PrintItemInfo(0, UserInterface.Topology), true);

                ViewModelList.Add(topologyRoot);
                ViewModelList.Add(new VM_PrintItem(topologyRoot.ID, new PrintItemInfo(PrintItem.Graph, PrintItem.Graph.GetDisplayName()), false));
                ViewModelList.Add(new VM_PrintItem(topologyRoot.ID, new PrintItemInfo(PrintItem.Device, PrintItem.Device.GetDisplayName()), true));

                var hwConfigRoot = new VM_PrintItem(new PrintItemInfo(0, UserInterface.HWCONFIG), false);

                ViewModelList.Add(hwConfigRoot);
                ViewModelList.Add(new VM_PrintItem(hwConfigRoot.ID, new PrintItemInfo(PrintItem.Parameter, PrintItem.Parameter.GetDisplayName()), false));
                ViewModelList.Add(new VM_PrintItem(hwConfigRoot.ID, new PrintItemInfo(PrintItem.Module, PrintItem.Module.GetDisplayName()), false));

                // Handlers are attached after all rows exist, so the Active assignments in the
                // constructors raise no cascade.
                foreach (var viewModel in ViewModelList)
                {
                    viewModel.PropertyChanged += Active_PropertyChanged;
                }
            }

            private void Active_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (!(sender is VM_PrintItem viewModel)) return;
                if (e.PropertyName != nameof(VM_PrintItem.Active)) return;

                // A root click pushes its state down; a leaf click recomputes its root, so the two
                // branches never call each other.
                if (viewModel.IsRoot)
                {
                    var leafList = ViewModelList.Where(x => x.ParentID == viewModel.ID && x.Enable);

                    // A root with no enabled leaves, such as HWCONFIG here, has nothing to cascade
                    // to.
                    if (!leafList.Any()) return;

                    // A null (indeterminate) root state is never copied to leaves. SetActive
                    // changes the leaves without raising events, so no leaf handler runs.
                    if (viewModel.Active != null)
                        leafList.ToList().ForEach(x => x.SetActive(viewModel.Active));
                }
                else
                {
                    var root = ViewModelList.FirstOrDefault(x => x.ID == viewModel.ParentID);
                    // A leaf whose ParentID matches no row in the list makes this throw.
                    if (root == null) throw new InvalidOperationException();

                    // Disabled leaves are ignored when deciding the root's state. For example, in
                    // Topology only Device counts: unchecking Device makes the set all false, so
                    // the root becomes false even though Graph was never enabled.
                    var leafList = ViewModelList.Where(x => x.ParentID == root.ID && x.Enable);

                    if (leafList.All(x => x.Active == true))
                        root.SetActive(true);
                    else if (leafList.All(x => x.Active == false))
                        root.SetActive(false);
                    else
                        root.SetActive(null);
                }
            }
        }

        private class PrintItemInfo
        {
            public PrintItemInfo(PrintItem printItem, string name)
            {
                PrintItem = printItem;
                Name = name;
            }

            public PrintItem PrintItem { get; }

            public string Name { get; }
        }

        private class VM_PrintItem : PropertyObservable
        {
            /// <summary>
            /// Starting at 1 keeps 0 free to mean "no parent".
            /// </summary>
            private static int _autoId = 1;

            private bool? _isChecked;

            public VM_PrintItem(PrintItemInfo printItemInfo, bool isEnable)
            {
                ParentID = 0;
                ID = _autoId++;
                Name = printItemInfo.Name;
                PrintItem = printItemInfo.PrintItem;
                Enable = isEnable;
                // A row starts checked exactly when it is enabled.
                Active = isEnable;
            }

            public VM_PrintItem(int parentId, PrintItemInfo printItemInfo, bool isEnable)
            {
                ID = _autoId++;
                ParentID = parentId;
                Name = printItemInfo.Name;
                PrintItem = printItemInfo.PrintItem;
                Enable = isEnable;
                Active = isEnable;
            }

            public int ID { get; }

            public int ParentID { get; }

            public bool? Active
            {
                get => _isChecked;
                set
                {
                    // Equal values return early, so re-assigning the same state raises no
                    // PropertyChanged and cannot re-enter the controller's handler.
                    if (value == _isChecked) return;

                    _isChecked = value;
                    OnPropertyChanged(nameof(Active));
                }
            }

            /// <summary>
            /// These Display attributes with AutoGenerateField false keep the property from
            /// becoming a generated tree column, which leaves Active as the visible field.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public bool IsRoot => ParentID == 0;

            [Display(AutoGenerateField = false)]
            public bool Enable { get; set; }

            [Display(AutoGenerateField = false)]
            public string Name { get; }

            [Display(AutoGenerateField = false)]
            public PrintItem PrintItem { get; }

            public static void ResetAutoId()
            {
                _autoId = 1;
            }

            /// <summary>
            /// Writes the backing field directly, without OnPropertyChanged, so cascades between a
            /// root and its leaves stop after one step.
            /// </summary>
            public void SetActive(bool? value)
            {
                _isChecked = value;
            }
        }
    }
}
