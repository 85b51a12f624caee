/*
 * Shared base for block-level undoable actions on one network. It keeps the canvas, the network ID
 * and the caller's CreateBlockParameter, which subclasses read from and write back into. It also
 * exposes the block an action created and a check for whether the network still has blocks.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    public abstract class LDUndoableActionBase : AbstractUndoableAction
    {
        protected GraphicProgCanvasData mainGraphicCanvas;
        protected long networkID;
        protected CreateBlockParameter parameter;
        public BlockBase Block { get; protected set; }

        public long FocusBlockID { get; protected set; }
        private bool isNoRecord;
        /// <summary>
        /// The getter ignores any value set before and recomputes from Block, returning true
        /// whenever no block is held. A setter call therefore only lasts until the next read.
        /// </summary>
        public virtual bool IsNoRecord
        {
            get
            {
                isNoRecord = Block == null;
                return isNoRecord;
            }
            set
            {
                isNoRecord = value;
            }
        }
            

        public LDUndoableActionBase(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            : base()
        {
            this.mainGraphicCanvas = graphicCanvas;
            this.networkID = networkID;
            this.parameter = parameter;
        }

        ~LDUndoableActionBase()
        {
            mainGraphicCanvas = null;
            networkID = 0;
            parameter = null;
        }

        public bool IsNetworkBlockEmpty()
        {
            var Network = mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
            // In transition mode a single block still counts as empty. Example: a network with
            // exactly 1 block gives true here but false in the other branch. A network that cannot
            // be found counts as empty in both modes.
            if (mainGraphicCanvas.OnIsTransitionHandler())
            {
                if (Network != null && Network.BlockObjs().Count > 1)
                    return false;
                return true;
            }
            else
            {
                if (Network != null && Network.BlockObjs().Count > 0)
                    return false;
                return true;
            }

        }


    }
}
