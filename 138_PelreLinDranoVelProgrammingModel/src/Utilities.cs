using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Helpers of the ladder model: IDs, and the hit areas of a block with the insert direction
    /// that each of them stands for.
    /// </summary>
    public static class Utilities
    {
        #region ID

        /// <summary>
        /// A new unique ID for an object of a network.
        /// </summary>
        public static long GetUUID()
        {
            return GuidToLong(Guid.NewGuid());
        }

        public static Guid LongToGuid(long value)
        {
            return PelreLin.DranoVel.Programming.Utility.Debug.Utility.LongToGuid(value);
        }

        public static long GuidToLong(this Guid value)
        {
            return PelreLin.DranoVel.Programming.Utility.Debug.Utility.GuidToLong(value);
        }

        /// <summary>
        /// The object as T, or null when it is no T.
        /// </summary>
        public static T To<T>(this object obj) where T : class
        {
            return obj as T;
        }

        #endregion

        #region Instruction

        public static bool OnIsTypeExisted(int instrs, INSTRUCTION_TYPE type)
        {
            return (instrs & (int)type) != 0;
        }

        /// <summary>
        /// The object type of the block that an instruction of this kind is drawn as.
        /// </summary>
        public static OBJECT_TYPE GetObjectType(INSTRUCTION_TYPE instr)
        {
            if (OnIsTypeExisted((int)instr, INSTRUCTION_TYPE.INSTR_INLINE_BLOCK))
                return OBJECT_TYPE.OBJECT_INLINE_BLOCK;
            if (OnIsTypeExisted((int)instr, INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK))
                return OBJECT_TYPE.OBJECT_FUNCTION_BLOCK;
            if (OnIsTypeExisted((int)instr, INSTRUCTION_TYPE.INSTR_FUNCTION))
                return OBJECT_TYPE.OBJECT_FUNCTION;
            if (OnIsTypeExisted((int)instr, INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK))
                return OBJECT_TYPE.OBJECT_COMMAND_BLOCK;
            return OBJECT_TYPE.OBJECT_API_BLOCK;
        }

        /// <summary>
        /// The object type of the block whose area a hit of this kind falls in (HT_<kind>_...); OT_NONE for a hit
        /// outside the blocks.
        /// </summary>
        public static OBJECT_TYPE GetObjectType(this HIT_TYPE hitType)
        {
            string name = hitType.ToString();
            if (name.StartsWith("HT_SWITCH")) return OBJECT_TYPE.OT_CONTACT;
            if (name.StartsWith("HT_COIL")) return OBJECT_TYPE.OT_COIL;
            if (name.StartsWith("HT_JUMP")) return OBJECT_TYPE.OT_JUMP;
            if (name.StartsWith("HT_TRIGGER_FB")) return OBJECT_TYPE.OT_FB_TRIGGER;
            if (name.StartsWith("HT_TRIGGER")) return OBJECT_TYPE.OT_FBTRIGGERIN;
            if (name.StartsWith("HT_INLINE")) return OBJECT_TYPE.OT_INLINE_BLOCK;
            if (name.StartsWith("HT_FB")) return OBJECT_TYPE.OT_FUNCTION_BLOCK;
            if (name.StartsWith("HT_FC")) return OBJECT_TYPE.OT_FUNCTION;
            if (name.StartsWith("HT_LOGIC_CMD") || name.StartsWith("HT_CMD")) return OBJECT_TYPE.OT_COMMAND;
            if (name.StartsWith("HT_INST") || name.StartsWith("HT_BLOCK")) return OBJECT_TYPE.API;
            if (name.StartsWith("HT_BRANCH")) return OBJECT_TYPE.OT_BRANCH_LINE;
            if (name.StartsWith("HT_NETWORK")) return OBJECT_TYPE.OT_NETWORK;
            return OBJECT_TYPE.OT_NONE;
        }

        #endregion

        #region Variable name

        /// <summary>
        /// An element of an array: the name ends with an index.
        /// </summary>
        public static bool IsArray(string varName)
        {
            return !string.IsNullOrEmpty(varName) && varName.TrimEnd().EndsWith("]") && varName.IndexOf('[') > 0;
        }

        /// <summary>
        /// The name without the leading '@' of a direct variable reference.
        /// </summary>
        public static string GetVariableNameWithoutAt(string varName)
        {
            return varName == null ? null : varName.TrimStart('@');
        }

        #endregion

        #region Geometry

        public static double GetDistance(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        }

        #endregion

        #region Hit type and direction

        // The hit areas of a block are named HT_<kind>_<side>_LINE_RECT; <kind> comes from the
        // object type of the block.
        private static readonly KeyValuePair<string, string>[] HitKinds =
        {
            new KeyValuePair<string, string>("INLINE", "INLINE_BLOCK"),
            new KeyValuePair<string, string>("TRI_FB", "TRIGGER"),
            new KeyValuePair<string, string>("TRIGGER", "TRIGGER"),
            new KeyValuePair<string, string>("CONTACT", "SWITCH"),
            new KeyValuePair<string, string>("COIL", "COIL"),
            new KeyValuePair<string, string>("JUMP", "JUMP"),
            new KeyValuePair<string, string>("JMP", "JUMP"),
            new KeyValuePair<string, string>("FUNCTION_BLOCK", "FB"),
            new KeyValuePair<string, string>("FB", "FB"),
            new KeyValuePair<string, string>("FUNCTION", "FC"),
            new KeyValuePair<string, string>("FC", "FC"),
            new KeyValuePair<string, string>("COMMAND", "LOGIC_CMD"),
            new KeyValuePair<string, string>("LOGICCMD", "LOGIC_CMD"),
        };

        private static string GetHitKind(OBJECT_TYPE objType)
        {
            string name = objType.ToString();
            if (name.Contains("BRANCH"))
                return "BRANCH";
            foreach (var kind in HitKinds)
            {
                if (name.Contains(kind.Key))
                    return kind.Value;
            }
            return "BLOCK";
        }

        private static HIT_TYPE ParseHitType(string name)
        {
            HIT_TYPE hitType;
            return Enum.TryParse(name, out hitType) ? hitType : HIT_TYPE.HT_NULL;
        }

        /// <summary>
        /// The value area of a block of blockType, HT_<kind>_VALUE; a block kind without one of its
        /// own, such as a function block, uses the block value area. The area is chosen by the
        /// block, whatever text part (objType) of it was hit.
        /// </summary>
        /// <summary>
        /// The kind of value that an object of objType shows: contacts, coils, triggers and edges show the state of
        /// a bit (INT64), other objects none.
        /// </summary>
        public static VALUE_TYPE GetHitValueType(OBJECT_TYPE objType)
        {
            string name = objType.ToString();
            string kind = GetHitKind(objType);
            if (kind == "SWITCH" || kind == "COIL" || kind == "TRIGGER" || name.Contains("EDGE") || name.StartsWith("NET_"))
                return VALUE_TYPE.INT64;
            return VALUE_TYPE.NONE;
        }

        /// <summary>
        /// The object type that a tool or command is named after; OBJECT_NULL when none is.
        /// </summary>
        public static OBJECT_TYPE GetObjectType(string name)
        {
            OBJECT_TYPE objType;
            return Enum.TryParse(name, out objType) ? objType : OBJECT_TYPE.OBJECT_NULL;
        }

        public static HIT_TYPE GetHitValueType(OBJECT_TYPE blockType, OBJECT_TYPE objType)
        {
            HIT_TYPE hitType = ParseHitType("HT_" + GetHitKind(blockType) + "_VALUE");
            return hitType == HIT_TYPE.HT_NULL ? HIT_TYPE.HT_BLOCK_VALUE : hitType;
        }

        /// <summary>
        /// The editor of objType: an object X is edited by X_EDITOR, a block OBJ_BLOCK_X by the
        /// variable editor OBJ_X_VAR_EDITOR (ANY_ left out). NA when there is none.
        /// </summary>
        public static OBJECT_TYPE GetObjectEditorMainType(OBJECT_TYPE objType)
        {
            string name = objType.ToString();
            OBJECT_TYPE editorType;
            if (Enum.TryParse(name + "_EDITOR", out editorType))
                return editorType;
            if (name.StartsWith("OBJ_BLOCK_") && Enum.TryParse("OBJ_" + name.Substring("OBJ_BLOCK_".Length).Replace("ANY_", "") + "_VAR_EDITOR", out editorType))
                return editorType;
            return OBJECT_TYPE.NA;
        }

        /// <summary>
        /// The output editor that goes with the editor of objType, named <editor>_Output. NA when
        /// there is none.
        /// </summary>
        public static OBJECT_TYPE GetObjectOutputEditorType(OBJECT_TYPE objType)
        {
            OBJECT_TYPE mainType = GetObjectEditorMainType(objType);
            OBJECT_TYPE outputType;
            if (mainType != OBJECT_TYPE.NA && Enum.TryParse(mainType + "_Output", out outputType))
                return outputType;
            return OBJECT_TYPE.NA;
        }

        /// <summary>
        /// A jump instruction takes the place to jump to, a pointer, as an input instead of a
        /// variable or an address.
        /// </summary>
        public static bool CheckIsJumpRelatedAPI(List<BlockParameter> inputs)
        {
            return inputs != null && inputs.Exists(input => (input?.DataType as ElementaryType)?.DataType == ElementaryDataType.POINTER);
        }

        /// <summary>
        /// The pin of a jump instruction that takes the place to jump to (a pointer).
        /// </summary>
        public static bool CheckIsJumpRelatedAPIPin(BlockParameter pin)
        {
            return (pin?.DataType as ElementaryType)?.DataType == ElementaryDataType.POINTER;
        }

        /// <summary>
        /// The block whose shape this is is a jump instruction.
        /// </summary>
        public static bool CheckBlockIsJumpRelatedAPI(IObject blockShape)
        {
            return (blockShape as ObjBlock)?.IsJumpRelatedAPI == true;
        }

        /// <summary>
        /// The hit area of a block of objType on the side that direction names.
        /// </summary>
        public static HIT_TYPE GetHitType(OBJECT_TYPE objType, INSERT_DIRECTION direction)
        {
            string kind = GetHitKind(objType);
            if (kind == "BRANCH")
            {
                switch (direction)
                {
                    case INSERT_DIRECTION.BRANCH_DIRECTION_NEXT:
                    case INSERT_DIRECTION.IDIR_RIGHT:
                    case INSERT_DIRECTION.ID_RIGHT:
                    case INSERT_DIRECTION.INSERT_RIGHT_PIN:
                        return HIT_TYPE.HT_BRANCH_RIGHT_RECT;
                    case INSERT_DIRECTION.TOP:
                    case INSERT_DIRECTION.MOVE_TOP:
                        return HIT_TYPE.HT_BRANCH_UP_DIRECTION;
                    case INSERT_DIRECTION.BRANCH_DIRECTION_PARALLEL:
                    case INSERT_DIRECTION.BOTTOM:
                    case INSERT_DIRECTION.INSERT_BRANCH_BOTTOM:
                        return HIT_TYPE.HT_BRANCH_DOWN_DIRECTION;
                    case INSERT_DIRECTION.INSERT_LEFT_PIN:
                    case INSERT_DIRECTION.MOVE_LEFT:
                    case INSERT_DIRECTION.INSERT_IN_DIRECT:
                    case INSERT_DIRECTION.INSERT_DIRECTION_IN:
                        return HIT_TYPE.HT_BRANCH_LEFT_RECT;
                    default:
                        return HIT_TYPE.HT_BRANCH;
                }
            }

            switch (direction)
            {
                case INSERT_DIRECTION.BLOCK_BODY:
                case INSERT_DIRECTION.INSERT_BODY:
                case INSERT_DIRECTION.INSERT_FULL_INSTRUCTION:
                    return ParseHitType("HT_" + kind);
                case INSERT_DIRECTION.BLOCK_INAME:
                    return HIT_TYPE.HT_INST_NAME;
                case INSERT_DIRECTION.IDIR_RIGHT:
                case INSERT_DIRECTION.ID_RIGHT:
                case INSERT_DIRECTION.ID_ADD:
                case INSERT_DIRECTION.INSERT_RIGHT_PIN:
                case INSERT_DIRECTION.BRANCH_DIRECTION_NEXT:
                    return ParseHitType("HT_" + kind + "_RIGHT_LINE_RECT");
                case INSERT_DIRECTION.TOP:
                case INSERT_DIRECTION.MOVE_TOP:
                    return ParseHitType("HT_" + kind + "_UP_LINE_RECT");
                case INSERT_DIRECTION.BOTTOM:
                case INSERT_DIRECTION.INSERT_BRANCH_BOTTOM:
                case INSERT_DIRECTION.BRANCH_DIRECTION_PARALLEL:
                    return ParseHitType("HT_" + kind + "_DOWN_LINE_RECT");
                case INSERT_DIRECTION.INSERT_LEFT_PIN:
                case INSERT_DIRECTION.MOVE_LEFT:
                case INSERT_DIRECTION.INSERT_IN_DIRECT:
                case INSERT_DIRECTION.INSERT_DIRECTION_IN:
                    return ParseHitType("HT_" + kind + "_LEFT_LINE_RECT");
                default:
                    return HIT_TYPE.HT_NULL;
            }
        }

        /// <summary>
        /// The hit area of a group of blocks (a branch or blocks in series) on the side that
        /// direction names.
        /// </summary>
        public static HIT_TYPE GetHitType(BLOCK_TYPE blockType, INSERT_DIRECTION direction)
        {
            return GetHitType(blockType == BLOCK_TYPE.BLOCK_BRANCH ? OBJECT_TYPE.OBJ_BRANCH_BLOCK : OBJECT_TYPE.OBJ_BLOCK, direction);
        }

        /// <summary>
        /// The hit area below the block that hitType belongs to.
        /// </summary>
        public static HIT_TYPE GetHitDownType(HIT_TYPE hitType)
        {
            string name = hitType.ToString();
            foreach (string side in new[] { "_TOP_RIGHT_LINE_RECT", "_BOTTOM_RIGHT_LINE_RECT", "_LEFT_LINE_RECT", "_RIGHT_LINE_RECT", "_UP_LINE_RECT" })
            {
                if (name.EndsWith(side))
                    return ParseHitType(name.Substring(0, name.Length - side.Length) + "_DOWN_LINE_RECT");
            }
            return hitType;
        }

        public static bool IsBranchHitType(HIT_TYPE hitType)
        {
            return hitType.ToString().Contains("BRANCH");
        }

        /// <summary>
        /// The insert direction that a hit area stands for: right of the block, above it, below it,
        /// or indented below it (its left side). With isLineRectOnly only the line areas give a
        /// direction; else a hit on the block itself inserts in its place.
        /// </summary>
        public static INSERT_DIRECTION GetDirection(HIT_TYPE hitType, bool isLineRectOnly = false)
        {
            string name = hitType.ToString();
            if (name.EndsWith("_RIGHT_LINE_RECT") && !name.EndsWith("_BOTTOM_RIGHT_LINE_RECT") && !name.EndsWith("_TOP_RIGHT_LINE_RECT")
                || name == "HT_BRANCH_RIGHT_RECT" || name == "HT_BRANCH_RIGHT_HORIZENTAL_RECT")
                return INSERT_DIRECTION.INSERT_RI_DIRECT;
            if (name.EndsWith("_UP_LINE_RECT") || name.EndsWith("_TOP_RIGHT_LINE_RECT") || name == "HT_BRANCH_UP_DIRECTION")
                return INSERT_DIRECTION.INSERT_UP_DIRECT;
            if (name.EndsWith("_DOWN_LINE_RECT") || name.EndsWith("_BOTTOM_RIGHT_LINE_RECT") || name == "HT_BRANCH_DOWN_DIRECTION")
                return INSERT_DIRECTION.INSERT_DN_DIRECT;
            if (name.EndsWith("_LEFT_LINE_RECT") || name == "HT_BRANCH_LEFT_RECT" || name == "HT_BRANCH_LEFT_HORIZENTAL_RECT")
                return INSERT_DIRECTION.INSERT_IN_DIRECT;
            if (!isLineRectOnly && name.StartsWith("HT_") && hitType != HIT_TYPE.HT_NULL)
                return INSERT_DIRECTION.INSERT_BODY;
            return INSERT_DIRECTION.INSERT_DIRECTION_NONE;
        }

        /// <summary>
        /// A side of a vertical line as a place in a row: the top end is the first part, the
        /// bottom end the last.
        /// </summary>
        public static INSERT_DIRECTION GetHorizentalDirection(INSERT_DIRECTION verticalDirection)
        {
            if (IsFirstSide(verticalDirection))
                return INSERT_DIRECTION.INSERT_UP;
            if (IsLastSide(verticalDirection))
                return INSERT_DIRECTION.INSERT_DOWN;
            return INSERT_DIRECTION.INSERT_NONE;
        }

        /// <summary>
        /// A side of a horizontal line as a place in a column: the top end is the first branch,
        /// the bottom end the last.
        /// </summary>
        public static INSERT_DIRECTION GetVerticalDirection(INSERT_DIRECTION direction)
        {
            if (IsFirstSide(direction))
                return INSERT_DIRECTION.INSERT_LEFT;
            if (IsLastSide(direction))
                return INSERT_DIRECTION.INSERT_RIGHT;
            return INSERT_DIRECTION.INSERT_NONE;
        }

        private static bool IsFirstSide(INSERT_DIRECTION direction)
        {
            return direction == INSERT_DIRECTION.INSERT_TOP || direction == INSERT_DIRECTION.TOP || direction == INSERT_DIRECTION.INSERT_UP
                || direction == INSERT_DIRECTION.INSERT_UP_DIRECT || direction == INSERT_DIRECTION.INSERT_LEFT || direction == INSERT_DIRECTION.IDIR_LEFT;
        }

        private static bool IsLastSide(INSERT_DIRECTION direction)
        {
            return direction == INSERT_DIRECTION.INSERT_BOTTOM || direction == INSERT_DIRECTION.BOTTOM || direction == INSERT_DIRECTION.INSERT_DOWN
                || direction == INSERT_DIRECTION.INSERT_DN_DIRECT || direction == INSERT_DIRECTION.INSERT_RIGHT || direction == INSERT_DIRECTION.IDIR_RIGHT;
        }

        #endregion
        /// <summary>A key that starts keying in an instruction: a letter, without Ctrl or Alt (an IME key by its real key).</summary>
        public static bool IsValidInstructionKey(System.Windows.Input.KeyEventArgs e)
        {
            if ((System.Windows.Input.Keyboard.Modifiers & (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Alt)) != 0) return false;
            var key = e.Key == System.Windows.Input.Key.ImeProcessed ? e.ImeProcessedKey : e.Key;
            return key >= System.Windows.Input.Key.A && key <= System.Windows.Input.Key.Z;
        }

        /// <summary>
        /// The character a key gives: letters upper-case with Shift and lower-case without, digits or the
        /// symbols on them with Shift; other keys give an empty string.
        /// </summary>
        public static string GetShiftKeyChar(System.Windows.Input.KeyEventArgs e, string keyName)
        {
            bool shift = (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0;
            if (string.IsNullOrEmpty(keyName)) return string.Empty;
            if (keyName.Length == 1 && char.IsLetter(keyName[0])) return shift ? keyName.ToUpperInvariant() : keyName.ToLowerInvariant();
            if (keyName.Length == 2 && (keyName[0] == 'D' || keyName[0] == 'd') && char.IsDigit(keyName[1]))
                return shift ? ")!@#$%^&*("[keyName[1] - '0'].ToString() : keyName.Substring(1);
            return string.Empty;
        }

        /// <summary>A timer (T) or counter (C, HC) device address such as T0 or C235.</summary>
        public static bool IsTimerCounter(string address)
            => address != null && System.Text.RegularExpressions.Regex.IsMatch(address.Trim(), @"^(T|C|HC)\d+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>Whether var's data type is one of the accepted types; an empty list accepts every type.</summary>
        public static bool IsAcceptDataType(PelreLin.DranoVel.Tag.Variable var, List<BaseType> acceptTypes)
        {
            if (acceptTypes == null || acceptTypes.Count == 0) return true;
            string type = var?.DataType?.ToString();
            return type != null && acceptTypes.Exists(t => string.Equals(t?.ToString(), type, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A floating-point type name (REAL, LREAL) or a floating-point literal such as 1.5 or 2E3.</summary>
        public static bool IsFloatingPoint(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return false;
            string t = text.Trim();
            if (t.Equals("REAL", StringComparison.OrdinalIgnoreCase) || t.Equals("LREAL", StringComparison.OrdinalIgnoreCase)) return true;
            return (t.IndexOf('.') >= 0 || t.IndexOf('E') >= 0 || t.IndexOf('e') >= 0)
                && double.TryParse(t, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _);
        }

        /// <summary>A string literal: text in single or double quotes.</summary>
        public static bool IsString(string text)
            => text != null && text.Length >= 2
               && ((text.StartsWith("'") && text.EndsWith("'")) || (text.StartsWith("\"") && text.EndsWith("\"")));
    }
}

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The kind of value an object shows.
    /// </summary>
    public enum VALUE_TYPE
    {
        NONE,
        INT64,
    }
}
