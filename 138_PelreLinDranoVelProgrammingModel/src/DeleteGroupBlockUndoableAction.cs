/*
 * Deletes a group of blocks from one network as an undoable step, and restores them on undo by
 * reloading the network from XML captured beforehand. Only the first ID in the list decides which
 * neighbour receives focus: the block before it, else the block after it. When neither exists,
 * nothing is deleted and undo stays inert, because previousID remains zero. DoDelete sets no focus
 * itself, so ExecuteCore does it after each call.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Model
{
    public class DeleteGroupBlockUndoableAction : LDUndoableActionBase
    {
        private long previousID;
        private HIT_TYPE hitType;
        private XElement NWxml;
        /// <summary>
        /// The empty list is replaced in the constructor by the parameter's list. The action holds
        /// that same list instance, so changes made to it elsewhere show up here.
        /// </summary>
        private List<long> deleteBlocksID = new List<long>();
        private FrameworkElement uiElement;

        #region Public Members

        public bool IsRemove
        {
            get;
            private set;
        }

        #endregion

        public DeleteGroupBlockUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            : base(graphicCanvas, networkID, parameter)
        {
            this.deleteBlocksID = parameter.DeleteBlocksID;
            this.NWxml = parameter.NetworkXml;
        }


        protected override void ExecuteCore()
        {
            // An empty list means nothing to delete, and undo will then skip as well.
            if (this.deleteBlocksID.Count == 0)
            {
                return;
            }

            NetworkCanvasData network = mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
            if (network.IsFoldingIn())
            {
                network.TriggerFoldingOut(network.FoldingOutHeight);

                mainGraphicCanvas.OnContentChangedHandler();
            }

            // Example: for IDs [12, 13], the block before 12 is looked up first. Only if 12 has no
            // predecessor is the block after 12 tried.
            IObject previousBlock = mainGraphicCanvas.FindPreviousBlockByUUID(network, this.deleteBlocksID[0]);
            if (previousBlock != null)
            {
                this.previousID = previousBlock.ID;
                DoDelete(network);
                mainGraphicCanvas.OnFocusOnPreviousBlock(network, previousID, true);
                return;
            }
            else
            {
                previousBlock = mainGraphicCanvas.FindNextBlockByUUID(network, this.deleteBlocksID[0]);
                if (previousBlock != null)
                {
                    this.previousID = previousBlock.ID;
                    DoDelete(network);
                    mainGraphicCanvas.OnFocusOnPreviousBlock(network, previousID, true);
                }
            }
        }

        private void DoDelete(NetworkCanvasData networkCanvas)
        {
            // DeleteGroupBlock receives the whole list in one call, and its result sets IsRemove.
            IsRemove = mainGraphicCanvas.DeleteGroupBlock(networkCanvas, this.deleteBlocksID);
            mainGraphicCanvas.UpdateCanvas(networkCanvas);
            mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
            mainGraphicCanvas.OnContentModifiedByOperation();
        }
        

        protected override void UnExecuteCore()
        {
            // Both operands of & are evaluated; the outcome matches &&. Undo needs a non-empty
            // list and a neighbour recorded by execute.
            if (this.deleteBlocksID.Count != 0 & this.previousID != 0)
            {
                mainGraphicCanvas.ReloadNetWork(this.networkID, NWxml, false, false);

                mainGraphicCanvas.UpdateBranchMpsFlag(true);
                mainGraphicCanvas.UpdateCanvas(this.networkID);
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();

                NetworkCanvasData networkCanvas = mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
                
                // Focus goes to the first block of the group once it has been restored.
                mainGraphicCanvas.OnFocusOnPreviousBlock(networkCanvas, deleteBlocksID[0], true);

                this.IsRemove = false;

                mainGraphicCanvas.OnContentModifiedByOperation();
            }
        }
    }
}
