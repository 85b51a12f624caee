/*
 * Adds a trigger element to one network and removes it on undo, with a flag fixed at construction
 * choosing between a plain trigger and a function-block trigger. ExecuteCore unfolds a collapsed
 * network, inserts, focuses the new block and records its position in GlobalEndPosIndexList.
 * UnExecuteCore deletes the block at that position, redraws and returns focus to the originally
 * hit object.
 */
using System;
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class AddTriggerUndoableAction : LDUndoableActionBase
    {
        /// <summary>
        /// True selects InsertTriggerFb, which also receives parameter.Value; false selects
        /// InsertTrigger, which does not.
        /// </summary>
        private bool isFB;
        public AddTriggerUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter, bool isFB = false)
            :base(graphicCanvas, networkID, parameter)
        {
            this.isFB = isFB;
        }

        protected override void ExecuteCore()
        {
            NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            // On redo Block still holds the earlier trigger, so its ID converted to a GUID
            // replaces the parameter's GUID and the trigger keeps its identity.
            Guid triggerGuid = parameter.BlockGUID;
            if (this.Block != null)
            {
                triggerGuid = Utilities.LongToGuid(this.Block.ID);
            }
            if (!this.mainGraphicCanvas.OnIsLoadContentOnlyHandler() && networkCanvas.IsFoldingIn())
            {
                (networkCanvas as NetworkCanvasData).TriggerFoldingOut((networkCanvas as NetworkCanvasData).FoldingOutHeight);
                this.mainGraphicCanvas.OnContentChangedHandler();
            }
            if (this.isFB)
            {
                this.Block = this.mainGraphicCanvas.InsertTriggerFb(networkCanvas, parameter.TriggerType, parameter.CurrHitObjID, parameter.CurrHitType, parameter.Value,
                 parameter.IsCalcuateCanvas, triggerGuid, parameter.GlobalStartPosIndexList);
            }
            else
            {
                this.Block = this.mainGraphicCanvas.InsertTrigger(networkCanvas, parameter.TriggerType, parameter.CurrHitObjID, parameter.CurrHitType, parameter.IsCalcuateCanvas,
                 triggerGuid, parameter.GlobalStartPosIndexList);
            }
          
            if (this.Block != null)
            {
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                this.mainGraphicCanvas.OnFocusOnPreviousBlock(networkCanvas, this.Block.ID, true);
                // Captured after insertion because only then is the block's absolute position
                // known; UnExecuteCore deletes at this position.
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
                
                // Deletion uses the block's ID plus the end position recorded in ExecuteCore.
                this.mainGraphicCanvas.DeleteBlock(networkCanvas, this.Block.ID, parameter.GlobalEndPosIndexList);
                this.mainGraphicCanvas.UpdateCanvas(networkCanvas);
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                this.mainGraphicCanvas.OnFocusOnPreviousBlock(networkCanvas, parameter.CurrHitObjID, true);
                this.mainGraphicCanvas.OnContentModifiedByOperation();
                ((this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData))?.UpdateOnHitObjectNotificationEvent(IsNetworkBlockEmpty());
            }
        }
    }
}
