/*
 * Inserts a branch line into one network at the hit object and removes it again on undo.
 * ExecuteCore keeps the block returned by InsertBranch in Block; UnExecuteCore deletes that block
 * by its ID, redraws the network and returns focus to the object that was originally hit.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class AddBranchUndoableAction : LDUndoableActionBase
    {
        /// <summary>
        /// Null when InsertBranch produced nothing; both methods then skip all their work and
        /// notifications, so undoing a failed insert changes nothing.
        /// </summary>
        public BlockBase Block { get; private set; }

        public AddBranchUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            :base(graphicCanvas, networkID, parameter)
        {
        }

        protected override void ExecuteCore()
        {
            NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            this.Block = this.mainGraphicCanvas.InsertBranch(networkCanvas, parameter.LineType, parameter.CurrHitObjID, parameter.CurrHitType);
            if (this.Block != null)
            {
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                this.mainGraphicCanvas.OnContentModifiedByOperation();
            }
        }

        protected override void UnExecuteCore()
        {
            if (this.Block != null)
            {
                NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
                this.mainGraphicCanvas.DeleteBlock(networkCanvas, this.Block.ID, parameter.GlobalStartPosIndexList);
                this.mainGraphicCanvas.UpdateCanvas(networkCanvas);
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                this.mainGraphicCanvas.OnFocusOnPreviousBlock(networkCanvas, parameter.CurrHitObjID, true);
                this.mainGraphicCanvas.OnContentModifiedByOperation();
            }
        }
    }
}
