using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// XML 解析的結果通常挹注在 RoutineN 架構下，當切換專案時就需要保留原專案冷經解析的資料項目
    /// </summary>
    public interface IEsiInfo : IFile
    {
        /// <summary>
        /// 得到所有 ESI 參考文件的子目錄
        /// </summary>
        IReadOnlyList<string> ReferencePathList { get; }

        IVendorType Vendor { get; }

        /// <summary>
        ///   IDescription 所決定的解析結果能用來描述 Router 的 Factory 及 Type，但是目前 Mappping 仍使用 IEsiInfo 去初始化 DescriptionFile 類物件
        /// </summary>
        IDescriptionInfo Description { get; }
    }
}
