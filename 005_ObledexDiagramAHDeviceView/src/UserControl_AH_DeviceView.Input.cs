using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.DeviceView.ProductList;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.AH.DeviceView
{
    /// <summary>
    /// The view's mouse, key and drag handlers that the designer wires: a product dragged from the
    /// product list onto a slot or the pre-add rack is added there, a right click opens the popup menu.
    /// </summary>
    public sealed partial class UserControl_AH_DeviceView
    {
        private static ProductListCustomNode DraggedProduct(DragEventArgs e) =>
            e.Data?.GetData(typeof(ProductListCustomNode)) as ProductListCustomNode;

        /// <summary>A point of the diagram as the canvas sees it: relative to the canvas's origin.</summary>
        internal static System.Drawing.Point GetControlPoint(DiagramCanvas canvas, System.Drawing.Point documentPoint, System.Drawing.Point fallback)
        {
            if (canvas == null) return fallback;
            return new System.Drawing.Point(documentPoint.X - (int)canvas.Origin.X, documentPoint.Y - (int)canvas.Origin.Y);
        }

        private MyResult<Guid> AddByUiModule(DiagramContainer_Slot slot, int deviceId) =>
            _nodeOperator.AddModuleToSlot(slot.RackId, slot.SlotIndex, deviceId, true);

        private MyResult<Guid> AddByUiRack(DiagramShape_PreAddEntityRack rack, int deviceId)
        {
            Guid rackId = _nodeOperator.AddRack(deviceId, rack.RackId);
            return rackId != Guid.Empty ? MyResult<Guid>.OK(rackId) : MyResult<Guid>.Failure(string.Empty);
        }

        /// <summary>The slot or pre-add rack under a screen point, or null.</summary>
        private DiagramItem DropTarget(int screenX, int screenY)
        {
            var item = diagramControl.CalcHitItem(diagramControl.PointToClient(new System.Drawing.Point(screenX, screenY)));
            while (item != null && !(item is DiagramContainer_Slot) && !(item is DiagramShape_PreAddEntityRack))
            {
                item = item.ParentItem;
            }
            return item;
        }

        private void RemoveGuideLine()
        {
            if (_connectorNormal != null)
            {
                diagramControl.Items.Remove(_connectorNormal);
                _connectorNormal = null;
            }
        }

        private void DiagramControl_DragOver(object sender, DragEventArgs e)
        {
            var target = DraggedProduct(e) != null && UiState == UiState.Normal && !_nodeOperator.IsOnlineMode() ? DropTarget(e.X, e.Y) : null;
            if (target == null)
            {
                RemoveGuideLine();
                e.Effect = DragDropEffects.None;
                return;
            }
            if (_connectorNormal == null)
            {
                _connectorNormal = new DiagramConnector();
                diagramControl.Items.Add(_connectorNormal);
            }
            _connectorNormal.EndItem = target;
            e.Effect = DragDropEffects.Copy;
        }

        private void DiagramControl_DragLeave(object sender, EventArgs e) => RemoveGuideLine();

        private void DiagramControl_DragDrop(object sender, DragEventArgs e)
        {
            var node = DraggedProduct(e);
            if (node != null) AddFriendlyModuleEnd(node, e);
            RemoveGuideLine();
        }

        private void DiagramControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (UiState != UiState.Normal) return;
            if (e.Control && e.KeyCode == Keys.X) Cut(true);
            if (e.Control && e.KeyCode == Keys.C) Copy(true);
            if (e.Control && e.KeyCode == Keys.V) Paste(true, true);
            if (e.KeyCode == Keys.Delete) Delete(true);
        }

        private void DiagramControl_MouseDown(object sender, MouseEventArgs e)
        {
            _canSelectionChanged = true;
        }

        private void DiagramControl_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            var item = GetFirstSelectableParentItem(GetFirstSelectableItem(e));
            if (item != null) diagramControl.SelectItem(item);
            foreach (var link in popupMenu.ItemLinks.OfType<BarItemLink>())
            {
                link.Item.Visibility = BarItemVisibility.Never;
            }
            if (_nodeOperator.IsOnlineMode())
            {
                if (item is DiagramContainer_Module_Ah onlineModule && onlineModule.GetModuleBase() != null) ShowMenuOnline(onlineModule.GetModuleBase());
            }
            else if (item is DiagramContainer_Module_Ah module)
            {
                ShowMenuEditModule(module.GetModuleBase()?.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType ?? SolsaVel.Define.Enum.DetailModuleType.None);
            }
            else if (item is DiagramContainer_Slot || item is DiagramShape_PreAddEntityRack)
            {
                ShowMenuAddModule(item);
            }
            else
            {
                ShowMenuEditRack(item);
            }
            popupMenu.ShowPopup(Cursor.Position);
        }
    }
}
