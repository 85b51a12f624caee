/*
 * Deletes a set of networks from the canvas and reinserts them on undo at their former places. The
 * constructor resolves the IDs to network objects once, and those same objects are what get
 * reinserted. ExecuteCore records, for each network as it is deleted, the index of its preceding
 * network and an insert direction; UnExecuteCore walks those lists backwards. If every network is
 * removed, a new empty one is inserted so the canvas is not left empty.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Model
{
    public class DeleteNetworksUndoableAction : AbstractUndoableAction
    {
        GraphicProgCanvasData mainGraphicProgCanvas;
        private List<NetworkCanvasData> delNetworkList = null;
        private List<INSERT_DIRECTION> insertDirList = null;
        private List<int> preIndexList = null;
        private int m_nMinIdx;
        public DeleteNetworksUndoableAction( GraphicProgCanvasData mainCanvas,List< long> networksID)
        {
            this.mainGraphicProgCanvas = mainCanvas;
            this.delNetworkList = new List<NetworkCanvasData>();
            this.insertDirList = new List<INSERT_DIRECTION>();
            this.preIndexList = new List<int>();
            this.m_nMinIdx = mainGraphicProgCanvas.networks.Count;
            foreach (long network in networksID)
            {
                // The list keeps the network objects so they can be reinserted after DeleteNetwork
                // has taken them off the canvas.
                this.delNetworkList.Add(this.mainGraphicProgCanvas.FindNetworkByUUID(network) as NetworkCanvasData);
            }      
        }
        protected override void ExecuteCore()
        {
            foreach (NetworkCanvasData canvasData in this.delNetworkList)
            {
                // The predecessor index is taken after earlier networks in the list were already
                // deleted, which is why undo must run in reverse order.
                var nwprev = this.mainGraphicProgCanvas.FindPreviousNetworkByUUID(canvasData.ID);
                if (nwprev != null)
                {
                    this.preIndexList.Add(this.mainGraphicProgCanvas.FindNetworkIndexByID(nwprev.ID));
                    insertDirList.Add(INSERT_DIRECTION.IS_DOWNSIDE);
                }
                else
                {
                    // A network with no predecessor is reinserted above index 0.
                    this.preIndexList.Add(0);
                    insertDirList.Add(INSERT_DIRECTION.IS_UPSIDE);
                }
                this.mainGraphicProgCanvas.DeleteNetwork(canvasData,false);
                canvasData.HideNetworkLabel();
            }
            //先计算布局
            this.mainGraphicProgCanvas.GraphicLayoutCalculator.CalculateNetworkBlocksCanvasData(mainGraphicProgCanvas, false, false);

            this.mainGraphicProgCanvas.OnUpdateWhenContentChangedEvent();
            this.mainGraphicProgCanvas.OnContentModifiedByOperation();
            // An emptied canvas gets a fresh network; when OnIsTransitionHandler reports true,
            // OnAddTransitionOutputHandler is called as well.
            if (this.mainGraphicProgCanvas.networks.Count == 0)
            {
                //new 一个新的NetWork
                NetworkCanvasData nwData = new NetworkCanvasData(
                    Utilities.GetUUID(), 
                    this.mainGraphicProgCanvas.GraphicalSize.Width, 
                    this.mainGraphicProgCanvas)
                {
                    IsLoad = true
                };
                this.mainGraphicProgCanvas.InsertNetworkUseUndoRedo(nwData, INSERT_DIRECTION.IS_DOWNSIDE, false, false, false);
                if (this.mainGraphicProgCanvas.OnIsTransitionHandler())
                {
                    this.mainGraphicProgCanvas.OnAddTransitionOutputHandler();

                }
            }
        }

        protected override void UnExecuteCore()
        {
            // Example: with A, B, C at 0, 1, 2, deleting A then C records (0, upside) for A and
            // (0, downside) for C, since B is then at 0; undoing C first gives B, C and then A
            // above index 0 gives A, B, C.
            for (int i = this.delNetworkList.Count - 1; i >= 0; i--)
            {
                // The current index is moved to the anchor network before each insert.
                this.mainGraphicProgCanvas.CurrentNetworkIndex = this.preIndexList[i];
                this.mainGraphicProgCanvas.InsertNetwork(this.delNetworkList[i], this.insertDirList[i], this.preIndexList[i], true, false, true,false);
            }
            //先计算布局
            this.mainGraphicProgCanvas.GraphicLayoutCalculator.CalculateNetworkBlocksCanvasData(mainGraphicProgCanvas, false, false);

            // update bms flag.
            this.mainGraphicProgCanvas.UpdateBranchMpsFlag(true);
            this.mainGraphicProgCanvas.UpdateNetworkLabelInfo();
            this.mainGraphicProgCanvas.OnUpdateWhenContentChangedEvent();
            this.mainGraphicProgCanvas.OnContentModifiedByOperation();
        }
    }
}
