/*
 * Handles this device view's toolbar actions, its load-time setup, a developer export shortcut and
 * disposal. On load the product list is shown and the host form's key presses are watched, so
 * Ctrl+Shift+F12 in developer mode can write the non-root product entries to a text file. The
 * toolbar buttons either raise a tag-page notification for this station or open a modal CAN port
 * dialog for the node.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Obledex.Diagram.AS.DeviceView.Forms;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using DevExpress.XtraBars;
using SolsaVel.Network.Operator;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : DeviceViewBase, ISkinChangeable
    {
        private void BarButtonItem_ShowTagPage_ItemClick(object sender, ItemClickEventArgs e)
        {
            RaiseNotify_ShowTagPage(new ShowPLCTagViewEventArgs(StationId));
        }

        private void BarEditItemSetCanWorkingMode_ItemClick(object sender, ItemClickEventArgs e)
        {
            var nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);
            // The dialog receives the node info shell, its id and the main module obtained through
            // the node operator, and blocks until closed.
            var form = new Form_SetAsCpuCanPort(_nodeInfoShell, _nodeInfoShell.Id, nodeOperator.GetMainModuleBase(), null);
            form.ShowDialog();
        }

        private void UserControl_AS_DeviceView_Load(object sender, System.EventArgs e)
        {
            _userControl_ProductList.ShowProductList();
            // The control must already sit in a form when Load fires, since the handler is
            // attached to that form's KeyDown.
            this.ParentForm.KeyDown += new KeyEventHandler(ParentForm_KeyDown);
        }

        private void ParentForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.Shift && e.KeyCode == Keys.F12)
            {
                if (!ProjectInfo.IsDeveloperMode) return;
                try
                {
                    // Root entries are left out, and with nothing left no dialog is shown.
                    var data = _userControl_ProductList.ProdList.Where(x => !x.IsRoot);
                    if (!data.Any())
                        return;
                    var sfd = new SaveFileDialog();
                    sfd.Filter = "HWCONFIG Product Catalog|*.txt";
                    sfd.Title = "匯出產品列表";
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        // One product Text per line; the /select argument below makes Explorer
                        // open with the saved file highlighted.
                        var output = string.Join(Environment.NewLine, data.Select(x => x.Text));
                        System.IO.File.WriteAllText(sfd.FileName, output, Encoding.UTF8);
                        string args = $"/select, \"{sfd.FileName}\"";
                        Process.Start("explorer.exe", args);
                    }
                }
                catch (Exception ex)
                {
                    MyRestrictMessageBox.ShowDialog(
                        ex.ToString(), Common.Error, MessageBoxButtons.OK,
                        MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
            }
        }

        private int GetProductListPanelDefaultHeight()
        {
            // The cast truncates, so a height of 333 gives 199.8 and returns 199.
            return (int)(this.Height * 0.6);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Event unsubscription runs only after designer components and the base class are
            // disposed.
            this.UnsubscribeEvents();
        }
    }
}
