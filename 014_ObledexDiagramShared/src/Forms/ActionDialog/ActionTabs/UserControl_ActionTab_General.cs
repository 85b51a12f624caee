/*
 * Shows a view controller's task items in a check-box grid and its information text in a read-only
 * memo box. RunTask clears the information, fires ActionClickNotify, and either warns that nothing
 * is active or opens Form_Processing modally over the task's sub-items. ImplementResult passes
 * straight to the controller. The constructor builds the designer controls first, then stores the
 * controller, then binds to it, and that order is needed because InitControl reads
 * _viewController.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Language;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs
{
	public class UserControl_ActionTab_General : XtraUserControl, ITaskRunnableTab, IImplement
	{
		private ViewControllerBase _viewController;

		private IContainer components;

		private MemoEdit memoEditInformation;

		private TableLayoutPanel tableLayoutPanel1;

		private Panel panel1;

		private GroupControl groupControlItem;

		private Panel panel3;

		private GroupControl groupControlInformation;

		private DevExpress.XtraGrid.GridControl gridControlTask;

		private DevExpress.XtraGrid.Views.Grid.GridView gridViewTask;

		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;

		private GridColumn gridColumnItem;

		private GridColumn gridColumnResult;

		public Action ActionClickNotify { get; set; }

		public UserControl_ActionTab_General(ViewControllerBase viewController)
		{
			InitializeComponent();
			_viewController = viewController;
			InitControl();
			groupControlItem.Text = _viewController.GroupText;
			// These two values replace the designer's fixed pixel sizes, so this code must stay
			// after InitializeComponent; the check-box width here overrides the 27 set there.
			gridViewTask.RowHeight = DPI.LogicalToDeviceUnits(25);
			gridViewTask.OptionsSelection.CheckBoxSelectorColumnWidth = DPI.LogicalToDeviceUnits(23);
		}

		public bool ImplementResult()
		{
			return _viewController.ImplementResult();
		}

		public void RunTask()
		{
			_viewController.Information = string.Empty;
			// The notification fires before the empty check, so listeners run even when the
			// warning is shown and nothing is processed.
			ActionClickNotify?.Invoke();
			// Three cases stop the run: no task item, an empty sub-item list, or a list where
			// every IsActive is false. For example, three sub-items all unchecked give the
			// warning.
			if (_viewController.TaskItem == null || !_viewController.TaskItem.TaskSubItemList.Any() || _viewController.TaskItem.TaskSubItemList.All((TaskSubItem x) => !x.IsActive))
			{
				MyRestrictMessageBox.ShowDialog(_viewController.ActionText + ": " + SolsaVel.Language.Message.NoItem, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}
			// ShowDialog blocks here until the processing form closes, with this control as its
			// owner.
			new Form_Processing(_viewController.TaskItem.TaskSubItemList, false).ShowDialog(this);
		}

		private void InitControl()
		{
			// The designer always enables MultiSelect in check-box row mode, so this override is
			// the only place the controller's setting takes effect.
			if (!_viewController.AllowSelect)
			{
				gridViewTask.OptionsSelection.MultiSelect = false;
			}
			memoEditInformation.DataBindings.Add("Text", _viewController, "Information", formattingEnabled: false, DataSourceUpdateMode.OnPropertyChanged);
			// Mono's binding does not follow PropertyChanged: the box takes the text on its own thread, which the task that sets it is not.
			_viewController.PropertyChanged += (sender, e) => { if (IsHandleCreated) BeginInvoke(new Action(() => memoEditInformation.Text = _viewController.Information)); };
			// The grid is initialized before it gets its data source, so the designer's view and
			// columns exist when the rows bind.
			gridControlTask.ForceInitialize();
			gridControlTask.DataSource = _viewController.VM_ModelList;
		}

		private void GridViewTask_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
		{
			// The Result column gets a picture editor whose NullText is a space, so a row with no
			// image shows a blank cell. A new editor is created on each call.
			if (e.Column == gridColumnResult)
			{
				RepositoryItemPictureEdit repositoryItemPictureEdit = new RepositoryItemPictureEdit
				{
					NullText = " "
				};
				e.RepositoryItem = repositoryItemPictureEdit;
			}
		}

		private void GridViewTask_RowStyle(object sender, RowStyleEventArgs e)
		{
			// Only the focused row gets the skin's selected colour. The designer turns off the
			// built-in focused-row appearance.
			if (gridViewTask.FocusedRowHandle == e.RowHandle)
			{
				e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
				e.HighPriority = false;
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
		/// The grid's check-box selector is bound to each row's IsActive field, and its two columns
		/// read the Item and Result fields.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_ActionTab_General));
			this.memoEditInformation = new DevExpress.XtraEditors.MemoEdit();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupControlItem = new DevExpress.XtraEditors.GroupControl();
			this.gridControlTask = new DevExpress.XtraGrid.GridControl();
			this.gridViewTask = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColumnItem = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumnResult = new DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.panel3 = new System.Windows.Forms.Panel();
			this.groupControlInformation = new DevExpress.XtraEditors.GroupControl();
			((System.ComponentModel.ISupportInitialize)(this.memoEditInformation.Properties)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.groupControlItem)).BeginInit();
			this.groupControlItem.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridControlTask)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewTask)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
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
			this.groupControlItem.Controls.Add(this.gridControlTask);
			resources.ApplyResources(this.groupControlItem, "groupControlItem");
			this.groupControlItem.Name = "groupControlItem";
			resources.ApplyResources(this.gridControlTask, "gridControlTask");
			this.gridControlTask.MainView = this.gridViewTask;
			this.gridControlTask.Name = "gridControlTask";
			this.gridControlTask.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
			this.gridControlTask.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewTask});
			this.gridViewTask.Appearance.SelectedRow.Options.UseBackColor = true;
			this.gridViewTask.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnItem,
            this.gridColumnResult});
			this.gridViewTask.DetailHeight = 408;
			this.gridViewTask.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
			this.gridViewTask.GridControl = this.gridControlTask;
			this.gridViewTask.Name = "gridViewTask";
			this.gridViewTask.OptionsBehavior.Editable = false;
			this.gridViewTask.OptionsCustomization.AllowColumnMoving = false;
			this.gridViewTask.OptionsCustomization.AllowFilter = false;
			this.gridViewTask.OptionsCustomization.AllowSort = false;
			this.gridViewTask.OptionsMenu.EnableColumnMenu = false;
			this.gridViewTask.OptionsNavigation.UseTabKey = false;
			this.gridViewTask.OptionsSelection.CheckBoxSelectorColumnWidth = 27;
			this.gridViewTask.OptionsSelection.CheckBoxSelectorField = "IsActive";
			this.gridViewTask.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridViewTask.OptionsSelection.EnableAppearanceFocusedRow = false;
			this.gridViewTask.OptionsSelection.EnableAppearanceHideSelection = false;
			this.gridViewTask.OptionsSelection.MultiSelect = true;
			this.gridViewTask.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CheckBoxRowSelect;
			this.gridViewTask.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DevExpress.Utils.DefaultBoolean.True;
			this.gridViewTask.OptionsView.ShowGroupPanel = false;
			this.gridViewTask.OptionsView.ShowIndicator = false;
			this.gridViewTask.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.GridViewTask_RowStyle);
			this.gridViewTask.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.GridViewTask_CustomRowCellEdit);
			this.gridColumnItem.AppearanceHeader.Options.UseTextOptions = true;
			this.gridColumnItem.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			resources.ApplyResources(this.gridColumnItem, "gridColumnItem");
			this.gridColumnItem.FieldName = "Item";
			this.gridColumnItem.MinWidth = 23;
			this.gridColumnItem.Name = "gridColumnItem";
			this.gridColumnResult.AppearanceHeader.Options.UseTextOptions = true;
			this.gridColumnResult.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			resources.ApplyResources(this.gridColumnResult, "gridColumnResult");
			this.gridColumnResult.FieldName = "Result";
			this.gridColumnResult.MinWidth = 23;
			this.gridColumnResult.Name = "gridColumnResult";
			resources.ApplyResources(this.repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
			this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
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
			this.Name = "UserControl_ActionTab_General";
			((System.ComponentModel.ISupportInitialize)(this.memoEditInformation.Properties)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.groupControlItem)).EndInit();
			this.groupControlItem.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridControlTask)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewTask)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
			this.panel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.groupControlInformation)).EndInit();
			this.groupControlInformation.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
