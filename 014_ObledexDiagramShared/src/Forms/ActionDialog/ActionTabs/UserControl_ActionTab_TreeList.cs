/*
 * Shows the same run flow and information box as the grid-based tab, but lists the controller's
 * VM_ModelList in a tree list. Each node's check box is bound to IsActive, and checking a parent
 * checks its children. RunTask clears the information, notifies listeners, then either warns that
 * no sub-item is active or shows Form_Processing modally. InitControl must run after the
 * controller is stored, because it binds to it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Language;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs
{
	public class UserControl_ActionTab_TreeList : XtraUserControl, ITaskRunnableTab, IImplement
	{
		private ViewControllerBase _viewController;

		private IContainer components;

		private MemoEdit memoEditInformation;

		private TableLayoutPanel tableLayoutPanel1;

		private Panel panel1;

		private GroupControl groupControlItem;

		private Panel panel3;

		private GroupControl groupControlInformation;

		protected MyRowMergeTreeList treeListTasks;

		public Action ActionClickNotify { get; set; }

		public UserControl_ActionTab_TreeList(ViewControllerBase viewController)
		{
			InitializeComponent();
			_viewController = viewController;
			InitControl();
			groupControlItem.Text = _viewController.GroupText;
		}

		public bool ImplementResult()
		{
			return _viewController.ImplementResult();
		}

		public void RunTask()
		{
			_viewController.Information = string.Empty;
			// Listeners are notified before the active-item check, so they run even when the
			// warning appears.
			ActionClickNotify?.Invoke();
			// The warning covers a missing task item, an empty sub-item list, and a list where
			// every sub-item's IsActive is false.
			if (_viewController.TaskItem == null || !_viewController.TaskItem.TaskSubItemList.Any() || _viewController.TaskItem.TaskSubItemList.All((TaskSubItem x) => !x.IsActive))
			{
				MyRestrictMessageBox.ShowDialog(_viewController.ActionText + ": " + SolsaVel.Language.Message.NoItem, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}
			new Form_Processing(_viewController.TaskItem.TaskSubItemList, false).ShowDialog(this);
		}

		private void InitControl()
		{
			memoEditInformation.DataBindings.Add("Text", _viewController, "Information", formattingEnabled: false, DataSourceUpdateMode.OnPropertyChanged);
			// Mono's binding does not follow PropertyChanged: the box takes the text on its own thread, which the task that sets it is not.
			_viewController.PropertyChanged += (sender, e) => { if (IsHandleCreated) BeginInvoke(new Action(() => memoEditInformation.Text = _viewController.Information)); };
			treeListTasks.OptionsBehavior.Editable = false;
			// The data source is set before ForceInitialize so that the nodes exist when ExpandAll
			// opens every level.
			treeListTasks.DataSource = _viewController.VM_ModelList;
			treeListTasks.ForceInitialize();
			treeListTasks.ExpandAll();
			// With recursive checking, checking a parent node also checks its child nodes.
			treeListTasks.OptionsBehavior.AllowRecursiveNodeChecking = true;
		}

		private void TreeListTasks_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
		{
			// Every cell's editor is made read-only first. Result cells then swap to a picture
			// editor with a blank NullText, so a missing image shows as an empty cell.
			e.RepositoryItem.ReadOnly = true;
			if (e.Column.FieldName == "Result")
			{
				RepositoryItemPictureEdit repositoryItemPictureEdit = new RepositoryItemPictureEdit
				{
					NullText = " "
				};
				e.RepositoryItem = repositoryItemPictureEdit;
			}
		}

		private void TreeListTasks_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
		{
			// Only the focused node's cells get the skin's selected background.
			if (e.Node.Focused)
			{
				e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// CheckBoxFieldName ties each node's check box to the model's IsActive property.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_ActionTab_TreeList));
			this.memoEditInformation = new DevExpress.XtraEditors.MemoEdit();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupControlItem = new DevExpress.XtraEditors.GroupControl();
			this.treeListTasks = new SolsaVel.Common.CustomUI.MyRowMergeTreeList();
			this.panel3 = new System.Windows.Forms.Panel();
			this.groupControlInformation = new DevExpress.XtraEditors.GroupControl();
			((System.ComponentModel.ISupportInitialize)(this.memoEditInformation.Properties)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.groupControlItem)).BeginInit();
			this.groupControlItem.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeListTasks)).BeginInit();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.groupControlInformation)).BeginInit();
			this.groupControlInformation.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.memoEditInformation, "memoEditInformation");
			this.memoEditInformation.Name = "memoEditInformation";
			this.memoEditInformation.Properties.AllowFocused = false;

			((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.memoEditInformation.Properties)).NullValuePrompt = resources.GetString("memoEditInformation.Properties.NullValuePrompt");
			this.memoEditInformation.Properties.ReadOnly = true;
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.panel1.Controls.Add(this.groupControlItem);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			this.groupControlItem.Controls.Add(this.treeListTasks);
			resources.ApplyResources(this.groupControlItem, "groupControlItem");
			this.groupControlItem.Name = "groupControlItem";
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
			this.treeListTasks.OptionsView.CheckBoxStyle = DevExpress.XtraTreeList.DefaultNodeCheckBoxStyle.Check;
			this.treeListTasks.OptionsView.ShowIndicator = false;
			this.treeListTasks.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeListTasks_CustomNodeCellEdit);
			this.treeListTasks.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListTasks_NodeCellStyle);
			this.panel3.Controls.Add(this.groupControlInformation);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			this.groupControlInformation.Controls.Add(this.memoEditInformation);
			resources.ApplyResources(this.groupControlInformation, "groupControlInformation");
			this.groupControlInformation.Name = "groupControlInformation";
			this.groupControlInformation.Tag = "訊息";
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ActionTab_General_UC";
			((System.ComponentModel.ISupportInitialize)(this.memoEditInformation.Properties)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.groupControlItem)).EndInit();
			this.groupControlItem.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeListTasks)).EndInit();
			this.panel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.groupControlInformation)).EndInit();
			this.groupControlInformation.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
