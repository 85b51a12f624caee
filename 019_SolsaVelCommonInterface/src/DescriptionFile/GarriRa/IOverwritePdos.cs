using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// PDO 覆寫資訊
    /// </summary>
    public interface IOverwritePdos : ICloneable, IEsiDeviceOverwritable
    {
        /// <summary>
        /// 是否為唯讀的 Pdos 覆寫資訊
        /// </summary>
        bool IsReadonly { get; }


        /// <summary>
        /// Pdo 設定集合
        /// </summary>
        IEnumerable<IOverwritePdo> PdoSettings { get; }


        /// <summary>
        /// PDo的映射類型
        /// </summary>
        PdoMappingType MappingType { get; }
    }
}
