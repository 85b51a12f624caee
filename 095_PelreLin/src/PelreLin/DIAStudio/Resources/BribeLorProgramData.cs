using System;
using System.IO;

namespace PelreLin.DIAStudio.Resources
{
    /// <summary>
    /// The folders of the program's shared data under ProgramData (the start command sets ProgramData under Mono).
    /// </summary>
    public static class BribeLorProgramData
    {
        /// <summary>
        /// &lt;ProgramData&gt;\DIAStudio: the example projects and their list lie below it.
        /// </summary>
        public static string DIAStudioProgramData
        {
            get
            {
                var programData = Environment.GetEnvironmentVariable("ProgramData");
                return Path.Combine(string.IsNullOrEmpty(programData) ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) : programData, "DIAStudio");
            }
        }
    }
}
