/*
 * Replaces one block with another in a network: a new block is inserted at the hit position, then
 * the block named by DeleteBlockID is deleted and focus moves to the new block. ExecuteCore runs
 * ExecuteAddBlock then ExecuteDeleteBlock; UnExecuteCore runs UnExecuteAddBlock, which removes the
 * new block, then UnExecuteDeleteBlock, which reloads the network from parameter.NetworkXml.
 * focusObjID links the two halves: it is set only when a deletion ran and gates the reload on
 * undo.
 */
using System;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class ChangeBlockUndoableAction : LDUndoableActionBase
    {
        /// <summary>
        /// Non-zero only after DoDelete ran; UnExecuteDeleteBlock treats it as the sign that a
        /// deletion must be reversed.
        /// </summary>
        private long focusObjID;
        private GraphicProgCanvasData graphicCanvas;
        private CreateBlockParameter createBlockParameter;

        public ChangeBlockUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            : base(graphicCanvas, networkID, parameter)
        {
            this.networkID = networkID;
            this.graphicCanvas = graphicCanvas;
            this.createBlockParameter = parameter;
        }

        protected override void ExecuteCore()
        {
            NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            this.ExecuteAddBlock(networkCanvas);
            // The old block is removed only when the replacement was actually inserted, so a
            // failed insert leaves the network unchanged.
            if (this.Block != null)
            {
                this.ExecuteDeleteBlock(networkCanvas);
                this.mainGraphicCanvas.OnFocusOnBlock(networkCanvas, this.Block.ID, true);
            }
            this.graphicCanvas.OnHideActiveEditors();
        }

        protected override void UnExecuteCore()
        {
            // The added block is removed first; the later network reload from the saved XML is
            // what brings the deleted block back.
            this.UnExecuteAddBlock();
            this.UnExecuteDeleteBlock();
            this.graphicCanvas.OnHideActiveEditors();
        }

        private void ExecuteAddBlock(NetworkCanvasData networkCanvas)
        {
            Guid blockGuid = this.createBlockParameter.BlockGUID;
            if (this.Block != null)
            {
                blockGuid = Utilities.LongToGuid(this.Block.ID);
            }

            if (!this.mainGraphicCanvas.OnIsLoadContentOnlyHandler() && networkCanvas.IsFoldingIn())
            {
                (networkCanvas as NetworkCanvasData).TriggerFoldingOut((networkCanvas as NetworkCanvasData).FoldingOutHeight);
                this.mainGraphicCanvas.OnContentChangedHandler();
            }
            // Uses the parameter's API and instruction type; on redo blockGuid carries the
            // previous block's identity.
            this.Block = this.mainGraphicCanvas.InsertBlock(networkCanvas, createBlockParameter.Api, createBlockParameter.CurrHitObjID,
                createBlockParameter.CurrHitType, createBlockParameter.InstructionType, createBlockParameter.IsCalcuateCanvas, blockGuid,
                createBlockParameter.GlobalStartPosIndexList);
            // When the parameter says a function block exists, its input and output lists are
            // copied onto the new block.
            if (Block is BlockCanvasData blockCanvasData && createBlockParameter.IsFBExist)
            {
                blockCanvasData.UpdateFunctionBlocksInfo(createBlockParameter.Inputs, createBlockParameter.Outputs);
            }
            if (this.Block != null)
            {
                this.mainGraphicCanvas.UpdateCanvas(networkCanvas);
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                // Stored for UnExecuteAddBlock, which deletes the added block at this position.
                createBlockParameter.GlobalEndPosIndexList = networkCanvas.FindAbsoluteBlockIndexListByUUID(this.Block.ID);
                this.mainGraphicCanvas.OnContentModifiedByOperation();
                (this.mainGraphicCanvas.FindNetworkByIndex(this.mainGraphicCanvas.CurrentNetworkIndex) as NetworkCanvasData).UpdateOnHitObjectNotificationEvent();
            }
        }

        private void UnExecuteAddBlock()
        {
            if (this.Block != null)
            {
                NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
                if (!this.mainGraphicCanvas.OnIsLoadContentOnlyHandler() && networkCanvas.IsFoldingIn())
                {
                    ((networkCanvas) as NetworkCanvasData).TriggerFoldingOut((networkCanvas as NetworkCanvasData).FoldingOutHeight);
                    this.mainGraphicCanvas.OnContentChangedHandler();
                }
                this.mainGraphicCanvas.DeleteBlock(networkCanvas, this.Block.ID, createBlockParameter.GlobalEndPosIndexList);
                this.mainGraphicCanvas.UpdateCanvas(networkCanvas);
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                this.mainGraphicCanvas.OnFocusOnPreviousBlock(networkCanvas, createBlockParameter.CurrHitObjID, true);
                this.mainGraphicCanvas.OnContentModifiedByOperation();
                (this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData).UpdateOnHitObjectNotificationEvent(IsNetworkBlockEmpty());
            }
        }

        /// <summary>
        /// Does nothing when DeleteBlockID is 0, which turns the whole action into a plain insert.
        /// </summary>
        private void ExecuteDeleteBlock(NetworkCanvasData networkCanvas)
        {
            long deleteBlockID = this.createBlockParameter.DeleteBlockID;
            if (deleteBlockID != 0)
            {
                IObject pobject = null;
                pobject = this.GetFocusBlock(networkCanvas, deleteBlockID);
                if (pobject != null)
                {
                    // Setting focusObjID here is what later allows UnExecuteDeleteBlock to reload
                    // the network.
                    this.focusObjID = pobject.ID;
                    this.DoDelete(networkCanvas);
                }
                else if (networkCanvas.BlockCount()==1)
                {
                    // If the block is not found but the network holds exactly one block, the
                    // network's own ID becomes focusObjID so the deletion still runs and undo
                    // still reloads.
                    this.focusObjID = networkCanvas.ID;
                    this.DoDelete(networkCanvas);
                }
                else
                {
                    pobject = this.GetFocusBlock(networkCanvas, deleteBlockID);
                    if (pobject != null)
                    {
                        this.focusObjID = pobject.ID;
                        this.DoDelete(networkCanvas);
                    }
                }
            }
        }

        private IObject GetFocusBlock(NetworkCanvasData networkCanvas, long deleteBlockID)
        {
            return networkCanvas.FindBlockByUUID(deleteBlockID);
        }

        private void DoDelete(NetworkCanvasData networkCanvas)
        {
            long deleteBlockID = this.createBlockParameter.DeleteBlockID;
            // Deletes by DeleteBlockID at the start position list, not by focusObjID.
            this.mainGraphicCanvas.DeleteBlock(networkCanvas, deleteBlockID, createBlockParameter.GlobalStartPosIndexList);
            this.mainGraphicCanvas.UpdateCanvas(true, false);
            this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
            this.mainGraphicCanvas.OnContentModifiedByOperation();
            ((this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData))?.UpdateOnHitObjectNotificationEvent(IsNetworkBlockEmpty());
        }

        private void UnExecuteDeleteBlock()
        {
            long deleteBlockID = this.createBlockParameter.DeleteBlockID;
            XElement networkXml = this.createBlockParameter.NetworkXml;
            // Both IDs must be non-zero: a block was requested for deletion and DoDelete actually
            // ran.
            if (deleteBlockID != 0 & this.focusObjID != 0)
            {
                // The whole network is replaced by the XML held in the parameter; the two false
                // flags are passed unchanged as in the other reload calls.
                this.mainGraphicCanvas.ReloadNetWork(this.networkID, networkXml, false, false);
                this.mainGraphicCanvas.UpdateBranchMpsFlag(true);
                this.mainGraphicCanvas.UpdateCanvas(this.networkID);
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                NetworkCanvasData networkCanvasData = this.mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
                // Focus is placed relative to the deleted block, which the reload has brought
                // back.
                this.mainGraphicCanvas.OnFocusOnPreviousBlock(networkCanvasData, deleteBlockID, true);

                this.mainGraphicCanvas.OnContentModifiedByOperation();
                ((this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData))?.UpdateOnHitObjectNotificationEvent(IsNetworkBlockEmpty());
            }
        }
    }
}
