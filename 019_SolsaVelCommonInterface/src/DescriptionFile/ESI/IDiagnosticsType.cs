using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 草稿 診斷 清單
    /// </summary>
    public interface IDiagnosticsType
    {
        /// <summary>
        /// 草稿 //DiagnosisType/DiagResetList
        /// </summary>
        IReadOnlyList<IEnumInfoType> DiagResetList { get; }

        /// <summary>
        /// 草稿 //DiagnosisType/DiagReactionList
        /// </summary>
        IReadOnlyList<IEnumInfoType> DiagReactionList { get; }

        /// <summary>
        /// 草稿 //DiagnosisType/DiagTypeList
        /// </summary>
        IReadOnlyList<IEnumInfoType> DiagTypeList { get; }

        /// <summary>
        /// 草稿 診斷訊息類型清單
        /// </summary>
        IReadOnlyList<IDiagMessageType> DiagMessageType { get; }
    }
}
