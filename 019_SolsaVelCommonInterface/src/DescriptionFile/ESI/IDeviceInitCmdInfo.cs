using System.Collections.Generic;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// Index Transition 定義底下的 InitCmd 可使用之參數
    /// </summary>
    public interface IDeviceInitCmdInfo
    {
        /// <summary>
        ///   根據 cpp 檔案內的討論，類型如果有知道數值規則定義時，會嘗試解析
        ///   2018 新增。
        /// </summary>
        bool? CompleteAccess { get; }

        bool? OverwrittenByModule { get; }

        /// <summary>
        /// The state transitions in which this command runs.
        /// </summary>
        IReadOnlyList<Transition> TransitionList { get; }

        uint Index { get; }

        uint SubIndex { get; }

        /// <summary>
        /// The bytes written to Index and SubIndex.
        /// </summary>
        IInitCmdData Data { get; }

        string Comment { get; }
    }
}
