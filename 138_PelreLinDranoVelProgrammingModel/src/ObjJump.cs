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
    /// A jump to a label.
    /// </summary>
    public class ObjJump : ObjShapeBase
    {
        public bool IsEnable { get; set; }

        /// <summary>
        /// The JUMP_TYPE the compiler gives the jump (conditional or not).
        /// </summary>
        public int JumpType { get; set; }

        public string Instruction
        {
            get { return InstructionPattern.JUMP; }
        }

        public ObjJump(long id, bool isEnable)
        {
            ID = id;
            IsEnable = isEnable;
            ObjectType = OBJECT_TYPE.OBJ_JUMP;
        }
    }
}
