namespace BriroNex
{
    using System.Collections.Generic;

    /// <summary>
    /// What the ISP compiler hands back from a build: the execution code, the instruction list
    /// (full and for the user), step numbers, debug positions and the memory used by kind.
    /// </summary>
    public class CompilationResultWrapper
    {
        public byte[] executionCode;
        public List<string> ilCode;
        public List<string> ilCodeForUser;
        public List<int> programStep;
        public List<int> accumLatorStep;
        /// <summary>One debug position string per compiler line; blank lines stay empty.</summary>
        public List<string> programPosition;
        public int progAddressUsage;
        public int progRetainedAddressUsage;
        public int fbAddressUsage;
        public int sfcAddressUsage;
    }

    /// <summary>
    /// One compiler message: its code, where it stands (source, member, network, line, guid and
    /// the kind of table) and the arguments of its text.
    /// </summary>
    public class ErrorMessageWrapper
    {
        public int errorCode;
        public int line;
        public string source;
        public string member;
        public string errorItem;
        public int netWorkId;
        public string guid;

        public bool IsWarning { get; set; }
        public bool IsGlobalVarTable { get; set; }
        public bool IsLocalVarTable { get; set; }
        public bool IsDut { get; set; }
        public List<string> ErrorMessageArgv { get; set; }
    }
}
