/*
 * Deletes one block from a network as an undoable step, and restores it on undo by reloading the
 * whole network from XML captured before the deletion. Execute first picks a neighbour to take
 * focus: the block before the deleted one; else the network itself, when the deleted block is the
 * only one; else the block after it. If none is found, nothing is deleted. Undo runs only when
 * both the block ID and that neighbour ID are non-zero, so an execute that deleted nothing also
 * leaves undo with nothing to do.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Model
{
    public class DeleteBlockUndoableAction : LDUndoableActionBase
    {
        private long deleteBlockID;
        private long previousID;
        private HIT_TYPE hitType;
        /// <summary>
        /// Snapshot of the network taken before the deletion and supplied by the caller through the
        /// parameter. Undo replaces the network with it.
        /// </summary>
        private XElement NWxml;
        
        #region Public Members

        /// <summary>
        /// Result of the last DeleteBlock call; reset to false on undo.
        /// </summary>
        public bool IsRemove
        {
            get;
            private set;
        }

        #endregion

        public DeleteBlockUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            : base(graphicCanvas, networkID, parameter)
        {
            this.deleteBlockID = parameter.DeleteBlockID;
            this.NWxml = parameter.NetworkXml;
        }


        protected override void ExecuteCore()
        {
            // An ID of zero means no block was given, so the action does nothing.
            if (this.deleteBlockID == 0)
            {
                return;
            }

            NetworkCanvasData network = mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
            if (network.IsFoldingIn())
            {
                network.TriggerFoldingOut(network.FoldingOutHeight);

                mainGraphicCanvas.OnContentChangedHandler();
            }

            IObject previousBlock = mainGraphicCanvas.FindPreviousBlockByUUID(network, this.deleteBlockID);
            if (previousBlock != null)
            {
                this.previousID = previousBlock.ID;
                DoDelete(network);
                mainGraphicCanvas.OnFocusOnPreviousBlock(network, this.previousID, true);
                return;
            }
            else if (network.BlockCount() == 1)
            {
                this.previousID = network.ID;
                DoDelete(network);
                return;
            }
            else
            {
                // Here previousBlock holds the block after the deleted one, despite the variable
                // name.
                previousBlock = mainGraphicCanvas.FindNextBlockByUUID(network, this.deleteBlockID);
                if (previousBlock != null)
                {
                    this.previousID = previousBlock.ID;
                    DoDelete(network);
                    mainGraphicCanvas.OnFocusOnPreviousBlock(network, this.previousID, true);
                }
            }
        }

        private void DoDelete(NetworkCanvasData networkCanvas)
        {
            // The start index list from the parameter is handed to DeleteBlock along with the ID.
            IsRemove = mainGraphicCanvas.DeleteBlock(networkCanvas, this. deleteBlockID, parameter.GlobalStartPosIndexList);
            mainGraphicCanvas.UpdateCanvas(networkCanvas);
            mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
            mainGraphicCanvas.OnContentModifiedByOperation();
            // Neighbours are looked up by the deleted ID after the deletion. Focus goes to the one
            // before, else to the one after; if neither is found, the network's hit state is
            // refreshed with its emptiness.
            var previewOJB = networkCanvas.FindPreviousBlockByUUID(this. deleteBlockID);
            var nextOJB = networkCanvas.FindNextBlockByUUID(this. deleteBlockID);
            if (previewOJB != null)
            {
                mainGraphicCanvas.OnFocusOnBlockHandler(networkCanvas.ID, previewOJB.ID, true);
            }
            else if (nextOJB != null)
            {
                mainGraphicCanvas.OnFocusOnBlockHandler(networkCanvas.ID, nextOJB.ID, true);
            }
            else
            {
                (mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData)
                    ?.UpdateOnHitObjectNotificationEvent(IsNetworkBlockEmpty());
            }

        }
        

        protected override void UnExecuteCore()
        {
            // The non-short-circuit & evaluates both operands but gives the same result as &&.
            // Undo is skipped when execute found no neighbour, because previousID is then still
            // zero.
            if (this.deleteBlockID != 0 & this.previousID != 0)
            {
                // Reloading from the stored XML rebuilds the network as it was before the delete,
                // instead of reinserting the single block.
                mainGraphicCanvas.ReloadNetWork(this.networkID, NWxml, false, false);

                mainGraphicCanvas.UpdateBranchMpsFlag(true);
                mainGraphicCanvas.UpdateCanvas(this.networkID);
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();

                NetworkCanvasData networkCanvas = mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
                // Focus returns to the restored block by its original ID.
                mainGraphicCanvas.OnFocusOnPreviousBlock(networkCanvas, this.deleteBlockID, true);

                this.IsRemove = false;

                mainGraphicCanvas.OnContentModifiedByOperation();
                (mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData)
                    ?.UpdateOnHitObjectNotificationEvent(IsNetworkBlockEmpty());


            }
        }

    }
}
