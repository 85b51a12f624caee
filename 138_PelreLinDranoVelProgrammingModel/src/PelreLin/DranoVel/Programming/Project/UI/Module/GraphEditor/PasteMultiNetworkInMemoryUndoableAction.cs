/*
 * Undoable paste of several ladder networks into the graphic canvas at a fixed target position,
 * either above or below it. ExecuteCore inserts the list returned by CopyNetworks and stacks the
 * pasted networks vertically from the current network. It then pushes the networks after the block
 * down by the block's total height. UnExecuteCore deletes the pasted networks, pulls the following
 * networks back up by the same amount and keeps a fresh CopyNetworks result for the next redo.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class PasteMultiNetworkInMemoryUndoableAction : LDUndoableActionBase
    {
        private List<NetworkCanvasData> pasteNetworks = null;

        private int targetNetworkIdx;
        /// <summary>
        /// The constructor always overwrites this, and its own default is INSERT_UPPER.
        /// </summary>
        private INSERT_DIRECTION insertDirection = INSERT_DIRECTION.INSERT_LOWER;

        public PasteMultiNetworkInMemoryUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, List<NetworkCanvasData> networks, INSERT_DIRECTION direction = INSERT_DIRECTION.INSERT_UPPER) : base(graphicCanvas, networkID, null)
        {
            this.pasteNetworks = networks;
            // The index is resolved once here and reused by every execute and redo.
            this.targetNetworkIdx = this.mainGraphicCanvas.FindNetworkIndexByID(networkID);
            this.insertDirection = direction;
        }

        protected override void ExecuteCore()
        {
            if (pasteNetworks != null)
            {
                // The list from CopyNetworks replaces the stored list, so the later Y layout,
                // selection and undo act on the networks actually inserted.
                List<NetworkCanvasData> tempPasteNetworks = mainGraphicCanvas.CopyNetworks(pasteNetworks);
                pasteNetworks = tempPasteNetworks;
                NetworkCanvasData curNetwork = mainGraphicCanvas.FindNetworkByIndex(mainGraphicCanvas.CurrentNetworkIndex) as NetworkCanvasData;
                double networkY = curNetwork.Y;
                int insertIdx = targetNetworkIdx;

                // Below places the block after the target index, starting at the current network's
                // bottom edge; above starts at the current network's top.
                if (insertDirection == INSERT_DIRECTION.INSERT_LOWER)
                {
                    insertIdx++;
                    networkY = curNetwork.Y + curNetwork.Height;
                }
                else
                {
                    networkY = curNetwork.Y;
                }

                mainGraphicCanvas.InsertNetworks(pasteNetworks, insertIdx, insertDirection);
                NetworkCanvasData firstNetwork = pasteNetworks[0];
                NetworkCanvasData lastNetwork = pasteNetworks[pasteNetworks.Count - 1];

                // Each network is placed under the previous one: with the current network at Y=100
                // and height 40, pasting below with heights 30 and 50 gives Y=140 and Y=170.
                for (int i = 0; i < pasteNetworks.Count; i++)
                {
                    if (i == 0)
                    {

                        pasteNetworks[i].Y = networkY;
                    }
                    else
                    {
                        pasteNetworks[i].Y = pasteNetworks[i - 1].Y + pasteNetworks[i - 1].Height;
                        if (i == pasteNetworks.Count - 1)
                        {
                            mainGraphicCanvas.SelectNetworkByUUID(pasteNetworks[i].ID, true);
                        }
                    }
                }

                // This is the block's total height; in that example 170+50-140 = 80.
                double increaseOrDecreaseY = lastNetwork.Y + lastNetwork.Height - firstNetwork.Y;

                // The networks after the last pasted one are shifted down by that height.
                mainGraphicCanvas.GraphicLayoutCalculator.UpdateRemainingYPosition(mainGraphicCanvas, lastNetwork.ID, increaseOrDecreaseY, 1);

                mainGraphicCanvas.UnSelectNetworkByUUID(curNetwork.ID);
                mainGraphicCanvas.OnHideActiveFocusLinesHandler();
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                mainGraphicCanvas.OnContentModifiedByOperation();

                lastNetwork?.UpdateOnHitObjectNotificationEvent(true);
            }
        }

        protected override void UnExecuteCore()
        {
            if (pasteNetworks != null)
            {
                // The copy is taken before deletion, and it becomes the list a later ExecuteCore
                // inserts.
                List<NetworkCanvasData> tempPasteNetworks = mainGraphicCanvas.CopyNetworks(pasteNetworks);
                NetworkCanvasData firstNetwork = pasteNetworks[0];
                NetworkCanvasData lastNetwork = pasteNetworks[pasteNetworks.Count - 1];

                double increaseOrDecreaseY = -(lastNetwork.Y + lastNetwork.Height - firstNetwork.Y);

                // The follower is looked up before deleting, because afterwards the last pasted
                // network can no longer be located.
                INetwork nextNetwork = mainGraphicCanvas.FindNextNetworkByUUID(lastNetwork.ID);

                for (int i = 0; i < pasteNetworks.Count; i++)
                {
                    mainGraphicCanvas.DeleteNetwork(pasteNetworks[i], true);
                }

                if (nextNetwork != null)
                {
                    // Only when a follower exists are the networks from it onward shifted up by
                    // the block height, and that follower is selected.
                    mainGraphicCanvas.GraphicLayoutCalculator.UpdateRemainingYPosition(mainGraphicCanvas, nextNetwork.ID, increaseOrDecreaseY, 0);

                    mainGraphicCanvas.SelectNetworkByUUID(nextNetwork.ID, true);
                }
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                mainGraphicCanvas.OnContentModifiedByOperation();

                pasteNetworks = tempPasteNetworks;
            }
        }
    }
}
