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
    /// Editor of the name of a block.
    /// </summary>
    public class ObjBlockNameEditor : ObjEditorPartBase
    {
        public INSTRUCTION_TYPE InstructionType { get; set; }

        /// <summary>
        /// The name stays hidden whatever the display mode.
        /// </summary>
        public bool IsForceHidden { get; set; }

        public ObjBlockNameEditor(Dictionary<int, System.Drawing.Color> colors, long id, string text, bool isEnable, INSTRUCTION_TYPE instr)
            : base(colors, id, text, isEnable)
        {
            InstructionType = instr;
        }
    }
}
