/*
 * Deletes a vertical line of a branch in a network as an undoable step, switching between two XML
 * snapshots of the network. The first execute deletes the line through the canvas and stores the
 * network XML afterwards. Every later redo just reloads that stored XML, and undo reloads the
 * snapshot taken before, which the caller supplies through the parameter.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Model
{
    public class DeleteVerticalLineUndoableAction : LDUndoableActionBase
    {
        private long branchBlockID;
        private XElement BeforNWXML;
        private XElement AfterNWXML;
        #region Public Members

        public bool IsRemove
        {
            get;
            set;
        }

        #endregion

        public DeleteVerticalLineUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            : base(graphicCanvas, networkID, parameter)
        {
            this.branchBlockID = parameter.BranchBlockID;
            this.BeforNWXML = parameter.NetworkXml;
        }


        protected override void ExecuteCore()
        {
            IsRemove = false;
            // AfterNWXML is set only by a completed first run, so this branch is taken on redo.
            // IsRemove is set to true on this path unconditionally.
            if (this.AfterNWXML != null && this.networkID != 0)
            {
                
                mainGraphicCanvas.ReloadNetWork(this.networkID, AfterNWXML, false, false);

                mainGraphicCanvas.UpdateBranchMpsFlag(true);
                mainGraphicCanvas.UpdateCanvas(this.networkID);
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();

                IsRemove = true;
                return;

            }
            // On the first run, nothing happens when no branch block ID was given. AfterNWXML then
            // stays null, so a later execute goes down this path again.
            if (this.branchBlockID != 0)
            {
                IsRemove = mainGraphicCanvas.DeleteVerticalLine(networkID, this.branchBlockID);
                mainGraphicCanvas.OnHideActiveFocusLinesHandler();

                mainGraphicCanvas.UpdateCanvas(networkID);
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                // The snapshot is taken after the canvas update, so a redo restores the
                // post-deletion layout exactly.
                AfterNWXML = mainGraphicCanvas.GetNetworkXml(networkID);

                mainGraphicCanvas.OnContentModifiedByOperation();
            }

            
        }


        protected override void UnExecuteCore()
        {
            // Undo needs the before-snapshot and a non-zero network ID; & evaluates both checks.
            if (this.BeforNWXML != null & this.networkID != 0)
            {
                mainGraphicCanvas.ReloadNetWork(this.networkID, BeforNWXML, false, false);

                mainGraphicCanvas.UpdateBranchMpsFlag(true);
                mainGraphicCanvas.UpdateCanvas(this.networkID);
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();

                mainGraphicCanvas.OnContentModifiedByOperation();
            }
        }

    }
}
