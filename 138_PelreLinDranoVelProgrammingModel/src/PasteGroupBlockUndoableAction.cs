/*
 * Pastes a set of blocks into a network as an undoable step, and reverts it on undo by reloading
 * the network from XML captured before the paste. The constructor stores a canvas-made copy of the
 * blocks, and each execute pastes a fresh copy of that backup, so a redo never reuses objects
 * already placed on the canvas. Where the blocks go depends on the network and on the start and
 * end block IDs: onto the tail of an empty network, beside a single block, or across a range. Undo
 * restores focus or the area selection from the same IDs and index lists.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.Utility;
using System.Windows.Documents;

namespace PelreLin.DranoVel.Programming.Model
{
    public class PasteGroupBlockUndoableAction : LDUndoableActionBase
    {
        /// <summary>
        /// This default is overwritten by the parameter's direction in the constructor.
        /// </summary>
        private INSERT_DIRECTION insertDirection = INSERT_DIRECTION.INSERT_RIGHT;
        private List<ObjectBase> blocks = new List<ObjectBase>();
        private long startBlockID;
        private long endBlockID;
        /// <summary>
        /// Copy made at construction. It is never pasted itself, only copied again on each execute.
        /// </summary>
        private List<ObjectBase> backupBlocks = null;
        private long blockID;
        private long previousID;
        private HIT_TYPE hitType;
        private XElement NWxml;
        /// <summary>
        /// Network the blocks came from. Undo focuses it if it can still be found, else the target
        /// network.
        /// </summary>
        private long SrcNetworkID;

        #region Public Members

        public bool IsPaste
        {
            get;
            private set;
        }

        #endregion

        public PasteGroupBlockUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, long srcNetworkID, CreateBlockParameter parameter)
            : base(graphicCanvas, networkID, parameter)
        {
            this.startBlockID = parameter.StartBlockID;
            this.endBlockID = parameter.EndBlockID;
            this.insertDirection = parameter.InsertDirection;
            this.blocks = parameter.Blocks;
            this.backupBlocks = graphicCanvas.Copy(this.blocks);
            this.NWxml = parameter.NetworkXml;
            this.SrcNetworkID = srcNetworkID;
        }


        protected override void ExecuteCore()
        {
            // When the canvas asks for it, a loading indicator is started here and stopped at the
            // end of this method.
            if (mainGraphicCanvas.IsLoadingDecoratorManager)
            {
                UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));
            }

            // A fresh copy on every run keeps the backup untouched for later redos.
            this.blocks = mainGraphicCanvas.Copy(this.backupBlocks);
            // With nothing to paste, no paste happens and previousID is left as it was.
            if (this.blocks.Count != 0)
            {
                NetworkCanvasData network = mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
                if (network.IsFoldingIn())
                {
                    network.TriggerFoldingOut(network.FoldingOutHeight);
                    mainGraphicCanvas.OnContentChangedHandler();
                }

                // The neighbour search decides how DoPaste is called: first the block before the
                // start, else the block after the end. If neither exists, the end block ID itself
                // becomes previousID and DoPaste is called with false.
                IObject previousBlock = mainGraphicCanvas.FindPreviousBlockByUUID(network, this.startBlockID);
                if (previousBlock != null)
                {
                    this.previousID = previousBlock.ID;
                    DoPaste(network);
                }
                else
                {
                    previousBlock = mainGraphicCanvas.FindNextBlockByUUID(network, this.endBlockID);
                    if (previousBlock != null)
                    {
                        this.previousID = previousBlock.ID;
                        DoPaste(network);
                    }
                    else
                    {
                        this.previousID = this.endBlockID;
                        DoPaste(network, false);
                    }
                }
            }

            if (mainGraphicCanvas.IsLoadingDecoratorManager)
            {
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            }
        }

        /// <summary>
        /// Returns an ID only for a single pasted block of type BLOCK_NORMAL, else 0. Example:
        /// pasting one normal block with ID 57 gives 57, while pasting two blocks gives 0.
        /// </summary>
        private long GetFocusBlockID(List<ObjectBase> blocks)
        {
            long id = 0;
            if (blocks.Count == 1)
            {
                BlockBase block = blocks[0] as BlockBase;
                if (block != null && block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    id = block.ID;
                }
            }

            return id;
        }

        private void DoPaste(NetworkCanvasData networkCanvas, bool isFocusOnAreaSelection = true)
        {
            // An empty network has no anchor block, so the blocks are appended at its tail
            // whatever the IDs are.
            if (networkCanvas.IsEmptyContent())
            {
                IsPaste = mainGraphicCanvas.PasteBlocksOnTail(networkCanvas, this.blocks);
            }
            else if (this.startBlockID == this.endBlockID)
            {
                // Equal start and end IDs mean a single anchor. The blocks go next to it in
                // insertDirection, located with the start index list.
                IsPaste = mainGraphicCanvas.PasteBlocks(networkCanvas, this.startBlockID, this.insertDirection, this.blocks, this.parameter.GlobalStartPosIndexList);
                if (IsPaste)
                {
                    // FocusBlockID is set only on this single-anchor path, and only when the paste
                    // succeeded.
                    FocusBlockID = GetFocusBlockID(this.blocks);
                }
            }
            else if (this.startBlockID != this.endBlockID)
            {
                // Different IDs mark a range, so both the start and the end index lists are
                // passed.
                IsPaste = mainGraphicCanvas.PasteBlocks(networkCanvas, this.startBlockID, this.endBlockID, this.insertDirection, this.blocks, this.parameter.GlobalStartPosIndexList, this.parameter.GlobalEndPosIndexList);
            }

            mainGraphicCanvas.UpdateCanvas(networkCanvas);
            mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
            mainGraphicCanvas.OnContentModifiedByOperation();
            // The active area is redrawn around the pasted blocks only when the paste succeeded.
            if (IsPaste)
            {
                networkCanvas.UpdateActiveAreaShape(this.blocks);
                    
            }
        }

        protected override void UnExecuteCore()
        {
            // Undo is skipped while previousID is still zero, which is the case when no execute
            // has set it.
            if (this.previousID != 0)
            {
                // The whole network is rebuilt from the pre-paste XML instead of removing the
                // pasted blocks one by one.
                mainGraphicCanvas.ReloadNetWork(this.networkID, NWxml, false, false);

                mainGraphicCanvas.UpdateBranchMpsFlag(true);
                mainGraphicCanvas.UpdateCanvas(this.networkID);
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();

                // Focus prefers the network the blocks were copied from; if that lookup fails, the
                // target network is used.
                NetworkCanvasData networkCanvas = mainGraphicCanvas.FindNetworkByUUID(SrcNetworkID) as NetworkCanvasData;
                if (networkCanvas == null)
                {
                    networkCanvas = mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
                }

                mainGraphicCanvas?.OnFocusOnNetwork(networkCanvas);
                bool isVisible = false;
                if (startBlockID == endBlockID)
                {
                    // When the start ID equals the network's own ID, the selection is cleared and
                    // focus goes to the network's default in-link line position.
                    if (networkCanvas.ID == startBlockID)
                    {
                        mainGraphicCanvas?.OnAreaSelectionUnSelecting();
                        networkCanvas?.OnFocusOnDefaultInlinkLinePosition(true, false);
                        isVisible = true;
                    }
                    else
                    {
                        // If an area selection is active, it is redrawn around the block found at
                        // the start index list. Otherwise the end block receives focus.
                        var isSelecting = mainGraphicCanvas.IsActiveAreaSelectionHandler();
                        if (isSelecting)
                        {
                            if (parameter.GlobalStartPosIndexList != null)
                            {
                                var job = networkCanvas?.FindBlockByIndexList(parameter.GlobalStartPosIndexList);
                                if (job != null)
                                {
                                    networkCanvas?.UpdateActiveAreaShape(new List<ObjectBase>() { job as BlockBase });
                                    isVisible = true;
                                }
                            }
                        }
                        else
                        {
                            mainGraphicCanvas?.OnFocusOnBlock(networkCanvas, endBlockID, true);
                            isVisible = true;
                        }
                    }
                }
                else
                {
                    // For a range, the selection is redrawn to span its corner blocks.
                    UpdateActiveAreaShape(networkCanvas);
                    isVisible = true;
                }
                IsPaste = false;
                mainGraphicCanvas.OnContentModifiedByOperation();
                // If none of the branches above showed a selection or focus, the active area
                // selection is hidden.
                if (!isVisible)
                {
                    mainGraphicCanvas.OnHideActiveAreaSelectionHandler();

                }
            }
        }

        /// <summary>
        /// Computes the selection corners after undo. The start index list is resolved to a block
        /// and widened to its top-left block, and the end index list to its bottom-right block.
        /// Each corner falls back to startBlockID or endBlockID when its list is null or a lookup
        /// returns null.
        /// </summary>
        private void UpdateActiveAreaShape(NetworkCanvasData networkCanvas)
        {
            long beginId = startBlockID;
            long endId = endBlockID;
            if (parameter.GlobalStartPosIndexList != null)
            {
                var job = networkCanvas?.FindBlockByIndexList(parameter.GlobalStartPosIndexList);
                if (job != null)
                {
                    var startJob = mainGraphicCanvas?.FindTopLeftBlock(job as BlockBase);
                    if (startJob != null)
                    {
                        beginId = (startJob as BlockBase).ID;
                    }
                }
            }

            if (parameter.GlobalEndPosIndexList != null)
            {
                var job = networkCanvas?.FindBlockByIndexList(parameter.GlobalEndPosIndexList);
                if (job != null)
                {
                    var endJob = mainGraphicCanvas?.FindBottomRightBlock(job as BlockBase);
                    if (endJob != null)
                    {
                        endId = (endJob as BlockBase).ID;
                    }
                }
            }
            networkCanvas?.UpdateActiveAreaShape(beginId, endId);


        }
    }
}
