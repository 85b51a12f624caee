/*
 * Buffers a code string and its length, which start as null and zero; the private constructor
 * leaves only the class itself able to create instances.
 */
using System;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    class PositioningWizardDataBuf
    {
        private PositioningWizardDataBuf()
        {
            this.CodeData = null;
            CodeLen = 0;
        }

        /// <summary>
        /// 代码数据缓存
        /// </summary>
        private string CodeData;

        /// <summary>
        /// 代码长度
        /// </summary>
        private UInt32 CodeLen;
    }
}
