/*
 * Converts between a long and a Guid by storing the long in the first 8 bytes of the Guid, and
 * maps graphic object types to language resource keys for block names. GuidToLong(LongToGuid(x))
 * returns x, while GuidToLong on an arbitrary Guid drops its last 8 bytes.
 */
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Utility.Debug
{
    using System;

    public static class Utility
    {
        public static Guid LongToGuid(long value)
        {
            // The array starts zeroed, so bytes 8 to 15 of the result are always zero;
            // BitConverter writes the long in the machine's byte order.
            byte[] bytes = new byte[16];
            Array.Copy(BitConverter.GetBytes(value), bytes, 8);

            return new Guid(bytes);
        }

        public static long GuidToLong(Guid value)
        {
            // Reads back bytes 0 to 7 of ToByteArray in the same byte order that LongToGuid wrote
            // them, so the round trip holds on one machine.
            return BitConverter.ToInt64(value.ToByteArray(), 0);
        }

        /// <summary>
        /// 取得ObjType對應的BlockNameLangKey
        /// </summary>
        /// <param name="objType">graphic block object type</param>
        /// <param name="blockNameLangKey">found lang key</param>
        /// <returns>true：找到， false ： 未找到</returns>
        public static bool TryGetBlockNameLangKey(GraphicDefition.OBJECT_TYPE objType,
            out string blockNameLangKey)
        {
            // Starts true, so every listed case reports success and only the default branch sets
            // false.
            bool found = true;
            // The out key starts empty, so callers get an empty string, not null, when the type is
            // unknown.
            blockNameLangKey = "";
            switch (objType)
            {
                #region Contact lang key

                // Contact, coil, jump, trigger, step and action types each share one key across
                // their plain, value and type variants; the trigger key also covers the function
                // block trigger variants.
                case GraphicDefition.OBJECT_TYPE.OBJECT_CONTACT:
                case GraphicDefition.OBJECT_TYPE.OBJECT_CONTACT_VALUE:
                case GraphicDefition.OBJECT_TYPE.OBJECT_CONTACT_TYPE:
                    blockNameLangKey = "PRG_Contact";
                    break;
                #endregion

                #region Coil lang key

                case GraphicDefition.OBJECT_TYPE.OBJECT_COIL:
                case GraphicDefition.OBJECT_TYPE.OBJECT_COIL_VALUE:
                case GraphicDefition.OBJECT_TYPE.OBJECT_COIL_TYPE:
                    blockNameLangKey = "PRG_Coil";
                    break;

                #endregion

                #region Jump lang key

                case GraphicDefition.OBJECT_TYPE.OBJECT_JUMP:
                case GraphicDefition.OBJECT_TYPE.OBJECT_JUMP_VALUE:
                    blockNameLangKey = "PRG_Jump";
                    break;

                #endregion

                #region trigger lang key

                case GraphicDefition.OBJECT_TYPE.OBJECT_TRIGGER:
                case GraphicDefition.OBJECT_TYPE.OBJECT_TRIGGER_TYPE:
                case GraphicDefition.OBJECT_TYPE.OBJECT_FB_TRIGGER:
                case GraphicDefition.OBJECT_TYPE.OBJECT_FB_TRIGGER_VALUE:
                case GraphicDefition.OBJECT_TYPE.OBJECT_FB_TRIGGER_TYPE:
                    blockNameLangKey = "PRG_TriggerNormallyTransitionPositive";
                    break;
                #endregion

                #region 指令區塊

                case GraphicDefition.OBJECT_TYPE.OBJECT_API_BLOCK:
                    blockNameLangKey = "BOP_INSTRUCTIONS";
                    break;

                #endregion

                #region 函式功能塊

                case GraphicDefition.OBJECT_TYPE.OBJECT_FUNCTION_BLOCK:
                    blockNameLangKey = "PRG_FunctionBlock";
                    break;

                #endregion

                #region 函式

                case GraphicDefition.OBJECT_TYPE.OBJECT_FUNCTION:
                    blockNameLangKey = "PRG_Function";
                    break;

                #endregion

                #region 邏輯運算

                // The command block and the block instance, name, input and output types below all
                // map to the same logic operation key.
                case GraphicDefition.OBJECT_TYPE.OBJECT_COMMAND_BLOCK:
                    blockNameLangKey = "PRG_Contact_Type_Logic_Operation";
                    break;
                #endregion

                #region 邏輯控制區塊

                case GraphicDefition.OBJECT_TYPE.OBJECT_BLOCK_INSTANCE_VALUE:
                case GraphicDefition.OBJECT_TYPE.OBJECT_BLOCK_NAME_VALUE:
                case GraphicDefition.OBJECT_TYPE.OBJECT_BLOCK_INPUT_VALUE:
                case GraphicDefition.OBJECT_TYPE.OBJECT_BLOCK_INPUT_DESC:
                case GraphicDefition.OBJECT_TYPE.OBJECT_BLOCK_OUTPUT_DESC:
                case GraphicDefition.OBJECT_TYPE.OBJECT_BLOCK_OUTPUT_VALUE:
                    blockNameLangKey = "PRG_Contact_Type_Logic_Operation";
                    break;

                #endregion

                #region 分歧段

                case GraphicDefition.OBJECT_TYPE.OBJECT_TRANSITION:
                    blockNameLangKey = "PRG_Transitions";
                    break;

                #endregion

                #region 動作

                case GraphicDefition.OBJECT_TYPE.OBJECT_ACTION:
                case GraphicDefition.OBJECT_TYPE.OBJECT_ACTION_TYPE:
                    blockNameLangKey = "PRG_Actions";
                    break;

                #endregion

                #region 步階

                case GraphicDefition.OBJECT_TYPE.OBJECT_STEP:
                case GraphicDefition.OBJECT_TYPE.OBJECT_STEP_VALUE:
                    blockNameLangKey = "PRG_Step";
                    break;

                #endregion

                #region 行中方塊
                // The inline block case returns true but leaves the key empty, so a caller gets
                // success with "" as the key.
                case GraphicDefition.OBJECT_TYPE.OBJECT_INLINE_BLOCK:
                    break;
                #endregion

                // Any type not listed returns false with an empty key.
                default:
                    found = false;
                    break;
            }

            return found;
        }
    }
}
