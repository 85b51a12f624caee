using System;
using System.Windows.Forms;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.ProductList;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.AS.DeviceView
{
    /// <summary>
    /// The view's drop of a product from the product list, and the redraws after a drag that the
    /// model refused.
    /// </summary>
    public sealed partial class UserControl_AS_DeviceView
    {
        private static ProductListCustomNode DraggedProduct(DragEventArgs e) =>
            e.Data?.GetData(typeof(ProductListCustomNode)) as ProductListCustomNode;

        private void DiagramControl_DragEnter(object sender, DragEventArgs e) =>
            e.Effect = DraggedProduct(e) != null && UiState != UiState.Online ? DragDropEffects.Copy : DragDropEffects.None;

        private void DiagramControl_DragOver(object sender, DragEventArgs e) => DiagramControl_DragEnter(sender, e);

        private void DiagramControl_DragLeave(object sender, EventArgs e) => diagramControl.Invalidate();

        /// <summary>A dropped product is added where a double click in the product list adds it.</summary>
        private void DiagramControl_DragDrop(object sender, DragEventArgs e)
        {
            var node = DraggedProduct(e);
            if (node != null && UiState != UiState.Online) AddByMouseDoubleClick(node.DeviceId, node.Text);
        }

        /// <summary>A refused drag puts the dragged item back by drawing the node again from the model.</summary>
        private void ReLocateDeviceTobackPosition() => Redraw(false);

        private void RefreshNode(DiagramContainer_Module_As module) => Redraw(false);

        /// <summary>Box drags are cancelled while dragging, so a dropped box only goes back to its place.</summary>
        private void ExchangeFcBox() => Redraw(false);

        private bool IsCurrentFocus(Guid nodeId) => CurrentFocus != null && CurrentFocus.NodeId == nodeId;

        /// <summary>The view's own state is set; the host hears of it as the base view tells it.</summary>
        private void OnUiStateChanged(UiState uiState, bool raiseNotify) => base.SetUiState(uiState, raiseNotify);
    }
}
