/*
 * Holds the editor's placement rules for a ladder-style graphic program as plain data: which
 * object types may be dropped on each hit area, and which of those are then excluded. The class
 * has no methods, so other code must look up a hit type and test membership in the returned lists.
 * The same three types, BlockCALL, BlockBoxFB and BlockMCR, make up TailOnlyObjectType and every
 * list in both reject tables. All four members are public, mutable instance fields built per
 * instance, so a change to one instance's tables leaves other instances untouched.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility;
using GDE = PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 只允許插在枝尾上的物件類型的外部編輯管制條件
    /// </summary>
    public class GraphicProgEditingRules
    {
        /// <summary>
        /// 只允許插在枝尾上的物件類型
        /// </summary>
        public List<GDE.OBJECT_TYPE> TailOnlyObjectType = new List<GDE.OBJECT_TYPE>
        {
            GDE.OBJECT_TYPE.BlockCALL,
            GDE.OBJECT_TYPE.BlockBoxFB,
            GDE.OBJECT_TYPE.BlockMCR,
        };

        /// <summary>
        /// Maps each hit area to the object types that may be inserted there; it has 26 keys. Every
        /// LEFT key allows the same five types: Logic_Command_Terminating_SIM, BlockAnd, BlockOr,
        /// BlockJUMPto and BlockNULL. RIGHT keys, UP keys and HT_BRANCH_NULL_BLOCK add the three
        /// tail-only types, for eight. DOWN keys add BlockMC too, for nine, and no other key lists
        /// BlockMC. Coil, jump and block have no RIGHT key, so a right-line hit on them finds no
        /// entry, and the Dictionary indexer throws KeyNotFoundException for a missing key. A key
        /// repeated in this initializer makes Add throw ArgumentException as soon as the class is
        /// constructed.
        /// </summary>
        public Dictionary<HIT_TYPE, List<GDE.OBJECT_TYPE>> AllowInsertionRules = new Dictionary<HIT_TYPE, List<GDE.OBJECT_TYPE>>
        {
        #region allow insertion
            {
                HIT_TYPE.HT_SWITCH_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_SWITCH_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_SWITCH_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_SWITCH_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                    GDE.OBJECT_TYPE.BlockMC,
                }
            },
            {
                HIT_TYPE.HT_COIL_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_COIL_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_COIL_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                    GDE.OBJECT_TYPE.BlockMC,
                }
            },
            {
                HIT_TYPE.HT_JUMP_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_JUMP_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_JUMP_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                    GDE.OBJECT_TYPE.BlockMC,
                }
            },
            {
                HIT_TYPE.HT_TRIGGER_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_TRIGGER_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_TRIGGER_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_TRIGGER_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                    GDE.OBJECT_TYPE.BlockMC,
                }
            },
            {
                HIT_TYPE.HT_BLOCK_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_BLOCK_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_BLOCK_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                    GDE.OBJECT_TYPE.BlockMC,
                }
            },
            {
                HIT_TYPE.HT_FB_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_FB_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_FB_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_FB_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                    GDE.OBJECT_TYPE.BlockMC,
                }
            },
            {
                HIT_TYPE.HT_LOGIC_CMD_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_LOGIC_CMD_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_LOGIC_CMD_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            },
            {
                HIT_TYPE.HT_LOGIC_CMD_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                    GDE.OBJECT_TYPE.BlockMC,
				}
            },
            {
                HIT_TYPE.HT_BRANCH_NULL_BLOCK,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.Logic_Command_Terminating_SIM,
                    GDE.OBJECT_TYPE.BlockAnd,
                    GDE.OBJECT_TYPE.BlockOr,
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR,
                    GDE.OBJECT_TYPE.BlockJUMPto,
                    GDE.OBJECT_TYPE.BlockNULL,
                }
            }
        #endregion allow insertion
        };

        /// <summary>
        /// Has four keys: the RIGHT line of switch, trigger, FB and logic command. These are the
        /// only RIGHT keys in AllowInsertionRules. Each lists BlockCALL, BlockBoxFB and BlockMCR,
        /// and AllowInsertionRules also admits those types for the same keys. For example,
        /// HT_FB_RIGHT_LINE_RECT with BlockMCR passes the allow table but is listed here, so an
        /// allow check alone would accept it. Which table wins is decided by the code that reads
        /// both. Keys not present here reject nothing through this table.
        /// </summary>
        public Dictionary<HIT_TYPE, List<GDE.OBJECT_TYPE>> RejectGeneralRules = new Dictionary<HIT_TYPE, List<GDE.OBJECT_TYPE>>
        {
        #region reject general rules
            {
                HIT_TYPE.HT_SWITCH_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_TRIGGER_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_FB_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_LOGIC_CMD_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            }
        #endregion reject general rules
        };

        /// <summary>
        /// Has 16 keys: the LEFT, RIGHT, UP and DOWN lines of switch, trigger, FB and logic
        /// command. Coil, jump, block and HT_BRANCH_NULL_BLOCK have no entry. Each key lists the
        /// three tail-only types. On LEFT keys this repeats what AllowInsertionRules already leaves
        /// out. On RIGHT, UP and DOWN keys it removes types the allow table admits, for example
        /// BlockCALL on HT_SWITCH_UP_LINE_RECT. A new hit area added to the allow table gets no
        /// branch rejection unless it is also added here.
        /// </summary>
        public Dictionary<HIT_TYPE, List<GDE.OBJECT_TYPE>> RejectBranchRules = new Dictionary<HIT_TYPE, List<GDE.OBJECT_TYPE>>
        {
        #region reject branch rules
            {
                HIT_TYPE.HT_SWITCH_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_SWITCH_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_SWITCH_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_SWITCH_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_TRIGGER_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_TRIGGER_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_TRIGGER_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_TRIGGER_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_FB_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_FB_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_FB_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_FB_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_LOGIC_CMD_LEFT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_LOGIC_CMD_RIGHT_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_LOGIC_CMD_UP_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            },
            {
                HIT_TYPE.HT_LOGIC_CMD_DOWN_LINE_RECT,
                new List<GDE.OBJECT_TYPE>
                {
                    GDE.OBJECT_TYPE.BlockCALL,
                    GDE.OBJECT_TYPE.BlockBoxFB,
                    GDE.OBJECT_TYPE.BlockMCR
                }
            }
        #endregion reject branch rules
        };
    }
}
