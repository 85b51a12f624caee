/*
 * Holds one diagnostic message from an ESI description. The message text, description, info, hint
 * and URL each come as a list of INameType. A matching Display property reduces each list to one
 * string through GetDisplayName on every read. All list properties start empty, so the Display
 * properties have a list to work on before anything is loaded, while Flags starts null.
 */
#region Using Directives

using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DiagMessageType : IDiagMessageType
    {
        public DiagMessageType()
        {
            MessageTextList = new List<INameType>();
            DescriptionList = new List<INameType>();
            // CauseRemedyList has no Display counterpart, so its entries are read as they are.
            CauseRemedyList = new List<IDiagMessageCauseRemedyType>();
            InfoList = new List<INameType>();
            HintList = new List<INameType>();
            UrlList = new List<INameType>();
        }
        #region IDiagMessageType member

        public string TextId { get; set; }

	    public IReadOnlyList<INameType> MessageTextList { get; set; }
		public string DisplayMessageText { get { return MessageTextList.GetDisplayName(); } }

		public IReadOnlyList<INameType> DescriptionList { get; set; }
		public string DisplayDescription { get { return DescriptionList.GetDisplayName(); } }

		public IDiagMessageFlagsType Flags { get; set; }

		public IReadOnlyList<IDiagMessageCauseRemedyType> CauseRemedyList { get; set; }

		public IReadOnlyList<INameType> InfoList { get; set; }
		public string DisplayInfo { get { return InfoList.GetDisplayName(); } }

		public IReadOnlyList<INameType> HintList { get; set; }
		public string DisplayHint { get { return HintList.GetDisplayName(); } }

		public IReadOnlyList<INameType> UrlList { get; set; }
		public string DisplayUrl { get { return UrlList.GetDisplayName(); } }
        #endregion IDiagMessageType member
    }
}
