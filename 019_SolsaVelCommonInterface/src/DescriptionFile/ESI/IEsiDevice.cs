using System;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IEsiDevice : IEquatable<IEsiDevice>, SolsaVel.Common.Interface.DescriptionFile.IDevice
    {
        /// <summary>
        ///   上層元件使用 byte 儲存值，這裡轉型為 uint
        ///   YAML : 1013
        /// </summary>
        uint VendorId { get; }

        /// <summary>
        ///   上層元件使用 int 儲存值，這裡轉型為 uint
        ///   YAML : 500000
        /// </summary>
        uint ProductCode { get; }

        /// <summary>
        ///   用於 Disk Filename 及 PLC Save 的 EhterCAT extension 名稱的指示符號.
        /// </summary>
        uint RevisionNo { get; }
    }
}
