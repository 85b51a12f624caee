/*
 * Holds group object settings: optional revision and instance counts and a list of numbered
 * groups. The constructor does not create the list, so it stays null until assigned.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Groups : IGroups
    {
        public Groups()
        {

        }

        public ushort? Revision { get; set; }
        public ushort? MaxInst { get; set; }
        public ushort? NumberOfStaticInstances { get; set; }
        public ushort? MaxNumberOfDynamicInstances { get; set; }

        public IReadOnlyList<IGroupN> GroupList { get; set; }
    }
}
