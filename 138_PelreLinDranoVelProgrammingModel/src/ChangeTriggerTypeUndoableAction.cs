/*
 * Changes the trigger type of one block and changes it back on undo. The old type is captured in
 * the constructor, so the action must exist before the new type is applied; ExecuteCore sets
 * parameter.TriggerType and UnExecuteCore sets the saved type, each after unfolding a folded
 * network.
 */
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class ChangeTriggerTypeUndoableAction : LDUndoableActionBase
    {
        /// <summary>
        /// Left at the enum's default value if the block with CurrHitObjID is missing at
        /// construction; undo then writes that default.
        /// </summary>
        private TRIGGER_TYPE oldType;

        public ChangeTriggerTypeUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            :base(graphicCanvas, networkID, parameter)
        {
            // The network with networkID has to exist when the action is constructed, because the
            // lookup result is used directly.
            BlockCanvasData block = (this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData).FindBlockByUUID(parameter.CurrHitObjID) as BlockCanvasData;
            if (block != null)
            {
                this.oldType = block.TriggerType(block);
            }
        }

        protected override void ExecuteCore()
        {
            NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (!this.mainGraphicCanvas.OnIsLoadContentOnlyHandler() && networkCanvas.IsFoldingIn())
            {
                (networkCanvas as NetworkCanvasData).TriggerFoldingOut((networkCanvas as NetworkCanvasData).FoldingOutHeight);
                this.mainGraphicCanvas.OnContentChangedHandler();
            }
            this.mainGraphicCanvas.ChangeTriggerType(networkCanvas, parameter.CurrHitObjID, parameter.TriggerType);
            this.mainGraphicCanvas.OnContentModifiedByOperation();
        }

        protected override void UnExecuteCore()
        {
            NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (!this.mainGraphicCanvas.OnIsLoadContentOnlyHandler() && networkCanvas.IsFoldingIn())
            {
                (networkCanvas as NetworkCanvasData).TriggerFoldingOut((networkCanvas as NetworkCanvasData).FoldingOutHeight);
                this.mainGraphicCanvas.OnContentChangedHandler();
            }
            // Restores the type read at construction rather than any type set in between.
            this.mainGraphicCanvas.ChangeTriggerType(networkCanvas, parameter.CurrHitObjID, oldType);
            this.mainGraphicCanvas.OnContentModifiedByOperation();
        }
    }
}
