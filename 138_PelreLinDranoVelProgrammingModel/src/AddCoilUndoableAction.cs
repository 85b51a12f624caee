/*
 * Inserts a coil into one network of the graphic canvas as an undoable step, and removes it again
 * on undo. Execute reuses the ID of the block it created before, so a redo recreates the coil
 * under the same identity. It also records where the coil landed as an absolute index list in the
 * shared parameter object, and undo passes that list to the delete call. Both directions unfold a
 * folded network first, unless the canvas reports it is only loading content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Model
{
    public class AddCoilUndoableAction : LDUndoableActionBase
    {
        public AddCoilUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, CreateBlockParameter parameter)
            : base(graphicCanvas, networkID, parameter)
        {

        }


        protected override void ExecuteCore()
        {
            NetworkCanvasData network = mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
            Guid guid = parameter.BlockGUID;
            // On the first run Block is null and the GUID comes from the parameter. On a redo, the
            // earlier coil's long ID is turned back into a GUID, so the reinserted coil keeps the
            // ID that undo and the focus calls refer to.
            if (Block != null)
            {
                guid = Utilities.LongToGuid(Block.ID);
            }
            
            // The network is unfolded to its FoldingOutHeight before editing, and the canvas is
            // told its content changed. This is skipped while the canvas only loads content.
            if (!mainGraphicCanvas.OnIsLoadContentOnlyHandler() && network.IsFoldingIn())
            {
                network.TriggerFoldingOut(network.FoldingOutHeight);

                mainGraphicCanvas.OnContentChangedHandler();
            }

            this.Block = mainGraphicCanvas.InsertCoil(network, parameter.CoilType, parameter.CurrHitObjID, parameter.CurrHitType, parameter.Value, parameter.IsReadOnly, parameter.IsCalcuateCanvas, guid, parameter.GlobalStartPosIndexList);
            // A null result means no coil was inserted. Then no focus change, index list or
            // modified notice follows, and Block stays null, which makes IsNoRecord report true in
            // the base class.
            if (this.Block != null)
            {
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                mainGraphicCanvas.OnFocusOnPreviousBlock(network, this.Block.ID, true);
                // Stored for UnExecuteCore, which hands it to DeleteBlock together with the coil's
                // ID.
                parameter.GlobalEndPosIndexList = network.FindAbsoluteBlockIndexListByUUID(this.Block.ID);
                
                mainGraphicCanvas.OnContentModifiedByOperation();

                // Refreshes hit-object state for whichever network is current, which need not be
                // the edited one.
                var network1 = mainGraphicCanvas.FindNetworkByIndex(mainGraphicCanvas.CurrentNetworkIndex) as NetworkCanvasData;
                network1.UpdateOnHitObjectNotificationEvent(false);
            }
                        
        }

        
        
        protected override void UnExecuteCore()
        {
            // Undo does nothing if execute never produced a block.
            if (this.Block != null)
            {
                NetworkCanvasData network = mainGraphicCanvas.FindNetworkByUUID(this.networkID) as NetworkCanvasData;
                if (!mainGraphicCanvas.OnIsLoadContentOnlyHandler() && network.IsFoldingIn())
                {
                    network.TriggerFoldingOut(network.FoldingOutHeight);

                    mainGraphicCanvas.OnContentChangedHandler();
                }

                mainGraphicCanvas.DeleteBlock(network, this.Block.ID, parameter.GlobalEndPosIndexList);
                mainGraphicCanvas.UpdateCanvas(network);
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                // Focus returns to the object that was hit when the coil was added.
                mainGraphicCanvas.OnFocusOnPreviousBlock(network, parameter.CurrHitObjID, true);
                mainGraphicCanvas.OnContentModifiedByOperation();

                var mainNetwork = mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
                // Passes whether the network now counts as empty, as judged by
                // IsNetworkBlockEmpty.
                mainNetwork?.UpdateOnHitObjectNotificationEvent(IsNetworkBlockEmpty());
            }
        }
    }
}
