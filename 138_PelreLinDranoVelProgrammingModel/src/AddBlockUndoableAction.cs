using System;
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Undo step that inserts an instruction block (API, function, function block or command).
    /// </summary>
    public class AddBlockUndoableAction : LDUndoableActionBase
    {        

        public AddBlockUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            :base(graphicCanvas, networkID, parameter)
        {
        }

        protected override void ExecuteCore()
        {
            NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            Guid blockGuid = parameter.BlockGUID;
            // On redo Block still holds the earlier block, so its ID is turned back into a Guid
            // and the new block keeps the same identity.
            if (this.Block != null)
            {
                blockGuid = Utilities.LongToGuid(this.Block.ID);
            }
            // A folded network is unfolded first so the insert and its layout run against the full
            // height; this is skipped in load-only mode.
            if (!this.mainGraphicCanvas.OnIsLoadContentOnlyHandler() && networkCanvas.IsFoldingIn())
            {
                (networkCanvas as NetworkCanvasData).TriggerFoldingOut((networkCanvas as NetworkCanvasData).FoldingOutHeight);
                this.mainGraphicCanvas.OnContentChangedHandler();
            }
            this.Block = this.mainGraphicCanvas.InsertBlock(networkCanvas, parameter.Api, parameter.CurrHitObjID, parameter.CurrHitType, parameter.InstructionType, parameter.IsCalcuateCanvas,
                 blockGuid, parameter.GlobalStartPosIndexList);
            if (this.Block != null)
            {
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                this.mainGraphicCanvas.OnFocusOnPreviousBlock(networkCanvas, this.Block.ID, true);
                // The end index path is taken after the insert and used by undo, because the
                // block's position can differ from the start path.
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

                // Unfolding has to happen before the delete, for the same reason as in the execute
                // step.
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
