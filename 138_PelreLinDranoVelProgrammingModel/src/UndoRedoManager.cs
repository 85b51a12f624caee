/*
 * Records editing steps on networks and blocks and replays them backwards or forwards through
 * events that the editor subscribes to. The recording methods push an UndoRedoOperation onto a
 * capped undo list and clear the redo list. Undo and Redo take the newest entry, raise the
 * matching event, and move the entry to the other list, mostly only when a handler is attached.
 * Network modifications use a pair of snapshots: the before snapshot sits on the undo list, the
 * after snapshot is held apart in LastRedoModifyOperation, and Undo and Redo swap the two as they
 * move. Nothing is recorded or replayed while IsEnableManager is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public class UndoRedoManager
    {
        /// <summary>
        /// Cap on undo entries: when an add makes the count 21, index 0, the oldest, is dropped so
        /// the newest 20 remain.
        /// </summary>
        private const int MAX_OPERATION_AMOUNT = 20;        

        /// <summary>
        /// Both lists work as stacks with the newest entry at the end.
        /// </summary>
        private List<UndoRedoOperation> UndoOperations = new List<UndoRedoOperation>();

        private List<UndoRedoOperation> RedoOperations = new List<UndoRedoOperation>();

        /// <summary>
        /// Allows Redo one replay of LastRedoModifyOperation when the redo list is empty. Redo
        /// clears it after that, and each Undo that finds an entry sets it again. It starts true,
        /// so a Redo before any Undo can also use it.
        /// </summary>
        private bool IsRedoEnabled = true;

        /// <summary>
        /// Holds the snapshot that a modify redo would apply. SnapshotAfterModifiedNetwork sets it,
        /// and each modify Undo or Redo exchanges it with the entry it moves. The held entry is on
        /// neither list while it is held here.
        /// </summary>
        private UndoRedoOperation LastRedoModifyOperation = null;

        private bool isEnableManager = false;
        public bool IsEnableManager
        {
            get { return isEnableManager; }
            // Turning the manager off drops all recorded steps, and recording methods refuse while
            // it is off, so turning it on again starts from empty lists; LastRedoModifyOperation
            // is left as it is.
            set { 
                if (isEnableManager != value) isEnableManager = value;                

                if(isEnableManager == false)
                {
                    UndoOperations.Clear();
                    RedoOperations.Clear();                    
                }
            }
            
        }

        public bool IsRedoEnable()
        {
            return false;
        }

        public bool IsUndoEnable()
        {
            return false;
        }

        /// <summary>
        /// Returns false only when disabled and true otherwise, whether or not a step was undone.
        /// An entry whose handler is missing stays on top of the undo list, so the next Undo meets
        /// it again; a multi-network delete is the one case that moves regardless.
        /// </summary>
        public bool Undo()
        {
            if (IsEnableManager == false) return false;

            if (UndoOperations.Count > 0)
            {
                UndoRedoOperation lastOp = UndoOperations.ElementAt(UndoOperations.Count - 1);
                IsRedoEnabled = true;

                switch (lastOp.Type)
                {
                    case UndoRedoOperation.TYPE.OP_ADD_NETWORK:
                        if(OnUnRedoToDeleteNetworkEvent != null)
                        {
                            OnUnRedoToDeleteNetworkEvent(lastOp.NetworkID);

                            UndoOperations.Remove(lastOp);
                            RedoOperations.Add(lastOp);
                        }

                        break;
                    case UndoRedoOperation.TYPE.OP_DELETE_NETWORK:
                        if (OnUnRedoToAddNetworkEvent != null)
                        {
                            // A target ID of 0 is given IDIR_UP before reinsertion, whatever
                            // direction was recorded, and that change stays in the stored entry.
                            if (lastOp.TargetObjID == 0) lastOp.Direction = INSERT_DIRECTION.IDIR_UP;

                            OnUnRedoToAddNetworkEvent(lastOp.NetworkInstance, lastOp.TargetObjID, lastOp.Direction);

                            UndoOperations.Remove(lastOp);
                            RedoOperations.Add(lastOp);
                        }
                        
                        break;

                    case UndoRedoOperation.TYPE.OP_DELETE_NETWORKS:
                        // Each network of a multi-delete is put back in the order the group holds
                        // them. This entry moves to the redo list even when no handler is
                        // attached.
                        foreach (UndoRedoOperation deleteOp in lastOp.AllInOneOperaiton)
                        {
                            if (OnUnRedoToAddNetworkEvent != null) OnUnRedoToAddNetworkEvent(deleteOp.NetworkInstance, deleteOp.TargetObjID, deleteOp.Direction);
                        }

                        UndoOperations.Remove(lastOp);
                        RedoOperations.Add(lastOp);
                        break;

                    case UndoRedoOperation.TYPE.OP_MODIFY_NETWORK:
                        if (OnUnRedoToModifyNetworkEvent != null)
                        {
                            OnUnRedoToModifyNetworkEvent(lastOp.NetworkInstance);

                            UndoOperations.Remove(lastOp);

                            // The step pushed to redo is the later snapshot, not the one just
                            // applied. The applied snapshot becomes the new
                            // LastRedoModifyOperation, so the next redo restores the state before
                            // this undo. If no after-snapshot was ever taken, nothing is pushed
                            // here.
                            UndoRedoOperation redoOp = LastRedoModifyOperation;
                            if (redoOp != null) RedoOperations.Add(redoOp);
                            LastRedoModifyOperation = lastOp;
                        }
                        

                        break;

                    case UndoRedoOperation.TYPE.OP_MODIFY_NETWORKS:                        
                        if (OnUnRedoToModifyNetworkEvent != null)
                        {
                            // Operations are applied from the last index down to 0, so for a list
                            // [A0, A1] of one network, A1 is applied first and A0 last, leaving
                            // the network as A0.
                            for (int i = lastOp.Operations.Count - 1; i >= 0; i--)
                            {
                                OnUnRedoToModifyNetworkEvent(lastOp.Operations[i].NetworkInstance);
                            }

                            UndoOperations.Remove(lastOp);

                            // As with a single modify, the held after-snapshot goes to the redo
                            // list and the whole group becomes the held entry;
                            // GetLastRedoModifyNetwork then returns null because the held type is
                            // OP_MODIFY_NETWORKS.
                            UndoRedoOperation redoOp = LastRedoModifyOperation; ;
                            if (redoOp != null) RedoOperations.Add(redoOp);
                            LastRedoModifyOperation = lastOp;
                        }

                        break;

                    // A recorded block add is undone by deleting the block, a block delete by
                    // putting the block back with what its DeleteInfo kept.
                    case UndoRedoOperation.TYPE.OP_ADD_BLOCK:
                        if (OnUnRedoToDeleteBlockEvent != null)
                        {
                            OnUnRedoToDeleteBlockEvent(lastOp.NetworkID, lastOp.Block.ID);

                            UndoOperations.Remove(lastOp);
                            RedoOperations.Add(lastOp);
                        }

                        break;
                    case UndoRedoOperation.TYPE.OP_DELETE_BLOCK:
                        if (OnUnRedoToAddBlockEvent != null)
                        {
                            // Only an UndoRedoDelete carries Info; for any other entry the cast
                            // gives null, and null is passed to the handler.
                            OnUnRedoToAddBlockEvent(lastOp.NetworkID, lastOp.Block, (lastOp as UndoRedoDelete)?.Info);

                            UndoOperations.Remove(lastOp);
                            RedoOperations.Add(lastOp);
                        }

                        break;
                    default:
                        break;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Like Undo, returns true whenever enabled, even if nothing was redone, and moves an entry
        /// only once its handler has run, except for a multi-network delete.
        /// </summary>
        public bool Redo()
        {
            if (IsEnableManager == false) return false;

            if (RedoOperations.Count > 0)
            {
                UndoRedoOperation redoOp = RedoOperations.ElementAt(RedoOperations.Count - 1);

                switch (redoOp.Type)
                {
                    case UndoRedoOperation.TYPE.OP_ADD_NETWORK:
                        if (OnUnRedoToAddNetworkEvent != null)
                        {
                            // Same rule as in Undo: a target ID of 0 reinserts with IDIR_UP.
                            if (redoOp.TargetObjID == 0) redoOp.Direction = INSERT_DIRECTION.IDIR_UP;
                            OnUnRedoToAddNetworkEvent(redoOp.NetworkInstance, redoOp.TargetObjID, redoOp.Direction);

                            RedoOperations.Remove(redoOp);
                            UndoOperations.Add(redoOp);
                        }
                        break;

                    case UndoRedoOperation.TYPE.OP_DELETE_NETWORK:
                        if (OnUnRedoToDeleteNetworkEvent != null)
                        {
                            OnUnRedoToDeleteNetworkEvent(redoOp.NetworkID);

                            RedoOperations.Remove(redoOp);
                            UndoOperations.Add(redoOp);
                        }
                        break;

                    case UndoRedoOperation.TYPE.OP_DELETE_NETWORKS:
                        foreach (UndoRedoOperation deleteOp in redoOp.AllInOneOperaiton)
                        {
                            if (OnUnRedoToDeleteNetworkEvent != null) OnUnRedoToDeleteNetworkEvent(deleteOp.NetworkID);
                        }
                        
                        RedoOperations.Remove(redoOp);
                        UndoOperations.Add(redoOp);
                        break;

                    // Trace: a before-snapshot S0 is on the undo list and S1 is held. Undo applies
                    // S0, pushes S1 to redo and holds S0. This Redo then applies S1, pushes S0
                    // back to undo and holds S1, which is the starting state again.
                    case UndoRedoOperation.TYPE.OP_MODIFY_NETWORK:
                        if (OnUnRedoToModifyNetworkEvent != null)
                        {
                            OnUnRedoToModifyNetworkEvent(redoOp.NetworkInstance);

                            RedoOperations.Remove(redoOp);
                            UndoRedoOperation undoOp = LastRedoModifyOperation;
                            UndoOperations.Add(undoOp);
                            LastRedoModifyOperation = redoOp;
                        }
                        
                        break;

                    case UndoRedoOperation.TYPE.OP_MODIFY_NETWORKS:
                        if (OnUnRedoToModifyNetworkEvent != null)
                        {
                            // Group redo applies snapshots from index 0 upward, the reverse of
                            // Undo.
                            for (int i = 0; i < redoOp.Operations.Count; i++ )
                            {
                                OnUnRedoToModifyNetworkEvent(redoOp.Operations[i].NetworkInstance);
                            }

                            RedoOperations.Remove(redoOp);
                            UndoRedoOperation undoOp = LastRedoModifyOperation;
                            UndoOperations.Add(undoOp);
                            LastRedoModifyOperation = redoOp;
                        }
                        
                        break;

                    // Mirrors Undo: the added block is put back where it was recorded, the
                    // deleted block is deleted again.
                    case UndoRedoOperation.TYPE.OP_ADD_BLOCK:
                        if (OnUnRedoToAddBlockEvent != null)
                        {
                            // A fresh DeleteInfo is built from the recorded reference block ID and
                            // direction, so the add handler receives the same kind of placement
                            // data as when undoing a delete.
                            OnUnRedoToAddBlockEvent(redoOp.NetworkID, redoOp.Block, new DeleteInfo(redoOp.Block) { refBlockID = redoOp.TargetObjID, direction = redoOp.Direction });

                            RedoOperations.Remove(redoOp);
                            UndoOperations.Add(redoOp);
                        }
                        break;

                    case UndoRedoOperation.TYPE.OP_DELETE_BLOCK:
                        if (OnUnRedoToDeleteBlockEvent != null)
                        {
                            OnUnRedoToDeleteBlockEvent(redoOp.NetworkID, redoOp.Block.ID);

                            RedoOperations.Remove(redoOp);
                            UndoOperations.Add(redoOp);
                        }
                        break;
                    default:
                        break;

                }
            }
            else
            {
                // With the redo list empty, the held after-snapshot of a single modify is
                // reapplied once. IsRedoEnabled is cleared even when nothing was applied, so
                // further Redo calls do nothing until the next Undo.
                if (IsRedoEnabled == true)
                {
                    UndoRedoOperation redoOp = LastRedoModifyOperation;

                    if (redoOp != null && redoOp.Type == UndoRedoOperation.TYPE.OP_MODIFY_NETWORK)
                    {
                        if (OnUnRedoToModifyNetworkEvent != null)
                        {
                            OnUnRedoToModifyNetworkEvent(redoOp.NetworkInstance);
                        }
                    }

                    IsRedoEnabled = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each recording method follows one pattern: add a new entry at the end, drop the oldest
        /// past the cap, then clear the redo list so no earlier undone step can be redone after a
        /// new edit.
        /// </summary>
        public bool AddNetwork(NetworkCanvasData networkInst, long currNetworkID, INSERT_DIRECTION direction)
        {
            if (IsEnableManager == false) return false;

            UndoRedoOperation insialdata = new UndoRedoOperation();
            insialdata.AppendNetworkOperation(UndoRedoOperation.TYPE.OP_ADD_NETWORK, networkInst, currNetworkID, direction);
            UndoOperations.Add(insialdata);
            if (UndoOperations.Count > MAX_OPERATION_AMOUNT) UndoOperations.RemoveAt(0);
            RedoOperations.Clear();

            return true;
        }
        public bool AddNetworks(List<INetwork> newNetworks, long CurrID, INSERT_DIRECTION posFlag)
        {
            if (IsEnableManager == false) return false;

            return true;
        }

        /// <summary>
        /// targetNetworkID and direction are what Undo hands back to the add handler to place the
        /// network again.
        /// </summary>
        public bool DeleteNetwork(NetworkCanvasData networkInst, long targetNetworkID, INSERT_DIRECTION direction)
        {
            if (IsEnableManager == false) return false;

            UndoRedoOperation insialdata = new UndoRedoOperation();
            insialdata.AppendNetworkOperation(UndoRedoOperation.TYPE.OP_DELETE_NETWORK, networkInst, targetNetworkID, direction);
            UndoOperations.Add(insialdata);
            if (UndoOperations.Count > MAX_OPERATION_AMOUNT) UndoOperations.RemoveAt(0);
            RedoOperations.Clear();

            return true;
        }

        /// <summary>
        /// All networks go into one entry, so a single Undo or Redo restores or removes every one
        /// of them.
        /// </summary>
        public bool DeleteNetworks(List<UndoRedoNetworkInfo> networks)
        {
            if (IsEnableManager == false) return false;

            UndoRedoOperation insialdata = new UndoRedoOperation();
            insialdata.AppendNetworkOperation(UndoRedoOperation.TYPE.OP_DELETE_NETWORKS, networks);
            UndoOperations.Add(insialdata);
            if (UndoOperations.Count > MAX_OPERATION_AMOUNT) UndoOperations.RemoveAt(0);
            RedoOperations.Clear();
            
            return true;
        }

        /// <summary>
        /// True when the newest undo entry is a multi-network modify group, which
        /// SnapshotBeforeModifiedNetwork may still extend.
        /// </summary>
        private bool IsLastOperationIsCoupleOperationExist()
        {
            if (UndoOperations.Count == 0) return false;

            UndoRedoOperation instance = UndoOperations.ElementAt(UndoOperations.Count - 1);
            if (instance.Type == UndoRedoOperation.TYPE.OP_MODIFY_NETWORKS) return true;
            return false;
        }

        /// <summary>
        /// Also asks the group itself, through its own IsCoupleOperationReady, whether it is ready;
        /// a ready group is not extended any further.
        /// </summary>
        private bool IsCoupleOperationReady()
        {
            if (UndoOperations.Count > 0)
            {
                UndoRedoOperation instance = UndoOperations.ElementAt(UndoOperations.Count - 1);
                if ((instance.Type == UndoRedoOperation.TYPE.OP_MODIFY_NETWORKS) && (instance.IsCoupleOperationReady()))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// isRecordContinueBehavior opens a new group holding this network's before-snapshot. Later
        /// calls without it append to that group while the group is not ready, and otherwise push a
        /// single OP_MODIFY_NETWORK. Pass isUnRedoOperation true to keep the redo list. When this
        /// call appends to a group it neither clears the redo list nor checks the cap.
        /// </summary>
        public bool SnapshotBeforeModifiedNetwork(NetworkCanvasData networkInst, bool isUnRedoOperation = false, bool isRecordContinueBehavior = false)
        {
            if (IsEnableManager == false) return false;            
            
            if (isRecordContinueBehavior)
            {
                UndoRedoOperation s0 = new UndoRedoOperation();
                s0.AppendNetworkOperation(UndoRedoOperation.TYPE.OP_MODIFY_NETWORKS, networkInst, networkInst.ID, INSERT_DIRECTION.IDIR_EMPTY);
                UndoOperations.Add(s0);
                if (UndoOperations.Count > MAX_OPERATION_AMOUNT) UndoOperations.RemoveAt(0);

                if (isUnRedoOperation == false) RedoOperations.Clear();
            }
            else
            {         
                if (IsLastOperationIsCoupleOperationExist() && !IsCoupleOperationReady())
                {
                    UndoRedoOperation lastOp = UndoOperations.ElementAt(UndoOperations.Count - 1);
                    lastOp.AppendNetworkOperation(UndoRedoOperation.TYPE.OP_MODIFY_NETWORKS, networkInst, networkInst.ID, INSERT_DIRECTION.IDIR_EMPTY);
                }
                else
                {
                    UndoRedoOperation s0 = new UndoRedoOperation();
                    s0.AppendNetworkOperation(UndoRedoOperation.TYPE.OP_MODIFY_NETWORK, networkInst, networkInst.ID, INSERT_DIRECTION.IDIR_EMPTY);
                    UndoOperations.Add(s0);
                    if (UndoOperations.Count > MAX_OPERATION_AMOUNT) UndoOperations.RemoveAt(0);
                    if (isUnRedoOperation == false) RedoOperations.Clear();
                }
            }

            return true;
        }

        /// <summary>
        /// The after-snapshot is not pushed onto either list; it replaces the held entry, so only
        /// the latest after-snapshot survives between edits.
        /// </summary>
        public bool SnapshotAfterModifiedNetwork(NetworkCanvasData networkInst)
        {
            if (IsEnableManager == false) return false;

            UndoRedoOperation s0 = new UndoRedoOperation();
            s0.AppendNetworkOperation(UndoRedoOperation.TYPE.OP_MODIFY_NETWORK, networkInst, networkInst.ID, INSERT_DIRECTION.IDIR_EMPTY);
            LastRedoModifyOperation = s0;

            return true;
        }

        /// <summary>
        /// Returns null when nothing is held or when the held entry is a group.
        /// </summary>
        public NetworkCanvasData GetLastRedoModifyNetwork()
        {
            NetworkCanvasData source = null;
            if (LastRedoModifyOperation != null)
            {
                if (LastRedoModifyOperation.Type == UndoRedoOperation.TYPE.OP_MODIFY_NETWORK)
                {
                    source = LastRedoModifyOperation.NetworkInstance;
                }
            }

            return source;
        }

        public void RestoreBeforeModifiedNetwork()
        {
            // Drops the newest undo entry. This ignores IsEnableManager, and on an empty list
            // RemoveAt(-1) throws ArgumentOutOfRangeException.
            UndoOperations.RemoveAt(UndoOperations.Count - 1);
        }


        /// <summary>
        /// Each count property reports how many handlers are subscribed to its event, or 0 when
        /// none are. Undo and Redo need a handler on the matching event before they move most
        /// entries.
        /// </summary>
        public int UnRedoToAddNetworkCount
        {
            get
            {
                if (OnUnRedoToAddNetworkEvent == null) return 0;
                else return OnUnRedoToAddNetworkEvent.GetInvocationList().Length;
            }
        }
        public event AddNetworkHandler OnUnRedoToAddNetworkEvent;

        public int UnRedoToDeleteNetworkCount
        {
            get
            {
                if (OnUnRedoToDeleteNetworkEvent == null) return 0;
                else return OnUnRedoToDeleteNetworkEvent.GetInvocationList().Length;
            }
        }
        public event DeleteNetworkHandler OnUnRedoToDeleteNetworkEvent;

        public int UnRedoToModifyNetworkCount
        {
            get
            {
                if (OnUnRedoToModifyNetworkEvent == null) return 0;
                else return OnUnRedoToModifyNetworkEvent.GetInvocationList().Length;
            }
        }
        public event ModifyNetworkHandler OnUnRedoToModifyNetworkEvent;

        public int TagBeforeModifiedNetworkEventCount
        {
            get
            {
                if (OnTagBeforeModifiedNetworkEvent == null) return 0;
                else return OnTagBeforeModifiedNetworkEvent.GetInvocationList().Length;
            }
        }
        public event TagBeforeModifiedNetworkHandler OnTagBeforeModifiedNetworkEvent;

        public int TagAfterModifiedNetworkEventCount
        {
            get
            {
                if (OnTagAfterModifiedNetworkEvent == null) return 0;
                else return OnTagAfterModifiedNetworkEvent.GetInvocationList().Length;
            }
        }
        public event TagAfterModifiedNetworkHandler OnTagAfterModifiedNetworkEvent;

        /// <summary>
        /// Block Event
        /// </summary>

        public int UnRedoToAddBlockCount
        {
            get
            {
                if (OnUnRedoToAddBlockEvent == null) return 0;
                else return OnUnRedoToAddBlockEvent.GetInvocationList().Length;
            }
        }
        public event AddBlockHandler OnUnRedoToAddBlockEvent;

        public int UnRedoToDeleteBlockCount
        {
            get
            {
                if (OnUnRedoToDeleteBlockEvent == null) return 0;
                else return OnUnRedoToDeleteBlockEvent.GetInvocationList().Length;
            }
        }
        public event DeleteBlockHandler OnUnRedoToDeleteBlockEvent;


        /// <summary>
        /// currBlockID and direction become TargetObjID and Direction, which Redo uses to place the
        /// block again.
        /// </summary>
        public bool AddBlock(long NetworkID, BlockBase block, long currBlockID, INSERT_DIRECTION direction)
        {
            if (IsEnableManager == false) return false;

            UndoRedoOperation insialdata = new UndoRedoOperation();
            insialdata.AppendBlockOperation(UndoRedoOperation.TYPE.OP_ADD_BLOCK, NetworkID, block, currBlockID, direction);
            UndoOperations.Add(insialdata);
            if (UndoOperations.Count > MAX_OPERATION_AMOUNT) UndoOperations.RemoveAt(0);
            RedoOperations.Clear();

            return true;
        }
        public bool DeleteBlock(long NetworkID, DeleteInfo info)
        {
            if (IsEnableManager == false) return false;

            // An UndoRedoDelete is used so the DeleteInfo travels with the entry and Undo can pass
            // it to the add handler.
            UndoRedoDelete insialdata = new UndoRedoDelete();
            insialdata.AppendBlockOperation(UndoRedoOperation.TYPE.OP_DELETE_BLOCK, NetworkID, info);
            UndoOperations.Add(insialdata);
            if (UndoOperations.Count > MAX_OPERATION_AMOUNT) UndoOperations.RemoveAt(0);
            RedoOperations.Clear();

            return true;
        }
        public bool ModifyBlock(long NetworkID, BlockBase block)
        {
            if (IsEnableManager == false) return false;

            UndoRedoOperation insialdata = new UndoRedoOperation();
            insialdata.AppendBlockOperation(UndoRedoOperation.TYPE.OP_DELETE_BLOCK, NetworkID, block, 0, INSERT_DIRECTION.IDIR_EMPTY);
            UndoOperations.Add(insialdata);
            if (UndoOperations.Count > MAX_OPERATION_AMOUNT) UndoOperations.RemoveAt(0);
            RedoOperations.Clear();

            return true;
        }


        
    }
}
