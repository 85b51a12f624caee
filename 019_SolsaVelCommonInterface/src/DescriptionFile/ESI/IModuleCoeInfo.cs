/*
 * CoE settings of a module: an EDS file name, an optional object dictionary flag and the init
 * commands.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IModuleCoeInfo
    {
        string EdsFile { get; }

        bool? ModuleOd { get; }

        /// <summary>
        /// InitCmd 用來設定初始化設定 object dictionary。
        /// </summary>
        IReadOnlyList<IModuleInitCmdInfo> InitCmd { get; }
    }
}
