// Adapted from 009 (./Forms/ActionDialog/ActionTabs/EtherCAT/ActionTab_General_UC.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.Repository;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using DevExpress.Utils;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using DevExpress.XtraEditors;
using SolsaVel.Network;
using SolsaVel.Common.CustomUI.Appearance;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.ActionDialog.ActionTabs.EtherCAT
{
    /// <summary>
    /// User control for one action tab: a check-box task tree bound to the view controller's model
    /// list, above a read-only message box bound to its Information text.
    /// </summary>
    internal class ActionTab_General_UC : DevExpress.XtraEditors.XtraUserControl, ITaskRunnableTab, IImplement
    {
        public Action ActionClickNotify { get; set; }
        private ViewControllerBase _viewController;

        private IContainer components;
        private MemoEdit memoEditInformation;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private GroupControl groupControlItem;
        private Panel panel3;
        private GroupControl groupControlInformation;
        private MyRowMergeTreeList treeListTasks;

        public ActionTab_General_UC(ViewControllerBase viewController)
        {
            // Designer setup must run before InitControl, which binds to the controls it creates;
            // the controller must be set first because InitControl reads it.
            this.InitializeComponent();
            _viewController = viewController;
            this.InitControl();

            groupControlItem.Text = _viewController.GroupText;
        }

        public bool ImplementResult()
        {
            return _viewController.ImplementResult();
        }

        public void RunTask()
        {
            // Clearing the message before notifying lets listeners start from an empty message box
            // on every run.
            _viewController.Information = string.Empty;
            ActionClickNotify?.Invoke();

            // Warns and stops when there is no task item, no sub-items, or every sub-item is
            // inactive; the progress window opens only if at least one is active.
            if (_viewController.TaskItem == null || !_viewController.TaskItem.TaskSubItemList.Any() || _viewController.TaskItem.TaskSubItemList.All(x => !x.IsActive))
            {
                MyRestrictMessageBox.ShowDialog($"{_viewController.ActionText}: {SolsaVel.Language.Message.NoItem}", SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }
            // Modal with this control as owner, so RunTask returns only after the progress window
            // closes.
            var processingUI = new Form_Processing(_viewController.TaskItem.TaskSubItemList, false);
            processingUI.ShowDialog(this);
        }

        private void InitControl()
        {
            // OnPropertyChanged pushes each edit straight to the controller instead of waiting for
            // validation.
            memoEditInformation.DataBindings.Add(nameof(memoEditInformation.Text), _viewController, nameof(_viewController.Information), false, DataSourceUpdateMode.OnPropertyChanged);
            treeListTasks.OptionsBehavior.Editable = false;
            this.treeListTasks.DataSource = _viewController.VM_ModelList;
            // Forces the nodes to be built from the data source now, so ExpandAll has nodes to
            // expand.
            this.treeListTasks.ForceInitialize();
            this.treeListTasks.ExpandAll();
            this.treeListTasks.OptionsBehavior.AllowRecursiveNodeChecking = true;
        }

        private void TreeListTasks_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            var t = e.RepositoryItem;
            // Every cell editor is read-only; only the check boxes bound to IsActive toggle tasks.
            t.ReadOnly = true;
            if (e.Column.FieldName == "Result")
            {
                // The Result column shows an image; the single-space NullText keeps empty results
                // blank instead of showing default null text.
                e.RepositoryItem = new RepositoryItemPictureEdit() { NullText = " " };
            }
        }

        private void TreeListTasks_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Focused)
            {
                // Colors only the focused node, since the tree draws no row indicator.
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ActionTab_General_UC));
            this.memoEditInformation = new MemoEdit();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.groupControlItem = new GroupControl();
            this.treeListTasks = new MyRowMergeTreeList();
            this.panel3 = new Panel();
            this.groupControlInformation = new GroupControl();
            ((ISupportInitialize)this.memoEditInformation.Properties).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)this.groupControlItem).BeginInit();
            this.groupControlItem.SuspendLayout();
            ((ISupportInitialize)this.treeListTasks).BeginInit();
            this.panel3.SuspendLayout();
            ((ISupportInitialize)this.groupControlInformation).BeginInit();
            this.groupControlInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // memoEditInformation
            // 
            resources.ApplyResources(this.memoEditInformation, "memoEditInformation");
            this.memoEditInformation.Name = "memoEditInformation";
            this.memoEditInformation.Properties.AllowFocused = false;
            this.memoEditInformation.Properties.NullValuePrompt = resources.GetString("memoEditInformation.Properties.NullValuePrompt");
            this.memoEditInformation.Properties.ReadOnly = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupControlItem);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupControlItem
            // 
            this.groupControlItem.Controls.Add(this.treeListTasks);
            resources.ApplyResources(this.groupControlItem, "groupControlItem");
            this.groupControlItem.Name = "groupControlItem";
            // 
            // treeListTasks
            // 
            this.treeListTasks.AlwaysExpanded = false;
            this.treeListTasks.CheckBoxFieldName = "IsActive";
            resources.ApplyResources(this.treeListTasks, "treeListTasks");
            this.treeListTasks.Name = "treeListTasks";
            this.treeListTasks.OptionsBehavior.ReadOnly = true;
            this.treeListTasks.OptionsBehavior.SmartMouseHover = false;
            this.treeListTasks.OptionsCustomization.AllowColumnMoving = false;
            this.treeListTasks.OptionsCustomization.AllowFilter = false;
            this.treeListTasks.OptionsCustomization.AllowSort = false;
            this.treeListTasks.OptionsFind.AllowFindPanel = false;
            this.treeListTasks.OptionsMenu.EnableColumnMenu = false;
            this.treeListTasks.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListTasks.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListTasks.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListTasks.OptionsView.CheckBoxStyle = DefaultNodeCheckBoxStyle.Check;
            this.treeListTasks.OptionsView.ShowIndicator = false;
            this.treeListTasks.CustomNodeCellEdit += new GetCustomNodeCellEditEventHandler(this.TreeListTasks_CustomNodeCellEdit);
            this.treeListTasks.NodeCellStyle += new GetCustomNodeCellStyleEventHandler(this.TreeListTasks_NodeCellStyle);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.groupControlInformation);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // groupControlInformation
            // 
            this.groupControlInformation.Controls.Add(this.memoEditInformation);
            resources.ApplyResources(this.groupControlInformation, "groupControlInformation");
            this.groupControlInformation.Name = "groupControlInformation";
            this.groupControlInformation.Tag = "訊息";
            // 
            // ActionTab_General_UC
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ActionTab_General_UC";
            ((ISupportInitialize)this.memoEditInformation.Properties).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)this.groupControlItem).EndInit();
            this.groupControlItem.ResumeLayout(false);
            ((ISupportInitialize)this.treeListTasks).EndInit();
            this.panel3.ResumeLayout(false);
            ((ISupportInitialize)this.groupControlInformation).EndInit();
            this.groupControlInformation.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Tree row view model: wraps a TaskSubItem and forwards its changes, or stands alone as a
    /// named row with its own check state.
    /// </summary>
    public class ActionTab_General_VM : PropertyObservable
    {
        /// <summary>
        /// A shared 1x1 bitmap gives standalone rows a non-null Result image.
        /// </summary>
        static readonly Bitmap SmallBitmap = new Bitmap(1, 1);
        TaskSubItem _subItem;
        bool? _isActive;
        string _name;
        Image _result = SmallBitmap;

        internal ActionTab_General_VM(TaskSubItem subItem)
        {
            this._subItem = subItem;
            this._subItem.PropertyChanged += this.SubItem_PropertyChanged;
        }

        internal ActionTab_General_VM(string name)
        {
            // Standalone rows have no sub-item, so no event is hooked and IsActive and Result come
            // from local fields.
            this._name = name;
        }

        [Display(AutoGenerateField = false)]
        public int ID { get; set; }
        [Display(AutoGenerateField = false)]
        public int ParentID { get; set; }

        /// <summary>
        /// A null from a tri-state check box becomes false on the sub-item; the change is raised
        /// when the sub-item reports it, not here.
        /// </summary>
        public bool? IsActive { get => (_subItem != null) ? _subItem.IsActive : _isActive; set { if (_subItem != null) _subItem.IsActive = value ?? false; else { _isActive = value; this.OnPropertyChanged(nameof(this.IsActive)); } } }
        [Display(ResourceType = typeof(SolsaVel.Language.Common), Name = nameof(SolsaVel.Language.Common.Item))]
        public string Name { get => (_subItem != null) ? _subItem.Name : _name; }
        [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = nameof(SolsaVel.Language.UserInterface.Result))]
        public Image Result { get => (_subItem != null) ? _subItem.ResultImage : _result; }

        public bool IsSameTaskSubItem(TaskSubItem subItem)
        {
            return this._subItem == subItem;
        }

        private void SubItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Compares against this type's IsActive name, so it relies on TaskSubItem using the
            // same property name.
            if (e.PropertyName == nameof(this.IsActive))
            {
                this.OnPropertyChanged(nameof(IsActive));
                return;
            }
            if (e.PropertyName == nameof(TaskSubItem.Result))
            {
                this.OnPropertyChanged(nameof(Result));
                return;
            }
        }
    }
}
