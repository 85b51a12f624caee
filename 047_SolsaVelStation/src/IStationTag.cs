using System.ComponentModel;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Station
{
    /// <summary>
    /// The PLC tags of a station, as the PLC tag view (013) shows and edits them.
    /// </summary>
    public interface IStationTag
    {
        /// <summary>
        /// With skipAlreadyExist set, tags that already have a name are meant to be left as they
        /// are.
        /// </summary>
        bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist);
        void ClearAllTag(TagType tagType);
        /// <summary>
        /// The list holds flat VM_PLCTag rows; the tree comes from their ID and ParentID values.
        /// </summary>
        BindingList<VM_PLCTag> GetPLCTagViewModel();
    }
}
