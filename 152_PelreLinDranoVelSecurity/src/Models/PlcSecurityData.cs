namespace PelreLin.DranoVel.Security.Models
{
    /// <summary>
    /// A controller project's passwords and program ID, as the project file header and the
    /// project's security element carry them.
    /// </summary>
    public class PlcSecurityData : System.ComponentModel.INotifyPropertyChanged
    {
        private string programId;

        /// <summary>Raised when the program ID changes (the device shows it).</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public bool HasProjectPassword { get; set; }

        public string ProjectPassword { get; set; }

        /// <summary>
        /// Whether wrong project passwords are counted; ProjectPasswordcount is the number of tries.
        /// </summary>
        public bool HasProjectCountLimit { get; set; }

        public int ProjectPasswordcount { get; set; }

        public bool HasProgramId { get; set; }

        public string ProgramId
        {
            get => programId;
            set
            {
                if (programId == value)
                    return;
                programId = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ProgramId)));
            }
        }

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

        /// <summary>
        /// Takes every value of another copy (one read from a file) into this instance, which the
        /// device and the views keep; the password rules are replaced by the other's.
        /// </summary>
        public void SyncData(PlcSecurityData source)
        {
            if (source == null)
                return;
            HasProjectPassword = source.HasProjectPassword;
            ProjectPassword = source.ProjectPassword;
            HasProjectCountLimit = source.HasProjectCountLimit;
            ProjectPasswordcount = source.ProjectPasswordcount;
            HasProgramId = source.HasProgramId;
            ProgramId = source.ProgramId;
            HasSubRoutine = source.HasSubRoutine;
            SubRoutinePassword = source.SubRoutinePassword;
            IsProjectLoginOnce = source.IsProjectLoginOnce;
            IsProgramIdLoginOnce = source.IsProgramIdLoginOnce;
            SecurityInfos.Clear();
            foreach (var info in source.SecurityInfos)
                SecurityInfos.Add(info.Key, info.Value);
        }
    }

}
