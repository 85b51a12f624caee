using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 參數項目 屬性(SubIndex)
    /// </summary>
    public interface IEntryType
    {
        /// <summary>
        /// Null when the file does not give the attribute.
        /// </summary>
        bool? Fixed { get; }
        int? SafetyConnNumber { get; }

        IIndexInfo Index { get; }

        uint? Subindex { get; }

        /// <summary>
        ///   cpp 檔案內則 Bit 長度則從 2 開始使用 具體可能值是 2 到 65536 間的數字
        /// </summary>
        int BitLen { get; }

        IReadOnlyList<INameType> NameList { get; }

        /// <summary>
        /// The name picked from NameList for display.
        /// </summary>
        string DisplayName { get; }

        string Comment { get; }

        IEntryTypeDataType Datatype { get; }
    }
}
