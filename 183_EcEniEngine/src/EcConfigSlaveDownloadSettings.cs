#region Header
using DraneZa;
using System.Xml.XPath;
#endregion Header

namespace EcEniEngine
{
    /// <summary>Mode of the mailbox state in ETG.2010 Chapter 8.4.2</summary>
    /// <remarks><b>API</b>: Exposed API structure.</remarks>
    public enum EcMboxStateModeType
    {
        EMboxState,
        EPolling,
    };

    /// <summary>Internal helper functions to handle the mode of the mailbox state in ETG.2010 Chapter 8.4.2</summary>
    internal static class EcMboxStateModeTypeHelper
    {
        /// <summary>Internal helper function to get the name of the mailbox state mode from enum.</summary>
        /// <param name="input">mailbox state mode</param>
        /// <returns>Returns string with mailbox state mode name</returns>
        public static string GetName(this EcMboxStateModeType input)
        {
            switch (input)
            {
                case EcMboxStateModeType.EMboxState: return "MBOXSTATE";
                case EcMboxStateModeType.EPolling: return "POLLING";
                default: return "Undef";
            }
        }

        /// <summary>Internal helper function to parse the name of the mailbox state mode.</summary>
        /// <param name="input">mailbox state mode</param>
        /// <param name="value">mailbox state mode name</param>
        /// <returns>Returns mailbox state mode enum</returns>
        public static EcMboxStateModeType Parse(this EcMboxStateModeType input, string value)
        {
            // Unknown or differently cased names fall back to EMboxState, including the "Undef"
            // written by GetName.
            EcMboxStateModeType ret = EcMboxStateModeType.EMboxState;
            switch (value)
            {
                case "MBOXSTATE": ret = EcMboxStateModeType.EMboxState; break;
                case "POLLING": ret = EcMboxStateModeType.EPolling; break;
            }
            return ret;
        }
    }
}
