/*
 * Builds and holds the lookup tables that decide which ladder objects may be placed where, and
 * which placement marks are suppressed, while a graphic program is edited. Four public properties
 * carry all the state: a tail-only list of object types, a map from hit type to the object types
 * allowed for insertion, and two maps from hit type to object types whose marks are rejected, one
 * general and one for branches. One constructor chooses between two fixed table sets by a flag,
 * while the other derives all four tables from a list of root-link types and a list of output-link
 * types. In that case GetHitType turns each type and side into a hit-type key. IsOutLinkBlock only
 * tests membership in the tail-only list, so its answer follows whichever constructor ran, or any
 * later assignment to that property.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    /// <summary>
    /// The ld prog editing rules.
    /// </summary>
    public class LdProgEditingRules : IGraphicProgEditingRules
    {
        #region Properties
        
        /// <summary>
        /// Gets or sets the graph object which be allowed to put at tail only.
        /// </summary>
        /// <remarks>
        /// If input rootlink and output link not integrated, then one cnnot put rootlink object to the tail of output link
        /// </remarks>
        public List<OBJECT_TYPE> TailOnlyObjectType { get; set; }

        /// <summary>
        /// Gets or sets the inserting rules.
        /// </summary>
        /// <remarks>
        /// The 'key' is hit type when inserting an object. The 'value' is a list of object type which is allow to insert.
        /// </remarks>

        public Dictionary<HIT_TYPE, List<OBJECT_TYPE>> AllowInsertionRules { get; set; }

        /// <summary>
        /// Gets or sets the reject rule.
        /// </summary>
        /// <remarks>A colletion of rules. it tells UI refresh engine if there's a mark can appear on object. 
        /// The "Key" is a kind of display mark like left mark, up mark, or down mark, that corresponding to HIT_TYPE. 
        /// The "Value" is the object types in list that be hit may not support put-related mark</remarks>
        public Dictionary<HIT_TYPE, List<OBJECT_TYPE>> RejectGeneralRules { get; set; }

        /// <summary>
        /// Gets or sets the reject rule which is branch related type, such as or or not 
        /// </summary>
        public Dictionary<HIT_TYPE, List<OBJECT_TYPE>> RejectBranchRules { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LdProgEditingRules"/> class.
        /// </summary>
        /// <param name="isInlineBlockTailOnly">if set to <c>true</c> [inline block tail only].</param>
        public LdProgEditingRules(bool isInlineBlockTailOnly = true)
        {
            // The flag defaults to true, so a parameterless construction gets the set in which
            // inline blocks are tail-only. Either branch assigns all four properties, so no rule
            // table is left null after this constructor returns.
            if (isInlineBlockTailOnly)
            {
                // Installs fixed tables with coil, jump, API block and inline block as tail-only.
                // Every left-line key allows only contact, trigger, FB trigger, function block,
                // command block and function. Right-line, up-line and branch-null keys also allow
                // the four tail-only kinds, and down-line keys add open branch. Coil, jump and API
                // block get no right-line key, matching GetHitType. General rejection covers only
                // the right-line keys of switch, trigger, FB, FC and command, and branch rejection
                // covers all four sides of those five kinds.
                this.InitializeInlineBlockTailOnlyRules();
            }
            else
            {
                // Installs the other fixed set: the tail-only list holds only coil, jump and API
                // block, and inline block joins every left-line allowance list. Rejection lists
                // drop inline block. Inline block keys gain their own entries: the right-line key
                // in the general map and all four sides in the branch map. An inline block is then
                // handled like function blocks or commands rather than like a coil.
                this.InitializeInlineBlockNormalRules();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LdProgEditingRules"/> class.
        /// </summary>
        /// <param name="rootlinkObjects">The rootlink objects.</param>
        /// <param name="outlinkObjects">The outlink objects.</param>
        public LdProgEditingRules(List<OBJECT_TYPE> rootlinkObjects, List<OBJECT_TYPE> outlinkObjects)
        {
            // The List constructor copies the output-link types, so later changes to the caller's
            // list do not change IsOutLinkBlock. A null argument makes that constructor throw
            // ArgumentNullException before any rule map is built.
            this.TailOnlyObjectType = new List<OBJECT_TYPE>(outlinkObjects);
            // The generated insertion map uses rootlinkObjects itself, not a copy, as the value of
            // every left-line key. That list object is therefore shared between the caller and
            // this instance.
            this.AllowInsertionRules = this.GenerateInsertionRules(rootlinkObjects, outlinkObjects);
            // The general rejection map uses outlinkObjects itself as every value, so it too
            // shares the caller's list. Its keys are only the right-line hit types of root-link
            // objects.
            this.RejectGeneralRules = this.GenerateGeneralRules(rootlinkObjects, outlinkObjects);
            // Every key in the branch rejection map also points at outlinkObjects. The three
            // generators read no instance state and only call GetHitType, so the order of these
            // assignments does not change any table.
            this.RejectBranchRules = this.GenerateBranchRules(rootlinkObjects, outlinkObjects);
        }

        #endregion

        #region IGraphicProgEditingRules
        /// <summary>
        /// Determines whether supplied object is a 'output link block' 
        /// </summary>
        /// <param name="objType">Graph object.</param>
        /// <returns>
        ///  if objType is output link block return value as true,
        ///  if objType is not in output link block, then return false. 
        /// </returns>
        public bool IsOutLinkBlock(OBJECT_TYPE objType)
        {
            // List.Contains compares each entry in turn. For example,
            // IsOutLinkBlock(OBJECT_INLINE_BLOCK) is true after the flag constructor ran with
            // true, and false after it ran with false, because only the tail-only set lists inline
            // block.
            if (this.TailOnlyObjectType.Contains(objType))
            {
                // Reached for OBJECT_COIL under either fixed set, and for any type that was passed
                // in the output-link list to the list-based constructor.
                return true;
            }

            // Root-link types, open branch and every other type not in the list end here.
            // Duplicate entries in the list do not change the answer.
            return false;
        }
        #endregion

        #region Private function

        #region Inline block tail only initialization 
        /// <summary>
        /// Initializes the inline block tail-only rules.
        /// </summary>
        private void InitializeInlineBlockTailOnlyRules()
        {
            // Tail-only objects
            this.TailOnlyObjectType = new List<OBJECT_TYPE>
            {
                OBJECT_TYPE.OBJECT_COIL,
                OBJECT_TYPE.OBJECT_JUMP,
                OBJECT_TYPE.OBJECT_API_BLOCK,
                OBJECT_TYPE.OBJECT_INLINE_BLOCK
            };

            // Inserting rule
            this.AllowInsertionRules = new Dictionary<HIT_TYPE, List<OBJECT_TYPE>>
            {
                {
                    HIT_TYPE.HT_SWITCH_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_COIL_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_COIL_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_COIL_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_JUMP_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_JUMP_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_JUMP_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_BLOCK_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_BLOCK_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_BLOCK_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_FB_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_FB_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_FB_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_FB_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_FC_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_FC_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_FC_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_FC_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_BRANCH_NULL_BLOCK, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION
                    }
                },
            };

            // Drawing rule
            this.RejectGeneralRules = new Dictionary<HIT_TYPE, List<OBJECT_TYPE>>
            {
                {
                    HIT_TYPE.HT_SWITCH_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },

                {
                    HIT_TYPE.HT_TRIGGER_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },

                {
                    HIT_TYPE.HT_FB_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },

                {
                    HIT_TYPE.HT_FC_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
            };

            // Branch drawing rule
            this.RejectBranchRules = new Dictionary<HIT_TYPE, List<OBJECT_TYPE>>
            {
                {
                    HIT_TYPE.HT_SWITCH_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_FB_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_FB_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_FB_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_FB_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_FC_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_FC_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },

                {
                    HIT_TYPE.HT_FC_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },

                {
                    HIT_TYPE.HT_FC_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },

                {
                    HIT_TYPE.HT_LOGIC_CMD_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },

                {
                    HIT_TYPE.HT_LOGIC_CMD_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },

                {
                    HIT_TYPE.HT_LOGIC_CMD_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                    }
                },
            };
        }
        #endregion

        #region Inline block normal initialization 
        /// <summary>
        /// Maps an object type and the side of it that was hit to the hit-type key used by every
        /// rule map. It reads no instance state. Trigger and FB trigger share one key family. Coil,
        /// jump and API block have no right-line key. Any object type or direction not handled
        /// below yields HT_NULL, so callers can receive HT_NULL as a key. It never returns
        /// HT_BRANCH_NULL_BLOCK.
        /// </summary>
        private HIT_TYPE GetHitType(OBJECT_TYPE obj, INSERT_DIRECTION direction)
        {
            // HT_NULL stays the result whenever no case and direction test below matches. The
            // generators rely on it to spot a missing side.
            HIT_TYPE returnValue = HIT_TYPE.HT_NULL;

            // Each case tests only the four IDIR_ values. They are distinct enum values, so the
            // order of the else-if chain inside a case does not affect the result.
            switch (obj)
            {
                // A contact maps to the SWITCH key family and, like function blocks and commands,
                // has a key for all four sides.
                case OBJECT_TYPE.OBJECT_CONTACT:
                    // In both fixed insertion maps the contact's left-line key lists only the
                    // non-tail kinds. In a generated map it points at the root-link list alone.
                    if (direction == INSERT_DIRECTION.IDIR_LEFT)
                    {
                        // SWITCH_LEFT also appears in both fixed branch-rejection maps, but in
                        // neither general-rejection map.
                        returnValue = HIT_TYPE.HT_SWITCH_LEFT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_RIGHT)
                    {
                        // SWITCH_RIGHT is in all three fixed maps. Insertion allows coil, jump and
                        // API block here, while general rejection lists the same kinds for this
                        // key, so one map can allow a type whose mark another map rejects.
                        returnValue = HIT_TYPE.HT_SWITCH_RIGHT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_UP)
                    {
                        // In the fixed insertion maps, SWITCH_UP allows the same kinds as
                        // SWITCH_RIGHT.
                        returnValue = HIT_TYPE.HT_SWITCH_UP_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_DOWN)
                    {
                        // SWITCH_DOWN's insertion list also carries OBJECT_OPEN_BRANCH, both in
                        // the fixed maps and in the lists that GenerateInsertionRules builds.
                        returnValue = HIT_TYPE.HT_SWITCH_DOWN_LINE_RECT;
                    }
                    // An unmatched direction, such as a value other than the four IDIR_ members,
                    // leaves returnValue at HT_NULL when the case ends here.
                    break;
                // Trigger and FB trigger share this body, so both yield the same TRIGGER keys. If
                // both appear in a root-link list, the generators keep the entry made by whichever
                // comes first, because each adds a key only when it is absent.
                case OBJECT_TYPE.OBJECT_TRIGGER:
                // Any type added as another label here would share the TRIGGER keys, and with them
                // the allowance and rejection lists of plain triggers.
                case OBJECT_TYPE.OBJECT_FB_TRIGGER:
                    // Example: with root-link types [OBJECT_TRIGGER, OBJECT_FB_TRIGGER], the FB
                    // trigger yields TRIGGER_LEFT again. That key already exists, so the FB
                    // trigger adds no new insertion key.
                    if (direction == INSERT_DIRECTION.IDIR_LEFT)
                    {
                        // Like every left-line key, TRIGGER_LEFT lists no coil, jump or API block
                        // in either fixed insertion map.
                        returnValue = HIT_TYPE.HT_TRIGGER_LEFT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_RIGHT)
                    {
                        // In the fixed general rejection maps, TRIGGER_RIGHT rejects coil, jump
                        // and API block marks, and also inline block in the tail-only set.
                        returnValue = HIT_TYPE.HT_TRIGGER_RIGHT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_UP)
                    {
                        // TRIGGER_UP is used by the insertion and branch-rejection maps only.
                        returnValue = HIT_TYPE.HT_TRIGGER_UP_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_DOWN)
                    {
                        // In both fixed sets, TRIGGER_DOWN's insertion list ends with
                        // OBJECT_OPEN_BRANCH.
                        returnValue = HIT_TYPE.HT_TRIGGER_DOWN_LINE_RECT;
                    }
                    // This break ends the shared path for both trigger kinds.
                    break;
                // A coil has no right-line branch, so IDIR_RIGHT on a coil returns HT_NULL.
                // GenerateInsertionRules tests for that value before adding a right-line key, and
                // neither fixed map has a coil right-line key.
                case OBJECT_TYPE.OBJECT_COIL:
                    // In the fixed maps, the coil's left-line list excludes coil, jump and API
                    // block, and also inline block in the tail-only set.
                    if (direction == INSERT_DIRECTION.IDIR_LEFT)
                    {
                        // COIL_LEFT is only an insertion key: neither fixed rejection map lists
                        // any coil key.
                        returnValue = HIT_TYPE.HT_COIL_LEFT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_UP)
                    {
                        // In the fixed maps, COIL_UP allows every kind except open branch.
                        returnValue = HIT_TYPE.HT_COIL_UP_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_DOWN)
                    {
                        // COIL_DOWN allows the COIL_UP kinds plus open branch.
                        returnValue = HIT_TYPE.HT_COIL_DOWN_LINE_RECT;
                    }
                    // For IDIR_RIGHT, control reaches this break with returnValue still HT_NULL.
                    break;
                // A jump follows the coil pattern: left, up and down keys only, with no right-line
                // key.
                case OBJECT_TYPE.OBJECT_JUMP:
                    // Example: GetHitType(OBJECT_JUMP, IDIR_RIGHT) matches none of the three tests
                    // below and returns HT_NULL.
                    if (direction == INSERT_DIRECTION.IDIR_LEFT)
                    {
                        // In both fixed insertion maps, JUMP_LEFT holds the same kinds as
                        // COIL_LEFT.
                        returnValue = HIT_TYPE.HT_JUMP_LEFT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_UP)
                    {
                        // JUMP_UP allows the same kinds as COIL_UP.
                        returnValue = HIT_TYPE.HT_JUMP_UP_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_DOWN)
                    {
                        // Like every down-line key in the fixed maps, JUMP_DOWN also accepts open
                        // branch.
                        returnValue = HIT_TYPE.HT_JUMP_DOWN_LINE_RECT;
                    }
                    // No jump key appears in either fixed rejection map.
                    break;
                // An API block maps to the BLOCK key family and, like coil and jump, has no
                // right-line key.
                case OBJECT_TYPE.OBJECT_API_BLOCK:
                    // BLOCK_LEFT, BLOCK_UP and BLOCK_DOWN are the only keys of this family, and
                    // they are used only by the insertion maps.
                    if (direction == INSERT_DIRECTION.IDIR_LEFT)
                    {
                        // In both fixed sets, BLOCK_LEFT's list matches the other left-line lists.
                        returnValue = HIT_TYPE.HT_BLOCK_LEFT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_UP)
                    {
                        // BLOCK_UP allows the right-side kinds, including the tail-only ones.
                        returnValue = HIT_TYPE.HT_BLOCK_UP_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_DOWN)
                    {
                        // BLOCK_DOWN allows the BLOCK_UP kinds plus open branch.
                        returnValue = HIT_TYPE.HT_BLOCK_DOWN_LINE_RECT;
                    }
                    // IDIR_RIGHT on an API block ends here as HT_NULL.
                    break;
                // A function block maps to the FB key family, and all four of its sides have keys.
                case OBJECT_TYPE.OBJECT_FUNCTION_BLOCK:
                    // In every fixed map, function-block keys appear wherever the contact's
                    // matching keys do.
                    if (direction == INSERT_DIRECTION.IDIR_LEFT)
                    {
                        // FB_LEFT is an insertion key in both fixed sets and a branch-rejection
                        // key in both.
                        returnValue = HIT_TYPE.HT_FB_LEFT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_RIGHT)
                    {
                        // FB_RIGHT is one of the five right-line keys in the fixed general
                        // rejection maps.
                        returnValue = HIT_TYPE.HT_FB_RIGHT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_UP)
                    {
                        // FB_UP allows the full right-side list in the fixed insertion maps.
                        returnValue = HIT_TYPE.HT_FB_UP_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_DOWN)
                    {
                        // FB_DOWN's allowance adds open branch.
                        returnValue = HIT_TYPE.HT_FB_DOWN_LINE_RECT;
                    }
                    // For a function block, every IDIR_ value yields a non-null key, so only an
                    // out-of-range direction leaves HT_NULL.
                    break;
                // A command block maps to the LOGIC_CMD key family and has all four sides.
                case OBJECT_TYPE.OBJECT_COMMAND_BLOCK:
                    // When a command block is a root-link type, GenerateGeneralRules gives it a
                    // LOGIC_CMD_RIGHT rejection entry, as the fixed maps do.
                    if (direction == INSERT_DIRECTION.IDIR_LEFT)
                    {
                        // In both fixed sets, LOGIC_CMD_LEFT allows only the non-tail kinds.
                        returnValue = HIT_TYPE.HT_LOGIC_CMD_LEFT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_RIGHT)
                    {
                        // LOGIC_CMD_RIGHT is in the fixed insertion, general rejection and branch
                        // rejection maps.
                        returnValue = HIT_TYPE.HT_LOGIC_CMD_RIGHT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_UP)
                    {
                        // LOGIC_CMD_UP is used by the insertion and branch-rejection maps.
                        returnValue = HIT_TYPE.HT_LOGIC_CMD_UP_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_DOWN)
                    {
                        // LOGIC_CMD_DOWN's insertion list also includes open branch.
                        returnValue = HIT_TYPE.HT_LOGIC_CMD_DOWN_LINE_RECT;
                    }
                    // Here the command-block case ends.
                    break;
                // A function maps to the FC key family, with a key for each of the four sides.
                case OBJECT_TYPE.OBJECT_FUNCTION:
                    // The FC keys appear in the same fixed maps as the contact's keys.
                    if (direction == INSERT_DIRECTION.IDIR_LEFT)
                    {
                        // FC_LEFT allows only the non-tail kinds in the tail-only set, and those
                        // kinds plus inline block in the other set.
                        returnValue = HIT_TYPE.HT_FC_LEFT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_RIGHT)
                    {
                        // FC_RIGHT rejects tail-only marks in both fixed general rejection maps.
                        returnValue = HIT_TYPE.HT_FC_RIGHT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_UP)
                    {
                        // FC_UP allows every kind except open branch.
                        returnValue = HIT_TYPE.HT_FC_UP_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_DOWN)
                    {
                        // FC_DOWN allows every kind, including open branch.
                        returnValue = HIT_TYPE.HT_FC_DOWN_LINE_RECT;
                    }
                    // The function case ends here.
                    break;
                // An inline block has keys for all four sides, including right, unlike the other
                // kinds that the tail-only set treats as tail-only.
                case OBJECT_TYPE.OBJECT_INLINE_BLOCK:
                    // In the tail-only fixed set, inline-block keys appear only in the insertion
                    // map. In the other set they also appear in both rejection maps.
                    if (direction == INSERT_DIRECTION.IDIR_LEFT)
                    {
                        // The tail-only set does not list inline block in INLINE_BLOCK_LEFT's own
                        // allowance; the other set does.
                        returnValue = HIT_TYPE.HT_INLINE_BLOCK_LEFT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_RIGHT)
                    {
                        // Even in the tail-only set, INLINE_BLOCK_RIGHT is an insertion key with
                        // the full right-side list. In the other set it is also a general
                        // rejection key for coil, jump and API block.
                        returnValue = HIT_TYPE.HT_INLINE_BLOCK_RIGHT_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_UP)
                    {
                        // INLINE_BLOCK_UP is a branch-rejection key only in the set where inline
                        // block is not tail-only.
                        returnValue = HIT_TYPE.HT_INLINE_BLOCK_UP_LINE_RECT;
                    }
                    else if (direction == INSERT_DIRECTION.IDIR_DOWN)
                    {
                        // INLINE_BLOCK_DOWN's insertion list carries open branch in both fixed
                        // sets.
                        returnValue = HIT_TYPE.HT_INLINE_BLOCK_DOWN_LINE_RECT;
                    }
                    // The inline-block case ends here.
                    break;
                // Any other type, such as OBJECT_OPEN_BRANCH, matches no case and yields HT_NULL
                // for every direction.
                default:
                    // The default case changes nothing, so HT_NULL is returned.
                    break;
            }

            // Callers use the result as a dictionary key. An HT_NULL result is only filtered out
            // by GenerateInsertionRules for the right side.
            return returnValue;
        }

        /// <summary>
        /// Generates the insertion rules.
        /// </summary>
        /// <param name="rootlinkObjects">The rootlink objects.</param>
        /// <param name="outlinkObjects">The outlink objects.</param>
        /// <returns>Returns the insertion rules.</returns>
        private Dictionary<HIT_TYPE, List<OBJECT_TYPE>> GenerateInsertionRules(List<OBJECT_TYPE> rootlinkObjects, List<OBJECT_TYPE> outlinkObjects)
        {
            // Each key below is added only when absent, so for every hit type the first object
            // type in the walk decides the list it maps to.
            Dictionary<HIT_TYPE, List<OBJECT_TYPE>> inserRule = new Dictionary<HIT_TYPE, List<OBJECT_TYPE>>();
            // tail holds the root-link types followed by the output-link types. It drives the
            // loop, and at the end it becomes the branch-null allowance list.
            List<OBJECT_TYPE> tail = new List<OBJECT_TYPE>(rootlinkObjects);
            // Duplicates are kept: a type in both input lists appears twice, but the ContainsKey
            // checks stop it from adding a key twice.
            tail.AddRange(outlinkObjects);

            // functional has the same contents as tail but is a separate list object. The
            // right-line and up-line values are therefore not the same instance as the branch-null
            // value.
            List<OBJECT_TYPE> functional = new List<OBJECT_TYPE>(rootlinkObjects);
            // The same functional list object becomes the value of every right-line and up-line
            // key added below.
            functional.AddRange(outlinkObjects);

            // Example: root [CONTACT, FUNCTION] and output [COIL]. CONTACT adds SWITCH_LEFT mapped
            // to root, SWITCH_RIGHT and SWITCH_UP mapped to functional, and SWITCH_DOWN mapped to
            // functional plus open branch. FUNCTION adds the four FC keys the same way. COIL adds
            // COIL_LEFT, COIL_UP and COIL_DOWN, but no right key.
            foreach (OBJECT_TYPE i in tail)
            {
                // A type that GetHitType does not handle yields HT_NULL here, so the first such
                // type adds an HT_NULL key mapped to the root-link list.
                HIT_TYPE leftKey = this.GetHitType(i, INSERT_DIRECTION.IDIR_LEFT);
                // A trigger listed before an FB trigger already owns TRIGGER_LEFT, so the FB
                // trigger is skipped here.
                if (!inserRule.ContainsKey(leftKey))
                {
                    // The left-line value is the caller's root-link list itself, so only root-link
                    // types are offered on the left of any object, output-link types never.
                    inserRule.Add(leftKey, rootlinkObjects);
                }

                // For coil, jump and API block this is HT_NULL, and for unhandled types as well.
                HIT_TYPE rightKey = this.GetHitType(i, INSERT_DIRECTION.IDIR_RIGHT);
                // A right-line key is made only for a root-link type with a real right-line hit
                // type, so an output-link object, even an inline block, gets no right-line
                // insertion entry.
                if (rightKey != HIT_TYPE.HT_NULL && rootlinkObjects.Contains(i) && !inserRule.ContainsKey(rightKey))
                {
                    // On the right of a root-link object, every root-link and output-link type may
                    // be inserted.
                    inserRule.Add(rightKey, functional);
                }

                // Up-line keys are made for output-link types too. An unhandled type yields
                // HT_NULL, which is added only if no earlier step added it.
                HIT_TYPE upKey = this.GetHitType(i, INSERT_DIRECTION.IDIR_UP);
                // The HT_NULL check is absent here, so a coil's COIL_UP and an unhandled type's
                // HT_NULL are both added when first seen.
                if (!inserRule.ContainsKey(upKey))
                {
                    // All up-line keys share the functional list, so every root-link and
                    // output-link type is allowed above or beside any listed object.
                    inserRule.Add(upKey, functional);
                }

                // The down-line key differs from the up-line one only by its list, which is built
                // next.
                HIT_TYPE downKey = this.GetHitType(i, INSERT_DIRECTION.IDIR_DOWN);
                // A new copy is made on each pass, even when the key already exists and the copy
                // is then dropped, so each down-line key gets its own list.
                List<OBJECT_TYPE> tempList = new List<OBJECT_TYPE>(functional);
                // Open branch is offered only on down-line keys, here as in the fixed tables. Up,
                // right and left lists never contain it.
                tempList.Add(OBJECT_TYPE.OBJECT_OPEN_BRANCH);

                // With the 1029 example, SWITCH_DOWN, FC_DOWN and COIL_DOWN each get a four-entry
                // list: CONTACT, FUNCTION, COIL, OPEN_BRANCH.
                if (!inserRule.ContainsKey(downKey))
                {
                    // The list stored here is only reachable through this key, unlike the shared
                    // root-link and functional lists.
                    inserRule.Add(downKey, tempList);
                }
            }

            // GetHitType never returns HT_BRANCH_NULL_BLOCK, so no key added in the loop can
            // collide with it, and this entry is always added.
            if (!inserRule.ContainsKey(HIT_TYPE.HT_BRANCH_NULL_BLOCK))
            {
                // The branch-null allowance is tail, which lists every input type but not open
                // branch, matching the fixed tables' branch-null lists.
                inserRule.Add(HIT_TYPE.HT_BRANCH_NULL_BLOCK, tail);
            }

            // In the 1029 example the result has 12 keys: four for the contact, four for the
            // function, three for the coil and one for branch-null.
            return inserRule;
        }

        /// <summary>
        /// Generates the not edit rules.
        /// </summary>
        /// <param name="rootlinkObjects">The rootlink objects.</param>
        /// <param name="outlinkObjects">The outlink objects.</param>
        /// <returns>Returns the not edit rules.</returns>
        private Dictionary<HIT_TYPE, List<OBJECT_TYPE>> GenerateGeneralRules(List<OBJECT_TYPE> rootlinkObjects, List<OBJECT_TYPE> outlinkObjects)
        {
            // Only root-link types are walked, and only their right-line side gets an entry.
            Dictionary<HIT_TYPE, List<OBJECT_TYPE>> drawRule = new Dictionary<HIT_TYPE, List<OBJECT_TYPE>>();
            // An empty root-link list yields an empty map, so no general rejection applies.
            foreach (OBJECT_TYPE i in rootlinkObjects)
            {
                // This loop has no HT_NULL test, unlike the right-line step in
                // GenerateInsertionRules. A root-link coil, jump, API block or unhandled type
                // therefore adds an HT_NULL key mapped to the output-link list, with the first
                // such type winning.
                HIT_TYPE rightKey = this.GetHitType(i, INSERT_DIRECTION.IDIR_RIGHT);
                // Example: root [CONTACT, TRIGGER, FB_TRIGGER] and output [COIL, JUMP] give
                // SWITCH_RIGHT and TRIGGER_RIGHT, both mapped to [COIL, JUMP]. The FB trigger's
                // TRIGGER_RIGHT is already present, so it adds nothing.
                if (!drawRule.ContainsKey(rightKey))
                {
                    //  Root-linked and output-linked obj cannot concatenate
                    drawRule.Add(rightKey, outlinkObjects);
                }
            }

            // Every value in the returned map is the same outlinkObjects instance, so changing
            // that list later changes every entry.
            return drawRule;
        }

        /// <summary>
        /// Generates the forked drawing rules.
        /// </summary>
        /// <param name="rootlinkObjects">The rootlink objects.</param>
        /// <param name="outlinkObjects">The outlink objects.</param>
        /// <returns>Returns the forked drawing rules.</returns>
        private Dictionary<HIT_TYPE, List<OBJECT_TYPE>> GenerateBranchRules(List<OBJECT_TYPE> rootlinkObjects, List<OBJECT_TYPE> outlinkObjects)
        {
            // Unlike the general map, the branch map gets one key for each of the four sides of
            // every root-link type.
            Dictionary<HIT_TYPE, List<OBJECT_TYPE>> drawRule = new Dictionary<HIT_TYPE, List<OBJECT_TYPE>>();
            // The loop is driven by root-link types only, so output-link types never own a
            // branch-rejection key.
            foreach (var i in rootlinkObjects)
            {
                // A type that GetHitType does not handle yields HT_NULL here first, so its later
                // sides find that key already present and add nothing.
                HIT_TYPE leftKey = this.GetHitType(i, INSERT_DIRECTION.IDIR_LEFT);
                // Duplicates and shared key families, such as trigger with FB trigger, are skipped
                // here and in the three checks below.
                if (!drawRule.ContainsKey(leftKey))
                {
                    // Each of the four sides of a root-link object rejects marks for the same
                    // output-link list.
                    drawRule.Add(leftKey, outlinkObjects);
                }

                // For a root-link coil, jump or API block, this yields HT_NULL, which is added as
                // a key because nothing filters it.
                HIT_TYPE rightKey = this.GetHitType(i, INSERT_DIRECTION.IDIR_RIGHT);
                // Example: root [CONTACT, FUNCTION] and output [COIL] give the four SWITCH keys
                // and the four FC keys, eight entries in all.
                if (!drawRule.ContainsKey(rightKey))
                {
                    // As with the left side, the value is the caller's output-link list itself.
                    drawRule.Add(rightKey, outlinkObjects);
                }

                // Up-line rejection uses the same rule as the left and right sides: every
                // output-link type.
                HIT_TYPE upKey = this.GetHitType(i, INSERT_DIRECTION.IDIR_UP);
                // The key is added only if no earlier root-link type, or an earlier side of this
                // one, produced it.
                if (!drawRule.ContainsKey(upKey))
                {
                    // For a contact this adds SWITCH_UP, matching the fixed branch maps, which
                    // reject tail-only kinds on all sides of a contact.
                    drawRule.Add(upKey, outlinkObjects);
                }

                // Down-line keys reject the same list. Open branch is not added here, unlike in
                // the insertion rules.
                HIT_TYPE downKey = this.GetHitType(i, INSERT_DIRECTION.IDIR_DOWN);
                // For a coil in the root-link list, COIL_DOWN is added here, though the fixed
                // branch maps have no coil keys at all.
                if (!drawRule.ContainsKey(downKey))
                {
                    // The result of this step is that down-line marks are also suppressed for
                    // every output-link type.
                    drawRule.Add(downKey, outlinkObjects);
                }
            }

            // An empty root-link list returns an empty map. Otherwise the map holds at most four
            // keys per distinct root-link hit-type family.
            return drawRule;
        }

        /// <summary>
        /// Initializes the inline block normal rules.
        /// </summary>
        private void InitializeInlineBlockNormalRules()
        {
            // Tail-only objects
            this.TailOnlyObjectType = new List<OBJECT_TYPE>
            {
                OBJECT_TYPE.OBJECT_COIL,
                OBJECT_TYPE.OBJECT_JUMP,
                OBJECT_TYPE.OBJECT_API_BLOCK
            };

            // Inserting rule
            this.AllowInsertionRules = new Dictionary<HIT_TYPE, List<OBJECT_TYPE>>
            {
                {
                    HIT_TYPE.HT_SWITCH_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_COIL_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_COIL_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_COIL_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_JUMP_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_JUMP_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_JUMP_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_BLOCK_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_BLOCK_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_BLOCK_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_FB_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FB_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FB_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FB_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_FC_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FC_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FC_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FC_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK,
                        OBJECT_TYPE.OBJECT_OPEN_BRANCH
                    }
                },
                {
                    HIT_TYPE.HT_BRANCH_NULL_BLOCK, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_CONTACT,
                        OBJECT_TYPE.OBJECT_TRIGGER,
                        OBJECT_TYPE.OBJECT_FB_TRIGGER,
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION_BLOCK,
                        OBJECT_TYPE.OBJECT_COMMAND_BLOCK,
                        OBJECT_TYPE.OBJECT_FUNCTION,
                        OBJECT_TYPE.OBJECT_INLINE_BLOCK
                    }
                },
            };

            // Drawing rule
            this.RejectGeneralRules = new Dictionary<HIT_TYPE, List<OBJECT_TYPE>>
            {
                {
                    HIT_TYPE.HT_SWITCH_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FB_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FC_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
            };

            // Branch drawing rule
            this.RejectBranchRules = new Dictionary<HIT_TYPE, List<OBJECT_TYPE>>
            {
                {
                    HIT_TYPE.HT_SWITCH_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_SWITCH_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_TRIGGER_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FB_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FB_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FB_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FB_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FC_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FC_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FC_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_FC_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_LOGIC_CMD_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_LEFT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_RIGHT_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_UP_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
                {
                    HIT_TYPE.HT_INLINE_BLOCK_DOWN_LINE_RECT, new List<OBJECT_TYPE>
                    {
                        OBJECT_TYPE.OBJECT_COIL,
                        OBJECT_TYPE.OBJECT_JUMP,
                        OBJECT_TYPE.OBJECT_API_BLOCK
                    }
                },
            };
        }
        #endregion
        #endregion
    }
}
