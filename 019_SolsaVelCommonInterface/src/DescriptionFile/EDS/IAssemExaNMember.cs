/*
 * One member of an extended assembly: a nullable size, a reference whose kind ReferenceField
 * names, and an optional specifying bit; unlike IAssemNMember, Reference here also has a setter.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IAssemExaNMember
    {
        /// <summary>
        ///  USINT-NULL USINT---UNIT
        /// 每個指標Assem*結果的Reference
        /// </summary>
        ushort? Size { get; }
        /// <summary>
        /// USINT-NULL  USINT---UNIT
        /// </summary>
        object Reference { get; set; }
        Assembly_AssemExa_MemberReference ReferenceField { get; }
        bool HaveSpecifyingBit { get; }
        uint? SpecifyingBit { get; }
    }
}
