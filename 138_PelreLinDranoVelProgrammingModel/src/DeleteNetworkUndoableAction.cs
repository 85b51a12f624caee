/*
 * Removes a whole network from the canvas as an undoable step and puts it back on undo. Before
 * deleting, execute records where the network sat (after its predecessor, or before the others
 * when it has none) and saves its XML. After the delete, it shifts the remaining networks by the
 * deleted height. Undo reinserts the same network object at the recorded spot and reloads its
 * content from the saved XML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Undo and redo DeleteNetwork operation.
    /// </summary>
    public class DeleteNetworkUndoableAction : AbstractUndoableAction
    {
        private GraphicProgCanvasData mainGraphicProgCanvas;
        private NetworkCanvasData networkCanvas;
        /// <summary>
        /// Chosen in ExecuteCore: INSERT_AFTER relative to preIndex when a previous network exists,
        /// else INSERT_BEFORE.
        /// </summary>
        INSERT_DIRECTION insertDir;
        /// <summary>
        /// Set only when a previous network exists. Otherwise it keeps its earlier value, which on
        /// the first run is 0, and is used with INSERT_BEFORE.
        /// </summary>
        private int preIndex;
        private XElement beforeNWXML;

        public DeleteNetworkUndoableAction(GraphicProgCanvasData mainCanvas, NetworkCanvasData networkCanvas) : base()
        {
            mainGraphicProgCanvas = mainCanvas;
            this.networkCanvas = networkCanvas;
        }

        protected override void ExecuteCore()
        {
            var pNetwork = mainGraphicProgCanvas.FindPreviousNetworkByUUID(networkCanvas.ID);
            if (pNetwork != null)
            {
                preIndex = mainGraphicProgCanvas.FindNetworkIndexByID(pNetwork.ID);
                insertDir = INSERT_DIRECTION.INSERT_AFTER;
            }
            else
            {
                insertDir = INSERT_DIRECTION.INSERT_BEFORE;
            }

            // Captured on every execute, so a redo saves the network state as it stands at that
            // moment.
            beforeNWXML = mainGraphicProgCanvas.GetNetworkXml(networkCanvas.ID);

            // Read before the deletion, because the height is needed afterwards to move the other
            // networks.
            var delHeigh = networkCanvas.Height;

            INetwork trNetwork = null;
            Boolean isPre = false;
            // Picks the anchor for moving positions: the previous network if there is one, else
            // the next one.
            var pr = mainGraphicProgCanvas.FindPreviousNetworkByUUID(this.networkCanvas.ID);
            if (pr == null)
            {
                trNetwork = mainGraphicProgCanvas.FindNextNetworkByUUID(this.networkCanvas.ID);
            }
            else
            {
                trNetwork = pr;
                isPre = true;
            }

            mainGraphicProgCanvas.DeleteNetwork(networkCanvas, true);

            // The position shift is skipped when there is no neighbour, no event object, or while
            // the canvas only loads content.
            if (trNetwork != null && mainGraphicProgCanvas.EventObject != null && !mainGraphicProgCanvas.EventObject.OnIsLoadContentOnlyHandler())
            {
                var moveHeigh = -delHeigh;

                // Example: deleting a network of height 120 that follows network A calls
                // UpdateRemainingYPosition with A's ID, -120 and mode 1. Anchoring on the next
                // network uses mode 0.
                if (isPre)
                    mainGraphicProgCanvas.GraphicLayoutCalculator.UpdateRemainingYPosition(mainGraphicProgCanvas, trNetwork.ID, moveHeigh, 1);
                else
                    mainGraphicProgCanvas.GraphicLayoutCalculator.UpdateRemainingYPosition(mainGraphicProgCanvas, trNetwork.ID, moveHeigh, 0);

            }

            networkCanvas.HideNetworkLabel();
            mainGraphicProgCanvas.OnUpdateWhenContentChangedEvent();
            mainGraphicProgCanvas.OnContentModifiedByOperation();
        }

        protected override void UnExecuteCore()
        {

            // The network is inserted first so it exists again, then reloaded to restore its
            // blocks from the XML taken before deletion.
            mainGraphicProgCanvas.InsertNetwork(networkCanvas, insertDir, preIndex, true, false, true, false);
            mainGraphicProgCanvas.ReloadNetWork(networkCanvas.ID, this.beforeNWXML, false, false);

            mainGraphicProgCanvas.UpdateBranchMpsFlag(true);
            mainGraphicProgCanvas.UpdateNetworkLabelInfo();
            mainGraphicProgCanvas.OnUpdateWhenContentChangedEvent();
            mainGraphicProgCanvas.OnContentModifiedByOperation();
        }
    }
}
