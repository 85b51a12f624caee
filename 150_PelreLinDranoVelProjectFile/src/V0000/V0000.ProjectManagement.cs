/*
 * Project structure for file version 0000: a name, a Version and a project version string, plus
 * the load-time file path and the originally loaded format version, both excluded from JSON.
 */
using System;
using Newtonsoft.Json;

namespace PelreLin.DranoVel.ProjectFile.V0000
{
    public class ProjectManagement : IProjectStructureXml
    {
        [JsonProperty]
        public static readonly string PROJECT_FILE_VERSION = "0000";

        [JsonIgnore]
        public string OriginalProjectFileVersion { get; internal set; } = PROJECT_FILE_VERSION;

        public string Name { get; set; }

        public Version Version { get; set; }

        public string ProjectVersion { get; set; }

        [JsonIgnore]
        public string FilePath { get; set; }
    }
}
