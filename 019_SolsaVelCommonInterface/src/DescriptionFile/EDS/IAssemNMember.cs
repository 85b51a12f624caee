namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// One member of a plain assembly; a null Size means the size was not given.
    /// </summary>
    public interface IAssemNMember
    {
        /// <summary>
        ///  USINT-NULL USINT---UNIT
        /// 每個指標Assem*結果的Reference size
        /// </summary>
        ushort? Size { get; }

        /// <summary>
        ///  USINT-NULL USINT---UNIT
        /// </summary>
        object Reference { get; }
        /// <summary>
        /// Tells how to read Reference, which is untyped.
        /// </summary>
        Assembly_Assem_MemberReference ReferenceField { get; }
        bool HaveSpecifyingBit { get; }
        /// <summary>
        /// Only meaningful when HaveSpecifyingBit is true.
        /// </summary>
        uint? SpecifyingBit { get; }
    }
}
