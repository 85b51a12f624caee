/*
 * Switches the contact type of one block and restores it on undo. The constructor reads the
 * block's current contact type, so the action has to be built before the change; ExecuteCore
 * applies parameter.SwitchType and UnExecuteCore reapplies the saved type, both after expanding a
 * folded network.
 */
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class ChangeContactTypeUndoableAction : LDUndoableActionBase
    {
        /// <summary>
        /// Keeps the enum's default value when CurrHitObjID matches no block at construction, and
        /// that default is what undo then writes.
        /// </summary>
        private CONTACT_TYPE oldType;

        public ChangeContactTypeUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            :base(graphicCanvas, networkID, parameter)
        {
            // Requires that the network with networkID exists when the action is created, because
            // the lookup result is used directly.
            BlockCanvasData block = (this.mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData).FindBlockByUUID(parameter.CurrHitObjID) as BlockCanvasData;
            if (block != null)
            {
                this.oldType = block.ContactType(block);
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
            this.mainGraphicCanvas.ChangeContactType(networkCanvas, parameter.CurrHitObjID, parameter.SwitchType);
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
            // The saved type from construction is written back, whatever the block holds at the
            // moment of undo.
            this.mainGraphicCanvas.ChangeContactType(networkCanvas, parameter.CurrHitObjID, oldType);
            this.mainGraphicCanvas.OnContentModifiedByOperation();
        }
    }
}
