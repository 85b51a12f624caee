/*
 * Adds a member type and a MemberList that hides the inherited AssemNBase list, so the two lists
 * are separate objects.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class AssemExaNBase : AssemNBase, IAssemExaNBase
    {
        public AssemExaNBase(uint number) : base(number) {
            // Runs after the base number check and fill, so code holding an AssemNBase reference
            // still sees the base list, not this one.
            this.MemberList = new List<Member>();
        }

        /// <summary>
        /// Leaves Number at 0 and both member lists null.
        /// </summary>
        public AssemExaNBase()
        {
        }

        public class Member : IAssemExaNMember
        {
            public Member()
            {
            }

            public ushort? Size { get; set; }
            public object Reference { get; set; }
            public Assembly_AssemExa_MemberReference ReferenceField { get; set; }
            public bool HaveSpecifyingBit { get; set; }
            public uint? SpecifyingBit { get; set; }
        }

        public IReadOnlyList<IAssemExaNMember> MemberList { get; set; }
    }
}
