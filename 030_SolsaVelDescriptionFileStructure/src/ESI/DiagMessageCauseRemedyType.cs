/*
 * Holds the cause and remedy texts of one diagnostic message, keyed by the string Idx. Each text
 * is a list of localized names, and the Display properties pick one language from each list.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using System.Collections.Generic;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;

    public sealed class DiagMessageCauseRemedyType : IDiagMessageCauseRemedyType
    {
        public DiagMessageCauseRemedyType()
        {
            this.CauseList = new List<INameType>();
            this.RemedyList = new List<INameType>();
        }

        public string Idx { get; set; }

        public IReadOnlyList<INameType> CauseList { get; set; }

        /// <summary>
        /// Both Display properties resolve through GetDisplayName, so each gives null when its list
        /// is empty.
        /// </summary>
        public string DisplayCause
        {
            get
            {
                return this.CauseList.GetDisplayName();
            }
        }

        public IReadOnlyList<INameType> RemedyList { get; set; }

        public string DisplayRemedy
        {
            get
            {
                return this.RemedyList.GetDisplayName();
            }
        }
    }
}
