/*
 * Connects two objects of a network with a vertical line and makes that undoable through
 * whole-network XML snapshots rather than an inverse edit. The first ExecuteCore saves the network
 * XML before and after AddVerticalLine; later redos reload the after snapshot, and UnExecuteCore
 * reloads the before snapshot.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Model
{
    public class AddVerticalLineUndoableAction : LDUndoableActionBase
    {
        private XElement BeforNWXML;
        private XElement AfterNWXML;
        private long srcObjID;
        private HIT_TYPE srcHitType;
        private long descObjID;
        private HIT_TYPE destHitType;
        /// <summary>
        /// Set to true when AddVerticalLine returns false; read and written through the IsNoRecord
        /// override.
        /// </summary>
        private bool isNoRecod = false;
        public override bool IsNoRecord { set => isNoRecod = value; get => isNoRecod; }
        public AddVerticalLineUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            : base(graphicCanvas, networkID, parameter)
        {
            this.srcHitType = parameter.SrcHitType;
            this.srcObjID = parameter.SrcObjID;
            this.descObjID = parameter.DescObjID;
            this.destHitType = parameter.DestHitType;
        }
        protected override void ExecuteCore()
        {
            // AfterNWXML is filled only by a first run, so this branch is the redo path.
            if (AfterNWXML!=null && networkID != 0)
            {
                this.mainGraphicCanvas.ReloadNetWork(this.networkID, AfterNWXML, false, false);
                this.mainGraphicCanvas.UpdateBranchMpsFlag(true);
                this.mainGraphicCanvas.UpdateCanvas(networkID);
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
            }
            else if (srcObjID != 0 && descObjID != 0)
            {
                // First run: both endpoint IDs must be non-zero, otherwise nothing happens, no
                // snapshot is taken and a later undo also does nothing.
                this.BeforNWXML = this.mainGraphicCanvas.GetNetworkXml(this.networkID);
                isNoRecod = !this.mainGraphicCanvas.AddVerticalLine(networkID, srcObjID, srcHitType, descObjID, destHitType);
                this.mainGraphicCanvas.UpdateCanvas(networkID);
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                this.AfterNWXML = this.mainGraphicCanvas.GetNetworkXml(this.networkID);
                this.mainGraphicCanvas.OnContentModifiedByOperation();
            }
        }

        protected override void UnExecuteCore()
        {
            // Without a before snapshot there is no state to return to, so undo does nothing.
            if (this.BeforNWXML!=null & this.networkID != 0)
            {
                this.mainGraphicCanvas.ReloadNetWork(this.networkID, this.BeforNWXML, false, false);
                this.mainGraphicCanvas.UpdateBranchMpsFlag(true);
                this.mainGraphicCanvas.UpdateCanvas(this.networkID);
                this.mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                this.mainGraphicCanvas.OnContentModifiedByOperation();
            }
        }

       
    }
}
