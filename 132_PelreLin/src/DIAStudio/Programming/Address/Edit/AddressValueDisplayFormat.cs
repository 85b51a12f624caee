using System.Resources;
using PelreLin.DIAStudio.Programming.Address;

namespace PelreLin.DIAStudio.Programming.Address.Edit
{
    /// <summary>
    /// 編輯裝置參數時顯示用的單位格式
    /// </summary>
    public enum EditDisplayFormat
    {
        /// <summary>
        /// 十進位有號數
        /// </summary>
        SignedDecimal = 0x0,
        /// <summary>
        /// 十進位無號數
        /// </summary>
        UnsignedDecimal = 0x1,
        /// <summary>
        /// 十六進位
        /// </summary>
        Hexadecimal = 0x2,
        /// <summary>
        /// 二進位
        /// </summary>
        Binary = 0x3,
        /// <summary>
        /// 浮點數
        /// </summary>
        Floating = 0x4,
        /// <summary>
        /// ASCⅡ碼
        /// </summary>
        ASCII = 0x5,
        /// <summary>
        /// IEC 計時器格式 (the address edit view's timer format)
        /// </summary>
        IECTimer = 0x6,
    }
}

namespace PelreLin.DIAStudio.Programming.Address.OnLine
{
    /// <summary>
    /// 設定編輯設備參數時信號型態的介面
    /// </summary>
    public interface IForceLockState
    {
        /// <summary>
        /// 是否鎖定
        /// </summary>
        bool IsLocked { get; set; }

        /// <summary>
        /// 是否強制 ON
        /// </summary>
        bool IsForceOn { get; set; }
    }
}
