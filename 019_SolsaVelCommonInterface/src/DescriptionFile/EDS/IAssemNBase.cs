using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Common shape of an assembly entry: its number, its size and its ordered members.
    /// </summary>
    public interface IAssemNBase
    {
        /// <summary>
        /// 產生天裡模型所需唯一值
        /// </summary>
        uint Number { get; }

        /// <summary>
        /// 此項目名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        /// EDS Page120
        /// </summary>
        string Path { get; }

        /// <summary>
        /// 建置EDS用
        /// UINT net_USINT-NULL net_USINT-First net--Descriptor
        /// </summary>
        ushort? Size { get; }
        
        /// <summary>
        /// {USINT-NULL_USINT-First_UINT}
        /// {預設為0X000X}
        /// UINT
        /// </summary>
        ushort Descriptor { get; set; }

        /// <summary>
        /// Members are kept in file order; member offsets depend on that order.
        /// </summary>
        IReadOnlyList<IAssemNMember> MemberList { get; set; }
    }
}
