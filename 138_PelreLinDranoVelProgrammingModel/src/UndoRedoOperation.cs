using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// What a deleted block needs to be put back: its parent, the block it was placed against and
    /// in which direction, its index there and the group it was taken out of.
    /// </summary>
    public class DeleteInfo
    {
        public BlockBase block;
        public BlockBase parent;
        public long refBlockID;
        public int refIndex = -1;
        public INSERT_DIRECTION direction;
        public List<ObjectBase> UndoGroupReference = new List<ObjectBase>();

        public DeleteInfo()
        {
        }

        public DeleteInfo(BlockBase block)
        {
            this.block = block;
        }
    }

    /// <summary>A network taken out in a multi-network delete, with where it stood.</summary>
    public class UndoRedoNetworkInfo
    {
        public NetworkCanvasData NetworkInstance;
        public long TargetObjID;
        public INSERT_DIRECTION Direction;
    }

    /// <summary>One undo/redo step of the ladder editor.</summary>
    public class UndoRedoOperation
    {
        public enum TYPE
        {
            OP_ADD_NETWORK,
            OP_DELETE_NETWORK,
            OP_DELETE_NETWORKS,
            OP_MODIFY_NETWORK,
            OP_MODIFY_NETWORKS,
            OP_ADD_BLOCK,
            OP_DELETE_BLOCK,
        }

        public TYPE Type;
        public long NetworkID;
        public NetworkCanvasData NetworkInstance;
        public long TargetObjID;
        public INSERT_DIRECTION Direction;
        public BlockBase Block;

        /// <summary>The networks of a multi-network delete, restored together.</summary>
        public List<UndoRedoOperation> AllInOneOperaiton = new List<UndoRedoOperation>();

        /// <summary>The snapshots of a grouped multi-network modify.</summary>
        public List<UndoRedoOperation> Operations = new List<UndoRedoOperation>();

        /// <summary>A grouped modify is a couple: it is complete once it holds two snapshots.</summary>
        public bool IsCoupleOperationReady()
        {
            return Operations.Count >= 2;
        }

        public void AppendNetworkOperation(TYPE type, NetworkCanvasData networkInst, long targetObjID, INSERT_DIRECTION direction)
        {
            Type = type;
            if (type == TYPE.OP_MODIFY_NETWORKS)
            {
                UndoRedoOperation op = new UndoRedoOperation();
                op.AppendNetworkOperation(TYPE.OP_MODIFY_NETWORK, networkInst, targetObjID, direction);
                Operations.Add(op);
                return;
            }
            NetworkInstance = networkInst;
            NetworkID = networkInst.ID;
            TargetObjID = targetObjID;
            Direction = direction;
        }

        public void AppendNetworkOperation(TYPE type, List<UndoRedoNetworkInfo> networks)
        {
            Type = type;
            foreach (UndoRedoNetworkInfo info in networks)
            {
                UndoRedoOperation op = new UndoRedoOperation();
                op.AppendNetworkOperation(TYPE.OP_DELETE_NETWORK, info.NetworkInstance, info.TargetObjID, info.Direction);
                AllInOneOperaiton.Add(op);
            }
        }

        public void AppendBlockOperation(TYPE type, long networkID, BlockBase block, long currBlockID, INSERT_DIRECTION direction)
        {
            Type = type;
            NetworkID = networkID;
            Block = block;
            TargetObjID = currBlockID;
            Direction = direction;
        }
    }

    /// <summary>A block delete step: keeps the DeleteInfo that puts the block back.</summary>
    public class UndoRedoDelete : UndoRedoOperation
    {
        public DeleteInfo Info;

        public void AppendBlockOperation(TYPE type, long networkID, DeleteInfo info)
        {
            Type = type;
            NetworkID = networkID;
            Info = info;
            Block = info.block;
        }
    }
}
