/*
 * Adds a prepared network to the canvas as an undoable step and removes it on undo. The network
 * object, insert direction and reference index are captured once at construction, so every redo
 * reinserts the same NetworkCanvasData instance at the same place. When the addition comes from a
 * paste, label renumbering and the content refresh are skipped in both directions, but the
 * modified notice is raised every time.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Undo and redo addNetwork operation.
    /// </summary>
    public class AddNetworkUndoableAction : AbstractUndoableAction
    {
        private GraphicProgCanvasData mainGraphicProgCanvas;
        private NetworkCanvasData networkCanvas;
        private INSERT_DIRECTION insertDir;
        private bool isCopy;
        private bool isFromPaste;
        /// <summary>
        /// Passed to InsertNetwork together with insertDir as the reference position for the
        /// insert.
        /// </summary>
        private int currentNetworkIndex;


        public AddNetworkUndoableAction(GraphicProgCanvasData graphicCanvas, NetworkCanvasData network,
            INSERT_DIRECTION pos, int currNetworkIndex, bool isCopy, bool isFromPaste)
            : base()
        {
            this.mainGraphicProgCanvas = graphicCanvas;
            this.networkCanvas = network;
            this.insertDir = pos;
            this.currentNetworkIndex = currNetworkIndex;
            this.isCopy = isCopy;
            this.isFromPaste = isFromPaste;
        }

        protected override void ExecuteCore()
        {
            mainGraphicProgCanvas.InsertNetwork(networkCanvas, insertDir, currentNetworkIndex, true, isCopy, false, isFromPaste);
            // The newly inserted network is left unselected.
            networkCanvas.Select(false);
            // For pastes, network labels are not renumbered and the content-changed refresh is not
            // raised here.
            if (!isFromPaste)
            {
                mainGraphicProgCanvas.UpdateNetworkLabelInfo();
                mainGraphicProgCanvas.OnUpdateWhenContentChangedEvent();
            }
            mainGraphicProgCanvas.OnContentModifiedByOperation();
            var currentNetwork = mainGraphicProgCanvas.FindNetworkByIndex(mainGraphicProgCanvas.CurrentNetworkIndex) as NetworkCanvasData;

            currentNetwork?.UpdateOnHitObjectNotificationEvent(true);

        }

        protected override void UnExecuteCore()
        {
            // Removes the same instance that was inserted. The object stays referenced by this
            // action, so its label is hidden rather than destroyed, ready for a redo.
            mainGraphicProgCanvas.DeleteNetwork(networkCanvas, true);
            if (!isFromPaste)
            {
                mainGraphicProgCanvas.UpdateCanvas(true, false);
                networkCanvas.HideNetworkLabel();
                mainGraphicProgCanvas.OnContentChangedHandler();
            }
            
            mainGraphicProgCanvas.OnContentModifiedByOperation();
        }
    }
}
