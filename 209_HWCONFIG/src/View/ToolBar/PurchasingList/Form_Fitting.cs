/*
 * Lets the user edit a purchasing list's transistor and relay fitting options through two switch
 * controls that share one view model. The constructor opens an edit on the part list. Closing with
 * OK accepts the edit only after the cable and board checks pass, while closing with Cancel rolls
 * it back. On load, panes for unsupported fitting types are hidden and the window shrinks; if
 * neither type is supported, the form closes at once.
 */
using DevExpress.XtraEditors;
using SolsaVel.Common.CustomUI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HWCONFIG.View.ToolBar.PurchasingList
{
	internal sealed class Form_Fitting : MyRestoreXtraForm
	{
		private Form_PurchasingList.VM_PurchasingList _vm;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel1;

		private TableLayoutPanel tableLayoutPanel2;

		private SimpleButton simpleButtonDefault;

		private SimpleButton simpleButtonOk;

		private LabelControl labelControl1;

		private TableLayoutPanel tableLayoutPanel3;

		private UserControl_Switch userControl_Switch1;

		private UserControl_Switch userControl_Switch2;

		private DevExpress.XtraBars.BarManager barManager;

		private DevExpress.XtraBars.BarDockControl barDockControlTop;

		private DevExpress.XtraBars.BarDockControl barDockControlBottom;

		private DevExpress.XtraBars.BarDockControl barDockControlLeft;

		private DevExpress.XtraBars.BarDockControl barDockControlRight;

		public Form_Fitting(Form_PurchasingList.VM_PurchasingList vm)
		{
			base.Icon = Icon.FromHandle(Properties.Resources.buy_32x32.GetHicon());
			InitializeComponent();
			_vm = vm;
			// Starts the edit that FormClosing rolls back with CancelEdit when the dialog is
			// cancelled.
			_vm.PartList.BeginEdit();
			// Appends a space and the module count to the label's designer text.
			labelControl1.Text += string.Format(string.Format(" {0}", _vm.PartList.ModuleCount));
		}

		private void SimpleButtonDefault_Click(object sender, EventArgs e)
		{
			// Resets the part list to its defaults inside the open edit, so Cancel can still undo
			// this.
			_vm.PartList.SetDefault();
		}

		private void Form_Fitting_FormClosing(object sender, FormClosingEventArgs e)
		{
			// On Windows shutdown, neither the checks nor the rollback run.
			if (e.CloseReason != CloseReason.WindowsShutDown)
			{
				if (base.DialogResult == DialogResult.OK)
				{
					// The checks run in a fixed order: transistor cable, transistor board, relay
					// cable, relay board. The first failure shows that part's LastErrorMsg and
					// cancels the close, so the user stays in the dialog.
					bool result = _vm.PartList.Transistor.CheckCable();
					if (!result)
					{
						MyRestrictMessageBox.ShowDialog(_vm.PartList.Transistor.LastErrorMsg, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						e.Cancel = !result;
						return;
					}
					result = _vm.PartList.Transistor.CheckBoard();
					if (!result)
					{
						MyRestrictMessageBox.ShowDialog(_vm.PartList.Transistor.LastErrorMsg, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						e.Cancel = !result;
						return;
					}
					result = _vm.PartList.Relay.CheckCable();
					if (!result)
					{
						MyRestrictMessageBox.ShowDialog(_vm.PartList.Relay.LastErrorMsg, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						e.Cancel = !result;
						return;
					}
					result = _vm.PartList.Relay.CheckBoard();
					if (!result)
					{
						MyRestrictMessageBox.ShowDialog(_vm.PartList.Relay.LastErrorMsg, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						e.Cancel = !result;
					}
					else
					{
						// All four checks passed, so result is true and the close goes ahead.
						e.Cancel = !result;
					}
				}
				else if (base.DialogResult == DialogResult.Cancel)
				{
					_vm.PartList.CancelEdit();
				}
			}
		}

		private void Form_Fitting_Load(object sender, EventArgs e)
		{
			bool flag = true;
			if (_vm.PartList.IsSupportSwitch(SolsaVel.Define.Enum.FittingType.Transistor))
			{
				userControl_Switch1.UpdateFocus(SolsaVel.Define.Enum.FittingType.Transistor, _vm);
				flag = false;
			}
			else
			{
				// Hiding a pane zeroes its column and halves the client width, so 600 px becomes
				// 300, and 150 px if both panes are hidden.
				userControl_Switch1.Visible = false;
				tableLayoutPanel3.ColumnStyles[0].Width = 0f;
				base.ClientSize = new Size(base.ClientSize.Width / 2, base.ClientSize.Height);
			}
			if (_vm.PartList.IsSupportSwitch(SolsaVel.Define.Enum.FittingType.Relay))
			{
				userControl_Switch2.UpdateFocus(SolsaVel.Define.Enum.FittingType.Relay, _vm);
				flag = false;
			}
			else
			{
				userControl_Switch2.Visible = false;
				tableLayoutPanel3.ColumnStyles[1].Width = 0f;
				base.ClientSize = new Size(base.ClientSize.Width / 2, base.ClientSize.Height);
			}
			// Neither fitting type can be switched, so there is nothing to edit.
			if (flag)
			{
				Close();
			}
			Text = _vm.Name;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The Ok button carries DialogResult.OK, so clicking it closes the dialog and triggers the
		/// checks in FormClosing.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Fitting));
			tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			simpleButtonDefault = new DevExpress.XtraEditors.SimpleButton();
			simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
			labelControl1 = new DevExpress.XtraEditors.LabelControl();
			tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			userControl_Switch2 = new UserControl_Switch();
			userControl_Switch1 = new UserControl_Switch();
			barManager = new DevExpress.XtraBars.BarManager(components);
			barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			tableLayoutPanel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			tableLayoutPanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)barManager).BeginInit();
			SuspendLayout();
			resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 2);
			tableLayoutPanel1.Controls.Add(labelControl1, 0, 0);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 0, 1);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
			tableLayoutPanel2.Controls.Add(simpleButtonDefault, 0, 0);
			tableLayoutPanel2.Controls.Add(simpleButtonOk, 2, 0);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			resources.ApplyResources(simpleButtonDefault, "simpleButtonDefault");
			simpleButtonDefault.Name = "simpleButtonDefault";
			simpleButtonDefault.Click += new System.EventHandler(SimpleButtonDefault_Click);
			simpleButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(simpleButtonOk, "simpleButtonOk");
			simpleButtonOk.Name = "simpleButtonOk";
			labelControl1.Appearance.Options.UseFont = true;
			resources.ApplyResources(labelControl1, "labelControl1");
			labelControl1.Name = "labelControl1";
			resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
			tableLayoutPanel3.Controls.Add(userControl_Switch2, 1, 0);
			tableLayoutPanel3.Controls.Add(userControl_Switch1, 0, 0);
			tableLayoutPanel3.Name = "tableLayoutPanel3";
			resources.ApplyResources(userControl_Switch2, "userControl_Switch2");
			userControl_Switch2.Name = "userControl_Switch2";
			resources.ApplyResources(userControl_Switch1, "userControl_Switch1");
			userControl_Switch1.Name = "userControl_Switch1";
			barManager.DockControls.Add(barDockControlTop);
			barManager.DockControls.Add(barDockControlBottom);
			barManager.DockControls.Add(barDockControlLeft);
			barManager.DockControls.Add(barDockControlRight);
			barManager.Form = this;
			barDockControlTop.CausesValidation = false;
			resources.ApplyResources(barDockControlTop, "barDockControlTop");
			barDockControlTop.Manager = barManager;
			barDockControlBottom.CausesValidation = false;
			resources.ApplyResources(barDockControlBottom, "barDockControlBottom");
			barDockControlBottom.Manager = barManager;
			barDockControlLeft.CausesValidation = false;
			resources.ApplyResources(barDockControlLeft, "barDockControlLeft");
			barDockControlLeft.Manager = barManager;
			barDockControlRight.CausesValidation = false;
			resources.ApplyResources(barDockControlRight, "barDockControlRight");
			barDockControlRight.Manager = barManager;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(tableLayoutPanel1);
			base.Controls.Add(barDockControlLeft);
			base.Controls.Add(barDockControlRight);
			base.Controls.Add(barDockControlBottom);
			base.Controls.Add(barDockControlTop);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "Form_Fitting";
			FormClosing += new System.Windows.Forms.FormClosingEventHandler(Form_Fitting_FormClosing);
			Load += new System.EventHandler(Form_Fitting_Load);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			tableLayoutPanel2.ResumeLayout(false);
			tableLayoutPanel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)barManager).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
