/*
 * Adds a jump element to one network at the hit position and removes it on undo. ExecuteCore
 * unfolds a collapsed network, calls InsertJump with the parameter's value and start position
 * list, and stores the resulting position in GlobalEndPosIndexList. UnExecuteCore removes the
 * block by ID at that stored position, redraws, and refocuses the object that was originally hit.
 */
using System;
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class AddJumpUndoableAction : LDUndoableActionBase
    {               
        public AddJumpUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            :base(graphicCanvas, networkID, parameter)
        {

        }

        protected override void ExecuteCore()
        {
            NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            // Redo reuses the GUID derived from the previously inserted block's ID, so the jump is
            // recreated with the same identity.
            Guid jumpGuid = parameter.BlockGUID;
            if (this.Block != null)
            {
                jumpGuid = Utilities.LongToGuid(this.Block.ID);
            }
            if (!this.mainGraphicCanvas.OnIsLoadContentOnlyHandler() && networkCanvas.IsFoldingIn())
            {
                (networkCanvas as NetworkCanvasData).TriggerFoldingOut((networkCanvas as NetworkCanvasData).FoldingOutHeight);
                this.mainGraphicCanvas.OnContentChangedHandler();
            }
            this.Block = this.mainGraphicCanvas.InsertJump(networkCanvas, parameter.CurrHitObjID, parameter.CurrHitType, parameter.Value, parameter.IsCalcuateCanvas,
                jumpGuid, parameter.GlobalStartPosIndexList);
            // Everything below is skipped when InsertJump returns null, leaving Block null so the
            // matching undo does nothing.
            if (this.Block != null)
            {
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                this.mainGraphicCanvas.OnFocusOnPreviousBlock(networkCanvas, this.Block.ID, true);
                parameter.GlobalEndPosIndexList = networkCanvas.FindAbsoluteBlockIndexListByUUID(this.Block.ID);
                this.mainGraphicCanvas.OnContentModifiedByOperation();
                (this.mainGraphicCanvas.FindNetworkByIndex(this.mainGraphicCanvas.CurrentNetworkIndex) as NetworkCanvasData).UpdateOnHitObjectNotificationEvent();
            }
        }

        protected override void UnExecuteCore()
        {
            if (this.Block != null)
            {
                NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
                if (!this.mainGraphicCanvas.OnIsLoadContentOnlyHandler() && networkCanvas.IsFoldingIn())
                {
                    ((networkCanvas) as NetworkCanvasData).TriggerFoldingOut((networkCanvas as NetworkCanvasData).FoldingOutHeight);
                    this.mainGraphicCanvas.OnContentChangedHandler();
                }
                
                // The end position list filled during ExecuteCore locates the block; the start
                // list is not used for removal.
                this.mainGraphicCanvas.DeleteBlock(networkCanvas, this.Block.ID, parameter.GlobalEndPosIndexList);
                this.mainGraphicCanvas.UpdateCanvas(networkCanvas);
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                this.mainGraphicCanvas.OnFocusOnPreviousBlock(networkCanvas, parameter.CurrHitObjID,true);
                this.mainGraphicCanvas.OnContentModifiedByOperation();
                ((this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData))?.UpdateOnHitObjectNotificationEvent(IsNetworkBlockEmpty());
            }
        }
    }
}
