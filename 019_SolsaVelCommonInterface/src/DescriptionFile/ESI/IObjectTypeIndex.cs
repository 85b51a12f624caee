using System;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 每一個 IObjectType 都有一個 IObjectTypeIndex 記錄索引值，XML 架構的索引會放在 Attribute 裡，而 YAML 格式的索引會放在 Element 裡
    /// </summary>
    public interface IObjectTypeIndex : IIndexInfo
    {
        /// <summary>
        /// Null when the file does not give the attribute.
        /// </summary>
        bool? OverwrittenByModule { get; }
    }
}
