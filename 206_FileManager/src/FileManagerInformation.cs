/*
 * Holds the settings and inputs for the file manager. The constructor sets the defaults, and
 * callers may replace them afterwards, except the data path.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SolsaVel.Common.Interface.DescriptionFile;

namespace FileManager
{
    public class FileManagerInformation
    {
        /// <summary>
        /// Defaults to zh-TW, light style, developer mode on, and empty device and file-type lists
        /// instead of null.
        /// </summary>
        public FileManagerInformation()
        {
            this.Culture = "zh-TW";
            this.IsDarkStyle = false;
            this.IsDeveloperMode = true;
            this.ModuleInUsedList = new List<IDevice>();
            // Get-only, so it always points to the "Data" folder beside the executable, fixed when
            // the object is built.
            this.SourceDataPath = Path.Combine(Application.StartupPath, "Data");
            this.DisableFileType = new List<FileManagerEnum.FileType>();
            this.DeleteFileType = new List<FileManagerEnum.FileType>();
        }

        public string Culture { get; set; }

        public bool IsDarkStyle { get; set; }

        public bool IsDeveloperMode { get; set; }

        public IReadOnlyList<IDevice> ModuleInUsedList { get; set; }

        public string SourceDataPath { get; }

        public IReadOnlyList<FileManagerEnum.FileType> DisableFileType { get; set; }

        public IReadOnlyList<FileManagerEnum.FileType> DeleteFileType { get; set; }
    }
}
