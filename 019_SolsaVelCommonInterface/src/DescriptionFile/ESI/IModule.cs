using System.Collections.Generic;
using System.Drawing;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IModule
    {
        /// <summary>
        /// Module identity and class.
        /// </summary>
        IModuleType Type { get; }

        IReadOnlyList<INameType> NameList { get; }

        string DisplayName { get; }

        /// <summary>
        /// 被擴充模組擁有自己的 RXPDO 定義
        /// </summary>
        IReadOnlyList<IPdoType> RxPdoList { get; }

        /// <summary>
        /// 被擴充模組擁有自己的 TXPDO 定義
        /// </summary>
        IReadOnlyList<IPdoType> TxPdoList { get; }

        /// <summary>
        /// 被擴充模組擁有自己的 SafetyParaMapping 定義
        /// </summary>
        IReadOnlyList<IPdoType> SafetyParaMappingList { get; }

        IModuleMailboxInfo Mailbox { get; }

        IProfileType Profile { get; }

        /// <summary>
        ///   cpp 時，XML 或 YAML 未規定
        /// </summary>
        string DcOpModeName { get; }

        Bitmap Image { get; }
	}
}
