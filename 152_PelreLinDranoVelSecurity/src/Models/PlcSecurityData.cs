namespace PelreLin.DranoVel.Security.Models
{
    /// <summary>
    /// A controller project's passwords and program ID, as the project file header and the
    /// project's security element carry them.
    /// </summary>
    public class PlcSecurityData
    {
        public bool HasProjectPassword { get; set; }

        public string ProjectPassword { get; set; }

        /// <summary>
        /// Whether wrong project passwords are counted; ProjectPasswordcount is the number of tries.
        /// </summary>
        public bool HasProjectCountLimit { get; set; }

        public int ProjectPasswordcount { get; set; }

        public bool HasProgramId { get; set; }

        public string ProgramId { get; set; }

        public bool HasSubRoutine { get; set; }

        public string SubRoutinePassword { get; set; }

        /// <summary>
        /// Password rules of each kind of password ("SEC_Pwd" the project password, "SEC_Id" the program ID).
        /// </summary>
        public System.Collections.Generic.Dictionary<string, SecurityInfo> SecurityInfos { get; } = new System.Collections.Generic.Dictionary<string, SecurityInfo>
        {
            { "SEC_Pwd", new SecurityInfo() },
            { "SEC_Id", new SecurityInfo() },
        };

        /// <summary>Set once the project password was entered right in this session.</summary>
        public bool IsProjectLoginOnce { get; set; }

        /// <summary>Set once the program ID was entered right in this session.</summary>
        public bool IsProgramIdLoginOnce { get; set; }
    }

}
