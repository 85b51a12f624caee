using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The body of an inline (ST) block.
    /// </summary>
    public class ObjInlineBlock : ObjShapeBase, IBlockProperties
    {
        public double NameX { get; set; }
        public double NameY { get; set; }
        public Rect BlockBodyArea { get; set; }
        public Size InoutEditSize { get; set; }
        public double BaseLineYoffset { get; set; }

        public string BlockName { get; set; }
        public bool EN_Enabled { get; set; }
        public bool ENO_Enabled { get; set; }
        public Size BlockBodySize { get; set; }
        public Size InoutDescSize { get; set; }
        public bool IsEnable { get; set; }
        public bool IsUnitBlock { get; set; }
        public INLINE_BLOCK_TYPE InstructionType { get; set; }

        public ObjInlineBlock(long id, string blockName, bool en, bool eno, Size blockBodySize, Size inoutDescSize, bool isEnable, bool isUnitBlock, INLINE_BLOCK_TYPE instr)
        {
            ID = id;
            BlockName = blockName;
            EN_Enabled = en;
            ENO_Enabled = eno;
            BlockBodySize = blockBodySize;
            InoutDescSize = inoutDescSize;
            IsEnable = isEnable;
            IsUnitBlock = isUnitBlock;
            InstructionType = instr;
        }
    }
}
