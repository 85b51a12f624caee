/*
 * Moves block focus from a source block to a destination block, possibly in another network, as an
 * undoable step: ExecuteCore focuses the destination and UnExecuteCore refocuses the source. A
 * zero network or block ID on either side makes that direction do nothing.
 */
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Model
{
    public class FocusBlockUndoableAction : AbstractUndoableAction
    {
        GraphicProgCanvasData mainGraphicProgCanvas;
        long SrcNetworkID;
        long SrcBlockID;
        long DestNetworkID;
        long DestBlockID;
        public FocusBlockUndoableAction(GraphicProgCanvasData mainCanvas,long srcNetworkID,long srcBlockID, long destNetworkID, long destBlockID, bool isUpdateFocusOnly)
        {
            this.mainGraphicProgCanvas = mainCanvas;
            this.SrcNetworkID = srcNetworkID;
            this.SrcBlockID = srcBlockID;
            this.DestNetworkID = destNetworkID;
            this.DestBlockID = destBlockID;
        }
        protected override void ExecuteCore()
        {
            if (this.DestNetworkID != 0 && this.DestBlockID != 0)
            {
                this.mainGraphicProgCanvas.OnFocusOnBlockHandler(this.DestNetworkID, this.DestBlockID, false);
            }
        }

        protected override void UnExecuteCore()
        {
            if (this.SrcNetworkID != 0 && this.SrcBlockID != 0)
            {
                this.mainGraphicProgCanvas.OnFocusOnBlockHandler(this.SrcNetworkID, this.SrcBlockID, false);
            }
        }
    }
}
