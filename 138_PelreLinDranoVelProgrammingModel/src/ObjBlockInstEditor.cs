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
    /// Editor of the instance name of a function block.
    /// </summary>
    public class ObjBlockInstEditor : ObjEditorPartBase, ITabOrder
    {
        public string BlockName { get; set; }
        public INSTRUCTION_TYPE InstructionType { get; set; }

        /// <summary>
        /// The instance is declared in the variables of the program.
        /// </summary>
        public bool IsInstanceDecalreExist { get; set; }

        public int TabOrder { get; set; }

        public ObjBlockInstEditor(long id, string text, string blockName, bool isEnable, INSTRUCTION_TYPE instr)
            : base(id, text, isEnable)
        {
            BlockName = blockName;
            InstructionType = instr;
        }
    }
}
