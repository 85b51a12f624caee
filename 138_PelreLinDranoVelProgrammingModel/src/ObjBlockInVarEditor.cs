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
    /// Editor of an input pin of a block.
    /// </summary>
    public class ObjBlockInVarEditor : ObjEditorPartBase, ITabOrder
    {
        /// <summary>
        /// The pin among the pins of the block's declaration.
        /// </summary>
        public long PinTypeID { get; set; }
        public BlockParameter Parameter { get; set; }
        public string DefaultText { get; set; }
        public INSTRUCTION_TYPE InstructionType { get; set; }
        public int TabOrder { get; set; }
        public string ReferencePinName { get; set; }

        public ObjBlockInVarEditor(long id, Guid compilerRefGuid, long pinTypeID, BlockParameter parameter, string defaultText, bool isEnable, INSTRUCTION_TYPE instr)
            : base(id, parameter.Value, isEnable)
        {
            CompilerRefGuid = compilerRefGuid;
            PinTypeID = pinTypeID;
            Parameter = parameter;
            DefaultText = defaultText;
            InstructionType = instr;
            AcceptVarTypeList = parameter.AcceptVarTypeList;
        }
    }
}
