using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.Axis.UI.ViewModel;

namespace PelreLin.Plc.Corner.Motion.Axis.UI
{
    /// <summary>
    /// Picks the servo an axis is bound to: the "no device" entry, or one of the devices under the
    /// servo root (each with the axis already bound to it). OK takes the chosen one into the view
    /// model's CurrentServoDevice; the servo root itself is no choice.
    /// </summary>
    internal class XtraForm_SelectDevice : XtraForm
    {
        private readonly ViewModel_XtraForm_SelectDevice _VModel;
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly SimpleButton _ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
        private readonly SimpleButton _cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };

        public XtraForm_SelectDevice(ViewModel_XtraForm_SelectDevice vModel)
        {
            _VModel = vModel;
            Text = ResourceAxis.ServoDevice;
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(_ok);
            buttons.Controls.Add(_cancel);
            Controls.Add(_tree);
            Controls.Add(buttons);
            AcceptButton = _ok;
            CancelButton = _cancel;

            foreach (var node in _VModel.DataTreeList.Where(x => x.ParentID == (int)ViewModel_XtraForm_SelectDevice.NodeID.Root))
                _tree.Nodes.Add(CreateNode(node));
            _tree.ExpandAll();
            _tree.SelectedNode = FindNode(_tree.Nodes, _VModel.CurrentServoDevice) ?? _tree.Nodes[0];
            _tree.AfterSelect += (sender, e) => _ok.Enabled = IsChoice(e.Node);
            _ok.Enabled = IsChoice(_tree.SelectedNode);
            _ok.Click += (sender, e) => _VModel.CurrentServoDevice = (_tree.SelectedNode?.Tag as ViewModel_TreeNode_Device)?.ServoDevice;
        }

        private TreeNode CreateNode(ViewModel_TreeNode_Device item)
        {
            string text = item.DeviceName;
            if (_VModel.IsColumnNodeIDVisible && !string.IsNullOrEmpty(item.NodeID))
                text += " [" + item.NodeID + "]";
            if (!string.IsNullOrEmpty(item.BindingAxisName))
                text += " - " + item.BindingAxisName;
            var node = new TreeNode(text) { Tag = item };
            foreach (var child in _VModel.DataTreeList.Where(x => x.ParentID == item.ID && x.ID != item.ID))
                node.Nodes.Add(CreateNode(child));
            return node;
        }

        private static bool IsChoice(TreeNode node)
        {
            var item = node?.Tag as ViewModel_TreeNode_Device;
            return item != null && item.ID != (int)ViewModel_XtraForm_SelectDevice.NodeID.ServoDriverRoot;
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, object device)
        {
            if (device == null) return null;
            foreach (TreeNode node in nodes)
            {
                if ((node.Tag as ViewModel_TreeNode_Device)?.ServoDevice == device) return node;
                var found = FindNode(node.Nodes, device);
                if (found != null) return found;
            }
            return null;
        }
    }
}
