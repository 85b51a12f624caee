/*
 * One init command of a module: the transitions it runs in, its index and sub-index, data and
 * comment.
 */
using System.Collections.Generic;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    ///   InitCmd 用來設定初始化設定 object dictionary。
    /// </summary>
    public interface IModuleInitCmdInfo
    {
        bool? CompleteAccess { get; }

        IReadOnlyList<Transition> TransitionList { get; }

        /// <summary>
        /// Differs from the device form, which keeps the index as a plain uint. Here it is an
        /// IIndexInfo, which can depend on the slot.
        /// </summary>
        IIndexInfo Index { get; }

        uint SubIndex { get; }

        IInitCmdData Data { get; }

        string Comment { get; }
    }
}
