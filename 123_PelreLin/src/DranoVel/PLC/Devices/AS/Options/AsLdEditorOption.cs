/*
 * Supplies the ladder-editor settings for this device family through three members. EditRules
 * builds a single editing-rules object on first read and caches it. OnIsToolExisted tests a
 * requested tool flag against a fixed bitmask. LogicCmdToTypes exposes a table that gives, for
 * each ladder instruction text, the operand type it takes. Nothing here changes after construction
 * except the one-time creation of the rules object.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Model;

namespace PelreLin.DranoVel.Plc.Devices.AS.Options
{
    public class AsLdEditorOption : ILdEditorOption
    {
        /// <summary>
        /// Stays null until the first read of EditRules, which fills it once; later reads reuse the
        /// same object.
        /// </summary>
        IGraphicProgEditingRules editRules;
        public IGraphicProgEditingRules EditRules
        {
            get
            {
                // The rules are created lazily, so every caller after the first gets the same
                // LdProgEditingRules instance.
                if (editRules == null)
                {
                    // The first group has six object types: the four open contact variants, plus
                    // the output and inverted coils.
                    List<OBJECT_TYPE> OpenObjs = new List<OBJECT_TYPE>()
                    {
                        OBJECT_TYPE.OBJECT_CONTACT_OPEN, OBJECT_TYPE.OBJECT_CONTACT_PARALLEL_OPEN, OBJECT_TYPE.OBJECT_CONTACT_ASCENDING_OPEN, OBJECT_TYPE.OBJECT_CONTACT_DESCENDING_OPEN, OBJECT_TYPE.OBJECT_COIL_OUT, OBJECT_TYPE.OBJECT_COIL_INVERTED
                    };

                    // The second group has the four close contact variants and no coils. The two
                    // lists are handed to LdProgEditingRules as separate groups.
                    List<OBJECT_TYPE> CloseObjs = new List<OBJECT_TYPE>()
                    {
                         OBJECT_TYPE.OBJECT_CONTACT_CLOSE, OBJECT_TYPE.OBJECT_CONTACT_PARALLEL_CLOSE, OBJECT_TYPE.OBJECT_CONTACT_ASCENDING_CLOSE, OBJECT_TYPE.OBJECT_CONTACT_DESCENDING_CLOSE
                    };

                    editRules = new LdProgEditingRules(OpenObjs, CloseObjs);
                }

                return editRules;
            }
        }
        /// <summary>
        /// Per-instance table from instruction text to operand type. Nearly every entry expects a
        /// boolean operand. The three non-FB triggers map to null, so TryGetValue on them succeeds
        /// but yields null, and callers must tell that apart from a missing key. Repeating a key in
        /// this initializer throws ArgumentException when the object is constructed.
        /// </summary>
        Dictionary<string, BaseType> logicCmdToTypes = new Dictionary<string, BaseType>()
        {
            {InstructionPattern.CONTACT_OPEN, TypePattern.typeBoolean } , 
            {InstructionPattern.CONTACT_OPEN_ALIAS1, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_OPEN_ALIAS2, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_OPEN_PARALLEL, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_CLOSE, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_CLOSE_ALIAS1, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_CLOSE_ALIAS2, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_CLOSE_PARALLEL, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_ASCEND, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_ASCEND_ALIAS1, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_ASCEND_ALIAS2, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_ASCEND_ALIAS3, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_ASCEND_ALIAS4, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_ASCEND_PARALLEL, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_ASCEND_PARALLEL_ALIAS1, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_DESCEND, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_DESCEND_ALIAS1, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_DESCEND_ALIAS2, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_DESCEND_ALIAS3, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_DESCEND_ALIAS4, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_DESCEND_ALIAS5, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_DESCEND_PARALLEL, TypePattern.typeBoolean },
            {InstructionPattern.CONTACT_DESCEND_PARALLEL_ALIAS1, TypePattern.typeBoolean },
            {InstructionPattern.COIL_OUT, TypePattern.typeBoolean },
            {InstructionPattern.COIL_OUT_ABBR, TypePattern.typeBoolean },
            {InstructionPattern.COIL_SET, TypePattern.typeBoolean },
            {InstructionPattern.COIL_SET_ABBR, TypePattern.typeBoolean },
            {InstructionPattern.COIL_RST, TypePattern.typeBoolean },
            {InstructionPattern.COIL_RST_ABBR, TypePattern.typeBoolean },
            {InstructionPattern.TRIGGER_ASCEND, null},
            {InstructionPattern.TRIGGER_DESCEND, null},
            {InstructionPattern.TRIGGER_NOT, null},
            {InstructionPattern.FB_TRIGGER_ASCEND, TypePattern.typeBoolean},
            {InstructionPattern.FB_TRIGGER_DESCEND, TypePattern.typeBoolean}
        };

        /// <summary>
        /// Fixed bitmask of tool flags that are enabled for this device. OnIsToolExisted is its
        /// only reader.
        /// </summary>
        private long GetLDToolPatternHandler()
        {
            return 24481693695L;
        }

        /// <summary>
        /// 判断是否为Tool PLC动态图提供便于添加脉冲指令及相关指令的功能
        /// </summary>
        public bool OnIsToolExisted(LDToolPattern operation)
        {
            // Casts the flag to long and ANDs it with the mask. The result is true when at least
            // one of its bits is in the mask. A flag value of 0 always gives false, and a combined
            // flag is true if any part of it matches.
            return ((GetLDToolPatternHandler() & (long)operation) != 0L);
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so any change a caller makes is seen by
        /// later lookups on this instance.
        /// </summary>
        public Dictionary<string, BaseType> LogicCmdToTypes
        {
            get
            {
                return logicCmdToTypes;
            }
        }
    }
}
