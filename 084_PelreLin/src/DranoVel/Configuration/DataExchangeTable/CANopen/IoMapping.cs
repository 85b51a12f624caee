/*
 * Places each CANopen slave's PDO data in a fixed input area and a fixed output area, and records
 * each placement as an AllocatedNode in ConfigNodes. Allocation sizes the slave's Tx PDOs for the
 * input side and its Rx PDOs for the output side. It then searches each area for the lowest offset
 * that does not overlap a recorded block or pass the area limit, records both offsets, and returns
 * them in granularity units. Dellocation, AdjustAllocatedSize and UpdateNodeId find a record by
 * slave id and remove, re-place or renumber it. The constructor's Init sets the area limits and
 * granularity that the searches depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// 从站已分配节点信息
    /// </summary>
    public class AllocatedNode
    {
        /// <summary>
        /// 从站ID
        /// </summary>
        public uint NodeId { get; set; }
        
        /// <summary>
        /// 输入位置索引
        /// </summary>
        public int InIndex { get; set; }
       
        /// <summary>
        /// 输入节点大小
        /// </summary>
        public uint InSize { get; set; }
        
        /// <summary>
        /// 输出位置索引
        /// </summary>
        public int OutIndex { get; set; }
        
        /// <summary>
        /// 输出节点大小
        /// </summary>
        public uint OutSize { get; set; }

        public AllocatedNode() { }

        /// <summary>
        /// InIndex and OutIndex here are the offsets before division by granularity, which is what
        /// Allocation records. The slave id comes last and is stored as NodeId.
        /// </summary>
        public AllocatedNode(int inIndex, uint inSize, int outIndex, uint outSize, uint slaveId)
        {
            InIndex = inIndex;
            InSize = inSize;
            OutIndex = outIndex;
            OutSize = outSize;
            NodeId = slaveId;
        }
    }

    /// <summary>
    ///  映射表多站属性类
    /// </summary>
    public class IoMapping
    {
        /// <summary>
        /// 输入设备名字地址
        /// </summary>
        public string InDeviceName { get; set; }
        
        /// <summary>
        /// 输入粒度
        /// </summary>
        public byte InGranularity { get; set; }
        
        /// <summary>
        /// 输入起始地址索引
        /// </summary>
        public uint InStartAddr { get; set; }
        
        /// <summary>
        /// 输入数量
        /// </summary>
        public uint InNumber { get; set; }

        /// <summary>
        /// 输出设备名字地址
        /// </summary>
        public string OutDeviceName { get; set; }

        /// <summary>
        /// 输出粒度
        /// </summary>
        public byte OutGranularity { get; set; }

        /// <summary>
        /// 输出起始地址索引
        /// </summary>
        public uint OutStartAddr { get; set; }

        /// <summary>
        /// 输出数量
        /// </summary>
        public uint OutNumber { get; set; }

        /// <summary>
        /// 分配节点（保存INDEX）
        /// </summary>
        public List<AllocatedNode> ConfigNodes { get; set; }

        /// <summary>
        /// Init runs here, so a new mapping starts with an empty ConfigNodes list and the default
        /// D-register areas.
        /// </summary>
        public IoMapping() { Init(); }


        /// <summary>
        /// Succeeds only if both areas have room. The ref parameters are written even on failure: a
        /// failed input search leaves inIndex at -1, and a failed output search leaves outIndex at
        /// -1 after inIndex was already set. Nothing is recorded unless both searches succeed.
        /// </summary>
        public bool Allocation(CANopenSlave slave, ref int inIndex, ref int outIndex)
        {
            uint inBytes = slave.GetTxPdoMappingSize(InGranularity);
            uint outBytes = slave.GetRxPdoMappingSize(OutGranularity);

            inIndex = GetUsableInIdx(inBytes);
            if (inIndex == -1) { return false; }
            outIndex = GetUsableOutIdx(outBytes);
            if (outIndex == -1) { return false; }

            // The record keeps the undivided offsets, because the conflict checks compare these
            // against sizes in the same units.
            AddAllocatedNode(inIndex, inBytes, outIndex, outBytes, slave.NodeId);
            
            // Integer division gives the caller positions in granularity units. For example,
            // offset 8 with granularity 2 becomes 4.
            inIndex = inIndex / InGranularity;
            outIndex = outIndex / OutGranularity;
            return true;
        }

        public void AddAllocatedNode(int inIndex, uint inSize, int outIndex, uint outSize, uint slaveId)
        {
            AllocatedNode node = new AllocatedNode(inIndex, inSize, outIndex, outSize, slaveId);
            this.ConfigNodes.Add(node);
        }

        /// <summary>
        /// 解分配并删除站点节点
        /// </summary>
        public bool Dellocation(CANopenSlave slave)
        {
            // Returns false only when the id has no record. Otherwise only the first record with
            // that id is removed.
            if(!Exists(slave.NodeId))
            {
                return false;
            }
            
            for (int i = 0; i < ConfigNodes.Count; i++)
            {
                if (ConfigNodes[i].NodeId == slave.NodeId)
                {
                    ConfigNodes.RemoveAt(i);
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// 根据站号判断从站节点在已分配链表中是否存在
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool Exists(uint id)
        {
            // Only Find's result is used. The found position is discarded.
            int index = 0;
            return Find(id, out index);
        }

        /// <summary>
        /// 根据站号寻找已分配节点的index
        /// </summary>
        /// <param name="id"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool Find(uint id, out int index)
        {
            // The first record with the id wins. On a miss, index stays -1.
            index = -1;
            for (int i = 0; i < ConfigNodes.Count; i++)
            {
                if (ConfigNodes[i].NodeId == id)
                {
                    index = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 调整站点已分配节点的映射大小
        /// </summary>
        /// <param name="slave"></param>
        /// <param name="inIndex"></param>
        /// <param name="outIndex"></param>
        /// <returns></returns>
        public bool AdjustAllocatedSize(CANopenSlave slave, ref int inIndex, ref int outIndex)
        {
            // Dellocation's result is ignored, so a slave with no record simply gets a new
            // placement. Because the old block is removed before the search, the slave may be
            // placed again at its previous offset if the larger size still fits there.
            Dellocation(slave);
            return Allocation(slave, ref inIndex, ref outIndex);
        }

        /// <summary>
        /// Only the first record with the old id is renumbered. The method returns false when the
        /// old id has no record.
        /// </summary>
        public bool UpdateNodeId(uint oldSationId, uint newStationId)
        {
            int index = 0;
            if(false == Find(oldSationId, out index))
            {
                return false;
            }
            // Find returns an in-range index whenever it succeeds. This branch asserts in debug
            // builds and returns false.
            if(index < 0 || index >= this.ConfigNodes.Count)
            {
                System.Diagnostics.Debug.Assert(false);
                return false;
            }
            this.ConfigNodes[index].NodeId = newStationId;
            return true;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // With InNumber 947 and granularity 2, the conflict checks cap offset plus size at 947
            // × 2 = 1894 on each side.
            ConfigNodes = new List<AllocatedNode>();
            InDeviceName = "D";
            InGranularity = 2;    // 设备模式下定死为2
            InStartAddr = 24032;     //D24032-D24978
            InNumber = 947;
            OutDeviceName = "D";
            OutGranularity = 2;     // 设备模式下定死为2
            OutStartAddr = 25032;      //D25032-D25978
            OutNumber = 947;
        }

        /// <summary>
        ///  获取可用输入索引
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private int GetUsableInIdx(uint size)
        {
            // The candidates are offset 0 and the end of each recorded block, and the smallest
            // candidate that fits is chosen. For example, with blocks [0,8) and [12,16) and a
            // request of 4, offset 0 conflicts while 8 and 16 fit, so 8 is returned. A free gap
            // that does not begin at 0 or at a block end is never tried.
            int inIdx = 0;

            if (false == IsInBlkConflict(inIdx, size))
            {
                return inIdx;
            }

            int tmpIdx = 0;
            List<int> idxList = new List<int>();
            for (int i = 0; i < ConfigNodes.Count; i++)
            {
                uint tmpSize = ConfigNodes[i].InSize;
                if (false == IsInBlkConflict(ConfigNodes[i].InIndex + (int)tmpSize, size))
                {
                    tmpIdx = ConfigNodes[i].InIndex + (int)tmpSize;
                    idxList.Add(tmpIdx);
                }
            }
            if (idxList.Count > 0)
            {
                return idxList.Min();
            }
            return -1;
        }

        /// <summary>
        /// 获取可用输出区域索引
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private int GetUsableOutIdx(uint size)
        {
            // Works like the input search, but over OutIndex and OutSize against the output area
            // limit.
            int outIdx = 0;

            if (false == IsOutBlkConflict(outIdx, size))
            {
                return outIdx;
            }

            int tmpIdx = 0;
            List<int> idxList = new List<int>();

            for (int i = 0; i < ConfigNodes.Count; i++)
            {
                uint tempSize = ConfigNodes[i].OutSize;
                if (false == IsOutBlkConflict(ConfigNodes[i].OutIndex + (int)tempSize, size))
                {
                    tmpIdx = ConfigNodes[i].OutIndex + (int)tempSize;
                    idxList.Add(tmpIdx);
                }
            }
            if (idxList.Count > 0)
            {
                return idxList.Min();
            }
            return -1;
        }


        /// <summary>
        /// 判断输入映射区域是否冲突
        /// </summary>
        /// <param name="inIndex"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private bool IsInBlkConflict(int inIndex, uint size)
        {
            // This is the exclusive upper bound for offset plus size in the input area.
            uint number = this.InNumber * this.InGranularity;

            //粒度和长度都要同步
            if (inIndex % InGranularity != 0 || size % InGranularity != 0)
            {
                return false;
            }

            for (int i = 0; i < ConfigNodes.Count; i++)
            {
                uint nodeSize = ConfigNodes[i].InSize;

                // This is a half-open overlap test between [inIndex, inIndex+size) and [start,
                // start+InSize). For example, a request [6,10) against an existing block [4,8)
                // gives 6<8 and 10>4, so it conflicts. A request [8,12) against the same block
                // does not.
                if (inIndex < (ConfigNodes[i].InIndex + nodeSize) && (inIndex + size) > (ConfigNodes[i].InIndex))
                {
                    return true;
                }
            }

            // A block must end at or before the limit. For example, with a limit of 1894, offset
            // 1890 with size 8 ends at 1898 and is rejected.
            if (inIndex >= number || (inIndex + size) > number)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断输出映射区域是否冲突
        /// </summary>
        /// <param name="outIdx"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private bool IsOutBlkConflict(int outIdx, uint size)
        {
            // This is the exclusive upper bound for offset plus size in the output area, used the
            // same way as on the input side.
            uint number = this.OutNumber * this.OutGranularity;
            if (outIdx % OutGranularity != 0 || size % OutGranularity != 0)
            {
                return false;
            }

            for (int i = 0; i < ConfigNodes.Count; i++)
            {
                uint nodeSize = ConfigNodes[i].OutSize;
                if (outIdx < (ConfigNodes[i].OutIndex + nodeSize) && (outIdx + size) > (ConfigNodes[i].OutIndex))
                {
                    return true;
                }
            }
            if (outIdx >= number || (outIdx + size) > number)
            {
                return true;
            }
            return false;
        }
    }
}
