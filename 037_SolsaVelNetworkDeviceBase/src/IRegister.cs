using SolsaVel.Define.Protocol.HWCONFIG;
using SolsaVel.Network.DeviceBase.Protocols.HWCONFIG.NormalExchange;
using System.Collections.Generic;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 有實作內容的注意事項，內容可以改變。
    /// </summary>
    public interface IRegister
    {
        /// <summary>
        /// D 暫存器連動位址機制，只有是 Base Port 的 Module 會有，其他都是 null。
        /// </summary>
        DeviceRange DeviceRange { get; }

        /// <summary>
        /// Gets or sets the normal exchange input list.
        /// </summary>
        IEnumerable<NormalExchangeItem> NormalExchangeInputList { get; }

        /// <summary>
        /// Gets or sets the normal exchange output list.
        /// </summary>
        IEnumerable<NormalExchangeItem> NormalExchangeOutputList { get; }

        /// <summary>
        /// Gets or sets the normal exchange input list.
        /// For refactor HW Layout use.
        /// </summary>
        IEnumerable<NormalExchangeTextOnlyItem> NormalExchangeInputTextOnlyList { get; }

        /// <summary>
        /// Gets or sets the normal exchange output list.
        /// For refactor HW Layout use.
        /// </summary>
        IEnumerable<NormalExchangeTextOnlyItem> NormalExchangeOutputTextOnlyList { get; }

        /// <summary>
        /// Gets or sets value indicating whether to use IEC convert output.
        /// </summary> 
        bool UseIecRepresentation { get; }
    }
}
