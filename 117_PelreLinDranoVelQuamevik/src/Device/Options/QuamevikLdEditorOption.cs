/*
 * Supplies ladder-diagram editor options for this device. It provides editing rules that restrict
 * where some shapes may be placed, a table giving the operand type of each contact, coil and
 * function-block trigger instruction, and a bitmask test of which ladder tools are available. The
 * rules object is built on the first read of EditRules and reused afterwards. The instruction
 * table is filled when the object is constructed.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using System.Collections.Generic;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;

namespace PelreLin.DranoVel.QUAMEVIK.Device.Options
{
    public class QuamevikLdEditorOption : ILdEditorOption
    {
        /// <summary>
        /// Null until EditRules is first read; after that it holds the one rules instance that
        /// every later read returns.
        /// </summary>
        private IGraphicProgEditingRules editRules;
        public IGraphicProgEditingRules EditRules
        {
            get
            {
                // Lazy creation: the lists and the rules object are built only on the first read,
                // so later reads neither rebuild them nor pick up changes to how they are built.
                if (editRules == null)
                {
                    //  不允許在左母線拉取的圖形
                    List<OBJECT_TYPE> LineOut = new List<OBJECT_TYPE>()
                    {
                        OBJECT_TYPE.CONTACT, OBJECT_TYPE.CONTACT_N, OBJECT_TYPE.CONTACT_P,
                        OBJECT_TYPE.PARALLEL, OBJECT_TYPE.PARALLEL_N, OBJECT_TYPE.PARALLEL_P,
                        OBJECT_TYPE.CONVERGENCE
                    };

                    //  不允許在橫線上的圖形
                    List<OBJECT_TYPE> LineIn = new List<OBJECT_TYPE>()
                    {
                        OBJECT_TYPE.COIL, OBJECT_TYPE.QUOTE_COIL, OBJECT_TYPE.FUNCTION_BLOCK
                    };

                    // LineOut is passed first and LineIn second, and each list is built only this
                    // once for the life of this option object.
                    editRules = new LdProgEditingRules(LineOut, LineIn);
                }

                return editRules;
            }
        }

        /// <summary>
        /// Every entry, including the alias, parallel and abbreviated spellings, maps to the
        /// Boolean type. The collection initializer calls Add, so two pattern constants with the
        /// same string value would throw when the object is constructed.
        /// </summary>
        private Dictionary<string, BaseType> logicCmdToTypes = new Dictionary<string, BaseType>()
        {
            //Action
            {InstructionPattern.CONTACT_OPEN, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_OPEN_ALIAS1, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_OPEN_ALIAS2, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_OPEN_PARALLEL, TypePattern.typeBoolean},
                                    
            {InstructionPattern.CONTACT_CLOSE, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_CLOSE_ALIAS1, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_CLOSE_ALIAS2, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_CLOSE_PARALLEL, TypePattern.typeBoolean},
                                    
            {InstructionPattern.CONTACT_ASCEND, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_ASCEND_ALIAS1, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_ASCEND_ALIAS2, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_ASCEND_ALIAS3, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_ASCEND_ALIAS4, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_ASCEND_PARALLEL, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_ASCEND_PARALLEL_ALIAS1, TypePattern.typeBoolean},
                                    
            {InstructionPattern.CONTACT_DESCEND, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_DESCEND_ALIAS1, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_DESCEND_ALIAS2, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_DESCEND_ALIAS3, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_DESCEND_ALIAS4, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_DESCEND_PARALLEL, TypePattern.typeBoolean},
            {InstructionPattern.CONTACT_DESCEND_PARALLEL_ALIAS1, TypePattern.typeBoolean},
                                    
            {InstructionPattern.COIL_OUT, TypePattern.typeBoolean},
            {InstructionPattern.COIL_OUT_ABBR, TypePattern.typeBoolean},
                                    
            {InstructionPattern.COIL_SET, TypePattern.typeBoolean},
            {InstructionPattern.COIL_SET_ABBR, TypePattern.typeBoolean},
                                    
            {InstructionPattern.COIL_RST, TypePattern.typeBoolean},
            {InstructionPattern.COIL_RST_ABBR, TypePattern.typeBoolean},

            {InstructionPattern.FB_TRIGGER_ASCEND, TypePattern.typeBoolean},
            {InstructionPattern.FB_TRIGGER_DESCEND, TypePattern.typeBoolean}
        };
        /// <summary>
        /// Returns the field itself, not a copy, so any change a caller makes is seen by every
        /// other user of this option object.
        /// </summary>
        public Dictionary<string, BaseType> LogicCmdToTypes { get { return logicCmdToTypes; } }

        #region LD

        /// <summary>
        /// 判斷指定工具是否驗證，若為true就是已驗證可以使用，false就尚未驗證無法或不建議使用
        /// </summary>
        /// <returns></returns>
        private long GetLDToolPatternHandler()
        {
            // Fixed bitmask of available tools, read only by OnIsToolExisted in this class.
            return 0x0D0FFBDFL;
        }

        public bool OnIsToolExisted(LDToolPattern operation)
        {
            // The tool value is widened to long and ANDed with the mask, and the tool counts as
            // existing if any bit is shared. A tool value of 0 therefore always gives false, and a
            // value that combines several flags passes when just one of them is in the mask.
            return (GetLDToolPatternHandler() & (long)operation) != 0;
        }

        /// <summary>
        /// 所有這個專案內支援的LD工具
        /// </summary>
        private static System.Collections.ObjectModel.ObservableCollection<LDToolPattern> programToolSupportList = new System.Collections.ObjectModel.ObservableCollection<LDToolPattern>()
        {
            LDToolPattern.Ascend, LDToolPattern.Descend, LDToolPattern.Out, LDToolPattern.OutN,
            LDToolPattern.Set, LDToolPattern.Reset,
            LDToolPattern.Move, LDToolPattern.CMP_O_LOAD, LDToolPattern.CMP_O_AND, LDToolPattern.CMP_O_OR,
            LDToolPattern.CMP_S_LOAD, LDToolPattern.COMP_S_AND, LDToolPattern.COMP_S_OR,
            LDToolPattern.COMP_T_LOAD, LDToolPattern.COMP_T_AND, LDToolPattern.COMP_T_OR,
            LDToolPattern.FUNCTION, LDToolPattern.FUNCTION_BLOCK, LDToolPattern.Comment
        };
        #endregion
    }
}
