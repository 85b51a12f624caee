/*
 * Base for numbered entries that carry a name, path, size, descriptor and a list of members. Each
 * member has a size, a reference and an optional specifying bit. The numbered constructor rejects
 * zero and starts the member list empty, while the parameterless one sets neither.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class AssemNBase : IAssemNBase
    {
        public AssemNBase(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
            // A List<Member> fits IReadOnlyList<IAssemNMember> through interface covariance, so
            // the setter can also take any other read-only list.
            this.MemberList = new List<Member>();
        }

        public AssemNBase()
        {
        }

        public class Member : IAssemNMember
        {
            public Member()
            {

            }

            public ushort? Size { get; set; }
            public object Reference { get; set; }
            public Assembly_Assem_MemberReference ReferenceField { get; set; }
            public bool HaveSpecifyingBit { get; set; }
            public uint? SpecifyingBit { get; set; }
        }

        public uint Number { get; }
        public string Name { get; set; }
        public string Path { get; set; }
        public ushort? Size { get; set; }
        public ushort Descriptor { get; set; }

        public IReadOnlyList<IAssemNMember> MemberList { get; set; }
    }
}
