/*
 * A parameter group from an EDS file. Every member is settable, and NumberOfMembers is held apart
 * from the GroupN list.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsGroup
    {
        string Key { get; set; }
        int Number { get; set; }
        string GroupNameString { get; set; }

        uint NumberOfMembers { get; set; }

        List<IEdsGroupItem> GroupN { get; set; }
    }
}
