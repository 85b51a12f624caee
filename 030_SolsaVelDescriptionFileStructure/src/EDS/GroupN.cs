/*
 * Numbered group with a name, a stated member count and a list of members. Each member is held as
 * an untyped object with a companion field value. The constructor rejects zero.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class GroupN : IGroupN
    {
        public GroupN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }
            this.Number = number;
        }

        public uint Number { get; }
        public string GroupNameString { get; set; }
        /// <summary>
        /// Stored as given, not derived from or checked against the member list, which the
        /// constructor leaves null.
        /// </summary>
        public uint NumberOfMembers { get; set; }

        public class ParameterProxyParameterOrVariant : IParameterProxyParameterOrVariant
        {
            public ParameterProxyParameterOrVariant()
            {

            }

            public object Member { get; set; }
            public Groups_GroupN_ParameterProxyParameterOrVariant ParameterProxyParameterOrVariantField { get; set; }
        }

        public IReadOnlyList<IParameterProxyParameterOrVariant> ParameterProxyParameterOrVariantList { get; set; }
    }
}
