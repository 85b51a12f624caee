using System;
using System.IO;

namespace Utils
{
    /// <summary>
    /// The project the tool works on: its folder and name, the UI language and the servo axis,
    /// given on the command line or in the program folder's ProjectInfo.ini:
    /// [ProjectInfo] ProjectPath=, ProjectName=, LanguageSysID= (a Windows language ID), AxisID=.
    /// </summary>
    public static class ProjectInformation
    {
        public static string ProjectPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        public static string ProjectName { get; set; } = string.Empty;

        public static int LanguageSysID { get; set; } = 1033;

        public static byte AxisID { get; set; } = 1;

        /// <summary>
        /// The project file's folder and name without extension.
        /// </summary>
        public static void ParseArg(string projectFile)
        {
            ProjectPath = Path.GetDirectoryName(Path.GetFullPath(projectFile));
            ProjectName = Path.GetFileNameWithoutExtension(projectFile);
        }

        /// <summary>
        /// Takes each setting the file holds; the others keep their values.
        /// </summary>
        public static void ParseFile(string fileName)
        {
            IniFile ini = new IniFile(fileName);
            string value = ini.IniReadValue("ProjectInfo", "ProjectPath");
            if (value != string.Empty) ProjectPath = value;
            value = ini.IniReadValue("ProjectInfo", "ProjectName");
            if (value != string.Empty) ProjectName = value;
            int.TryParse(ini.IniReadValue("ProjectInfo", "LanguageSysID"), out int languageSysID);
            if (languageSysID != 0) LanguageSysID = languageSysID;
            if (byte.TryParse(ini.IniReadValue("ProjectInfo", "AxisID"), out byte axisID)) AxisID = axisID;
        }
    }
}
