/*
 * Switches the coil type of one block and switches it back on undo. The previous type is read in
 * the constructor, so the action must be created before the change is applied; ExecuteCore applies
 * parameter.CoilType and UnExecuteCore applies the saved type, each after unfolding a collapsed
 * network.
 */
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class ChangeCoilTypeUndoableAction : LDUndoableActionBase
    {
        /// <summary>
        /// Stays at the enum's default value if no block with CurrHitObjID is found at construction
        /// time, and undo then applies that default.
        /// </summary>
        private COIL_TYPE oldType;

        public ChangeCoilTypeUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            :base(graphicCanvas, networkID, parameter)
        {
            // The network with networkID must exist when the action is built, since the lookup
            // result is used directly.
            BlockCanvasData block = (this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData).FindBlockByUUID(parameter.CurrHitObjID) as BlockCanvasData;
            if (block != null)
            {
                this.oldType = block.CoilType(block);
            }
        }

        protected override void ExecuteCore()
        {
            NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (!this.mainGraphicCanvas.OnIsLoadContentOnlyHandler() && networkCanvas.IsFoldingIn())
            {
                ((networkCanvas) as NetworkCanvasData).TriggerFoldingOut((networkCanvas as NetworkCanvasData).FoldingOutHeight);
                this.mainGraphicCanvas.OnContentChangedHandler();
            }
            this.mainGraphicCanvas.ChangeCoilType(networkCanvas, parameter.CurrHitObjID, parameter.CoilType);
            this.mainGraphicCanvas.OnContentModifiedByOperation();
        }

        protected override void UnExecuteCore()
        {
            NetworkCanvasData networkCanvas = this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (!this.mainGraphicCanvas.OnIsLoadContentOnlyHandler() && networkCanvas.IsFoldingIn())
            {
                ((networkCanvas) as NetworkCanvasData).TriggerFoldingOut((networkCanvas as NetworkCanvasData).FoldingOutHeight);
                this.mainGraphicCanvas.OnContentChangedHandler();
            }
            // Undo sets the type captured at construction, not the type the block has just before
            // undo.
            this.mainGraphicCanvas.ChangeCoilType(networkCanvas, parameter.CurrHitObjID, oldType);
            this.mainGraphicCanvas.OnContentModifiedByOperation();
        }
    }
}
