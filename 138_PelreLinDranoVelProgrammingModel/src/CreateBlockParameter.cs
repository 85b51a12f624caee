using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Creation Block的參數物件
    /// </summary>
    public class CreateBlockParameter
    {
        #region ======= Parameter =======
        /// <summary>
        /// IsCalcuateCanvas
        /// </summary>
        public bool IsCalcuateCanvas { get; set; } = true;

        /// <summary>
        /// 關於DecorationBox值
        /// </summary>
        public string Value { get; set; } = String.Empty;

        /// <summary>
        /// AddEn 
        /// </summary>
        public bool EN { get; set; }

        /// <summary>
        /// AddEno
        /// </summary>
        public bool ENO { get; set; }

        /// <summary>
        /// ObjectType
        /// </summary>
        public GraphicDefition.OBJECT_TYPE AddObjType { get; set; }

        /// <summary>
        /// ColiType
        /// </summary>
        public COIL_TYPE CoilType { get; set; }

        /// <summary>
        /// IsReadOnly
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// 創建ContactBlock時需要
        /// </summary>
        public CONTACT_TYPE SwitchType { get; set; }

        /// <summary>
        /// 創建TriggerBlock時需要
        /// </summary>
        public TRIGGER_TYPE TriggerType { get; set; }

        /// <summary>
        /// VERTICAL_LINE_TYPE 創建VerticalLine 時用
        /// </summary>
        public VERTICAL_LINE_TYPE LineType { get; set; }

        /// <summary>
        /// CurrHitObjID
        /// </summary>
        public long CurrHitObjID { get; set; }

        /// <summary>
        /// CurrHitType
        /// </summary>
        public GraphicDefition.HIT_TYPE CurrHitType { get; set; }

        /// <summary>
        /// Block
        /// </summary>
        public BlockInfo Api { get; set; }

        /// <summary>
        /// Instruction
        /// </summary>
        public INSTRUCTION_TYPE InstructionType { get; set; }

        /// <summary>
        /// InlineBlockType
        /// </summary>
        public INLINE_BLOCK_TYPE InlineBlockType { get; set; }

        /// <summary>
        /// DeleteBlock
        /// </summary>
        public BlockBase DeleteBlock { get; set; }

        /// <summary>
        /// BlockGUID
        /// </summary>
        public Guid BlockGUID { get; set; }

        /// <summary>
        /// 起始Block ID
        /// </summary>
        public long StartBlockID { get; set; }

        /// <summary>
        /// 結束Block ID
        /// </summary>
        public long EndBlockID { get; set; }

        /// <summary>
        /// 插入方向
        /// </summary>
        public GraphicDefition.INSERT_DIRECTION InsertDirection { get; set; }

        /// <summary>
        /// 物件列表
        /// </summary>
        public List<ObjectBase> Blocks { get; set; }

        /// <summary>
        /// 創建ObjectBase的data
        /// </summary>
        public System.Xml.Linq.XElement NetworkXml { get; set; }

        /// <summary>
        /// 分支線的上元件的ID
        /// </summary>
        public long BranchBlockID { get; set; }

        /// <summary>
        /// 要刪除的Block ID
        /// </summary>
        public long DeleteBlockID { get; set; }

        /// <summary>
        /// 要刪除的Blocks的ID
        /// </summary>
        public List<long> DeleteBlocksID { get; set; }

        /// <summary>
        /// 網路ID
        /// </summary>
        public long networkID { get; set; }

        /// <summary>
        /// 是否有實例存在
        /// </summary>
        public bool IsFBExist { get; set; }

        /// <summary>
        /// 是否為Function
        /// </summary>
        public bool IsFunctionExist { get; set; }

        /// <summary>
        /// 輸入參數列表
        /// </summary>
        public List<BlockParameter> Inputs { get; set; }

        /// <summary>
        /// 輸出參數列表
        /// </summary>
        public List<BlockParameter> Outputs { get; set; }

        /// <summary>
        /// 是否非redo, undo 執行中
        /// </summary>
        public bool IsUndoRedoNotRun { get; set; }

        /// <summary>
        /// 起始物件ID
        /// </summary>
        public long SrcObjID { get; set; }

        /// <summary>
        /// 起始物件類型
        /// </summary>
        public GraphicDefition.HIT_TYPE SrcHitType { get; set; }

        /// <summary>
        /// 終點物件ID
        /// </summary>
        public long DescObjID { get; set; }

        /// <summary>
        /// 終點物件類型
        /// </summary>
        public GraphicDefition.HIT_TYPE DestHitType { get; set; }

        /// <summary>
        /// 產生垂直線
        /// </summary>
        public bool IsAddVerticalLine { get; set; }

        /// <summary>
        /// 是否刷新Focus
        /// </summary>
        public bool IsRefreshFocus { get; set; }

        /// <summary>
        /// 起始物件位置
        /// </summary>
        public List<int> GlobalStartPosIndexList { get; set; }

        /// <summary>
        /// 終點物件位置
        /// </summary>
        public List<int> GlobalEndPosIndexList { get; set; }

        /// <summary>
        /// 參考矩形
        /// </summary>
        public Rect ReferenceRect { get; set; }
        #endregion
    }

    #region ================ CutCopyPasteDeleteBlockInfo ================
    /// <summary>
    /// 圖程指令操作資訊
    /// </summary>
    public class GraphicProgEditInfo
    {
        public long networkID;
        public INetwork nwInst;
        public long blockID;
        public BlockBase blockInst;
        /// <summary>
        /// A missing block instance is what marks an entry as a whole network, so blockInst must
        /// stay null for network-level cut or copy.
        /// </summary>
        public bool IsNetwork
        {
            get
            {
                return blockInst == null;
            }
        }
        public GraphicProgEditInfo(long networkID, long blockID)
        {
            // Only the IDs are set here; nwInst and blockInst stay null until they are resolved
            // later.
            this.networkID = networkID;
            this.blockID = blockID;
        }
    }

    public class GraphicProgCutInfo : GraphicProgEditInfo
    {
       
        public GraphicProgCutInfo(long networkID, long blockID) : base(networkID, blockID)
        {
        }
    }

    public class GraphicProgCopyInfo : GraphicProgEditInfo
    {
        public GraphicProgCopyInfo(long networkID, long blockID) : base(networkID, blockID)
        {
        }
    }
    #endregion
}
