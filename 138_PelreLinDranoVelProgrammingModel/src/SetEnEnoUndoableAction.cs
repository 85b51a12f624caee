/*
 * Changes a block's EN setting as an undoable action and restores the earlier value on undo. Both
 * directions look up the network, unfold it when needed, and find the block's ObjBlock by GUID.
 * They then refresh the canvas, focus the block and mark the content modified. They differ only in
 * the EN value they apply.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Use to set block's en, eno property
    /// </summary>
    public class SetEnEnoUndoableAction : LDUndoableActionBase
    {
        /// <summary>
        /// Taken from the creation parameter at construction, so undo returns to the state before
        /// this action.
        /// </summary>
        private bool oldEN;
        private bool oldENO;
        private bool newEN;
        private bool newENO;

        public bool isAllowToggle { get; set; } = true;

        public SetEnEnoUndoableAction(GraphicProgCanvasData graphCanvas,
                                      long networkID,
                                      CreateBlockParameter parameter,
                                      bool newEN, bool newENO)
                      : base(graphCanvas, networkID, parameter)
        {
            oldEN = parameter.EN;
            oldENO = parameter.ENO;
            this.newEN = newEN;
            this.newENO = newENO;
        }

        protected override void ExecuteCore()
        {
            NetworkCanvasData network = mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
            // A network that no longer exists makes the action do nothing.
            if (network == null)
            {
                return;
            }

            // Folding out when cursor in a folding in network
            if (!mainGraphicCanvas.OnIsLoadContentOnlyHandler() && network.IsFoldingIn())
            {
                // Unfolding happens before the block is looked up and focused; it is skipped when
                // the canvas only loads content.
                network.TriggerFoldingOut(network.FoldingOutHeight);
                // When undo/redo folding out a network, should save previous state about IsFoldingIn value.
                mainGraphicCanvas.OnContentChangedHandler();
            }

            // belong network is valid
            ObjBlock blockObj = FindBlockObject(network, parameter.BlockGUID);
            // If the block is gone, the network may still have been unfolded, but nothing else
            // changes.
            if (blockObj != null)
            {
                // SetEnEnoType receives the EN value alone.
                blockObj.SetEnEnoType(this.newEN);

                // The canvas layout is refreshed first, followed by the change notification, focus
                // on the block, and finally the modified flag.
                mainGraphicCanvas.UpdateCanvas(network);
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                mainGraphicCanvas.OnFocusOnBlock(network, blockObj.ID, true);
                mainGraphicCanvas.OnContentModifiedByOperation();
            }
        }

        protected override void UnExecuteCore()
        {
            NetworkCanvasData network = mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
            if (network == null)
            {
                return;
            }

            // Folding out when cursor in a folding in network
            if (!mainGraphicCanvas.OnIsLoadContentOnlyHandler() && network.IsFoldingIn())
            {
                network.TriggerFoldingOut(network.FoldingOutHeight);
                // When undo/redo folding out a network, should save previous state about IsFoldingIn value.
                mainGraphicCanvas.OnContentChangedHandler();
            }

            // belong network is valid
            ObjBlock blockObj = FindBlockObject(network, parameter.BlockGUID);
            if (blockObj != null)
            {
                blockObj.SetEnEnoType(this.oldEN);

                mainGraphicCanvas.UpdateCanvas(network);
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                mainGraphicCanvas.OnFocusOnBlock(network, blockObj.ID, true);
                mainGraphicCanvas.OnContentModifiedByOperation();
            }
        }

        /// <summary>
        /// Converts the GUID to the long id used by the network, finds the block canvas, and
        /// returns its shape part as ObjBlock. It returns null when either lookup finds nothing or
        /// when the part is not an ObjBlock.
        /// </summary>
        private ObjBlock FindBlockObject(NetworkCanvasData networkCanvas, Guid BlockGUID)
        {
            ObjBlock blockObj = null;
            long blockId = Utilities.GuidToLong(BlockGUID);
            BlockCanvasData blockCanvas = networkCanvas.FindBlockByUUID(blockId) as BlockCanvasData;
            if (blockCanvas != null)
            {
                blockObj = blockCanvas.FindBlockShapePart() as ObjBlock;
            }
            return blockObj;
        }
    }
}
