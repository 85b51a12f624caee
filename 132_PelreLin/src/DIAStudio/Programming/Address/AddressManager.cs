using System;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DIAStudio.Programming.Address.Comment;

namespace PelreLin.DIAStudio.Programming.Address
{
    /// <summary>
    /// 存取權限
    /// </summary>
    public enum AccessRight
    {
        /// <summary>
        /// 可讀/寫
        /// </summary>
        ReadWrite = 0,
        /// <summary>
        /// 唯讀
        /// </summary>
        ReadOnly = 1
    }

    /// <summary>
    /// 位元多寬單位
    /// </summary>
    public enum SizeUnit
    {
        /// <summary>
        /// 單一位元
        /// </summary>
        X = 0,
        /// <summary>
        /// 一個位元組(Byte)
        /// </summary>
        B = 1,
        /// <summary>
        /// 一個字(Word)
        /// </summary>
        W = 2,
        /// <summary>
        /// 雙字(Double Word)
        /// </summary>
        D = 3,
        /// <summary>
        /// Long Word
        /// </summary>
        L = 4,

        /// <summary>
        /// XW實作為指標(DDDDP或XDDDDP)會佔兩字，等同XW實作為DWORD
        /// </summary>
        XW = 5,
        /// <summary>
        /// XD實作為指標(DDDDP或XDDDDP)會佔雙字，等同XD實作為LWORD
        /// </summary>
        XD = 6,
        None = 7,
        RBIT = 8,
        // Units that the address views (133) name and that no file declared: a text area, a
        // timer or counter area with no fixed width, a high-speed counter, a CPU area addressed
        // in 32-bit units and an invalid area.
        ASCII = 9,
        Unknown = 10,
        Change = 11,
        Cpu_32Bit = 12,
        Invalid = 13,
        // used by the ISP (VFD) programming (106)
        h, w, ud16, dw, udsw8, BitImdiate,
        // used by the motion controller (117): a 128-bit unit and the extended text area
        Q, StringEx,
        // used by the AS address options (123): bit-string address units
        BitString8, BitString32
    }
}
