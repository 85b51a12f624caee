// Adapted from 009 (./UserControl_CoeObjectDictionary.ParameterTransfer.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    // The parameter download/upload of the CoE object dictionary pages, through the network's
    // EtherCAT communication for the page's node, and the check-all box drawn in the Index header.
    internal static class CoeObjectDictionaryParameterTransfer
    {
        internal static void Transfer(PelreLin.DranoVel.Network.EtherCAT.Network network, System.Guid nodeId, bool download)
        {
            var communication = network.EtherCATCommunication;
            if (communication == null)
                return;
            var canceled = new ReferenceBool();
            var result = download
                ? communication.DownloadParameter(nodeId, _ => { }, _ => { }, canceled)
                : communication.UploadParameter(nodeId, _ => { }, _ => { }, canceled);
            if (!result.Result)
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Draws the Index header with the tri-state check-all box (Tag: true, false or null for
        /// mixed) where the mouse click handler looks for it.
        /// </summary>
        internal static void DrawCheckAllHeader(TreeList treeList, ColumnHeaderCustomDrawEventArgs e, bool? checkAll)
        {
            if (e.Column == null || e.Column.FieldName != "Index")
                return;
            e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
            var box = new Rectangle(e.Bounds.Left + treeList.TreeLevelWidth, DPI.LogicalToDeviceUnits(e.Bounds.Top + 3), DPI.LogicalToDeviceUnits(22), DPI.LogicalToDeviceUnits(18));
            var state = checkAll == true ? ButtonState.Checked : checkAll == false ? ButtonState.Normal : ButtonState.Checked | ButtonState.Inactive;
            ControlPaint.DrawCheckBox(e.Graphics, box.X, box.Y, box.Height, box.Height, state);
            TextRenderer.DrawText(e.Graphics, e.Column.Caption, treeList.Font, new Rectangle(box.Right, e.Bounds.Top, e.Bounds.Right - box.Right, e.Bounds.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            e.Handled = true;
        }
    }

    internal sealed partial class UserControl_SlaveCoeObjectDictionary
    {
        private void TreeListParameter_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
            => CoeObjectDictionaryParameterTransfer.DrawCheckAllHeader(treeListParameter, e, repositoryItemCheckEditCheckAll.Tag as bool?);

        private partial class ViewController
        {
            public void ParameterDownload() => CoeObjectDictionaryParameterTransfer.Transfer(_network, _nodeInfo.Id, true);

            public void ParameterUpload() => CoeObjectDictionaryParameterTransfer.Transfer(_network, _nodeInfo.Id, false);
        }
    }

    internal sealed partial class UserControl_MasterCoeObjectDictionaryPage
    {
        private void TreeListParameter_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
            => CoeObjectDictionaryParameterTransfer.DrawCheckAllHeader(treeListParameter, e, repositoryItemCheckEditCheckAll.Tag as bool?);

        private partial class ViewController
        {
            public void ParameterDownload() => CoeObjectDictionaryParameterTransfer.Transfer(_network, _nodeInfo.Id, true);

            public void ParameterUpload() => CoeObjectDictionaryParameterTransfer.Transfer(_network, _nodeInfo.Id, false);
        }
    }
}
