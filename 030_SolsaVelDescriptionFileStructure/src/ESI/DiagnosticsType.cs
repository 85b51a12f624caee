/*
 * Groups the diagnostic enumerations of an ESI profile for reset, reaction and type, together with
 * its list of messages.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using System.Collections.Generic;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;

    public sealed class DiagnosticsType : IDiagnosticsType
    {
        /// <summary>
        /// All four lists start empty rather than null, so readers can enumerate them before
        /// anything fills them.
        /// </summary>
        public DiagnosticsType()
        {
            this.DiagResetList = new List<IEnumInfoType>();
            this.DiagReactionList = new List<IEnumInfoType>();
            this.DiagTypeList = new List<IEnumInfoType>();
            this.DiagMessageType = new List<IDiagMessageType>();
        }

        public IReadOnlyList<IEnumInfoType> DiagResetList { get; set; }

        public IReadOnlyList<IEnumInfoType> DiagReactionList { get; set; }

        public IReadOnlyList<IEnumInfoType> DiagTypeList { get; set; }

        public IReadOnlyList<IDiagMessageType> DiagMessageType { get; set; }
    }
}
