/*
 * Decides whether an element may be placed where a one-to-many branch closes: inside a branch
 * block, up coils, down coils, set/reset coils and function blocks are refused, and every other
 * element is accepted.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// LD語法檢查器
    /// </summary>
    public class LDSyntaxChecker
    {
        /// <summary>
        /// 是否為合法的一對多分支終点
        /// </summary>
        /// <param name="parentBlockType"></param>
        /// <param name="currObjectType"></param>
        /// <param name="insertBlockType"></param>
        /// <returns></returns>
        public static bool IsValidCloseBranch(BLOCK_TYPE parentBlockType, OBJECT_TYPE currObjectType, OBJECT_TYPE insertBlockType)
        {
            // Starts as accepted, so any parent block type other than a branch, and any insert
            // type not listed below, returns true. currObjectType is never read.
            var validInsert = true;
            if (parentBlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                switch (insertBlockType)
                {
                    case OBJECT_TYPE.OBJECT_TYPE_UP_COIL:
                    case OBJECT_TYPE.OBJECT_TYPE_DOWN_COIL:
                    case OBJECT_TYPE.OBJECT_TYPE_SET_RESET_COIL:
                    case OBJECT_TYPE.OBJECT_TYPE_FUNCTION_BLOCK:
                        validInsert = false;
                        break;
                }
            }

            return validInsert;
        }
    }
}
