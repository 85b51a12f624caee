using System;
using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Network.EtherCAT.IoMapping
{
    /// <summary>
    ///     IoMapping 顯示給頁面的資訊
    /// </summary>
    public interface IIoMappingInfo
    {
        string Name { get; }

        string DataType { get; }

        /// <summary>
        ///     在 IO Mapping 上的位置 (ByteOffset.BitOffset)
        /// </summary>
        string Offset { get; }

        int BitLen { get; }

        string Symbol { get; set; }

        string Comment { get; set; }

        /// <summary>
        ///     根據 ESI 決定，是否可以被使用者編輯。
        ///     SM0 / SM1 是唯讀。
        /// </summary>
        bool IsSymbolEditable { get; }

        /// <summary>
        /// Takes a Guid and the new symbol text, and returns whether the symbol is legal.
        /// </summary>
        Func<Guid, string, MyResult> CheckSymbolLegal { get; set; }

        string PdoName { get; }

        string EntryName { get; }

        /// <summary>
        /// Null means the entry is not tied to a slot.
        /// </summary>
        uint? DependingSlotIndex { get; }

        /// <summary>
        /// The result reports whether newValue was accepted.
        /// </summary>
        MyResult SetNewValue(string newValue);
    }
}
