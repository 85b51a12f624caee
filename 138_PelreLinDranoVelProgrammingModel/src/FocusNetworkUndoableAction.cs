/*
 * Records a change of focus from one network to another so undo and redo can move focus back and
 * forth. Execute focuses the destination network; undo unselects the destination and focuses the
 * source. An ID of zero on either side turns the matching direction into a no-op.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Undo and redo the change of focus between networks.
    /// </summary>
    public class FocusNetworkUndoableAction : AbstractUndoableAction
    {
        private GraphicProgCanvasData mainGraphicProgCanvas;
        private long SrcNetworkID;
        private long DestNetworkID;

        public FocusNetworkUndoableAction(GraphicProgCanvasData mainCanvas, long srcNetworkID, long destNetworkID)
            : base()
        {
            mainGraphicProgCanvas = mainCanvas;
            SrcNetworkID = srcNetworkID;
            DestNetworkID = destNetworkID;

        }

        protected override void ExecuteCore()
        {
            if (DestNetworkID != 0)
            {
                NetworkCanvasData network = mainGraphicProgCanvas.FindNetworkByUUID(DestNetworkID) as NetworkCanvasData;
                mainGraphicProgCanvas.OnFocusOnNetwork(network);
            }
        }

        protected override void UnExecuteCore()
        {
            if (SrcNetworkID != 0)
            {
                NetworkCanvasData network = mainGraphicProgCanvas.FindNetworkByUUID(SrcNetworkID) as NetworkCanvasData;
                // The destination is unselected before focus goes back to the source network.
                mainGraphicProgCanvas.UnSelectNetworkByUUID(DestNetworkID);
                mainGraphicProgCanvas.OnFocusOnNetwork(network);
            }
        }
    }
}
