using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SolsaVel.Common.Utility;

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// A hardware configuration project as its file keeps it: the project's own data and its
    /// stations, written as JSON text (with the type of each polymorphic item named).
    /// </summary>
    public class ProjectStructure
    {
        /// <summary>
        /// The project file version this program writes.
        /// </summary>
        public static readonly string PROJECT_FILE_VERSION = "0008";

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Formatting.Indented,
        };

        public string Name { get; set; }

        public string Remarks { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// The project file version of the program that wrote the file.
        /// </summary>
        public string ProjectVersion { get; set; }

        public DateTime ReleaseDate { get; set; }

        public string DatabaseVersion { get; set; }

        public bool IsTestVersion { get; set; }

        public List<ProjectStation> Stations { get; set; } = new List<ProjectStation>();

        /// <summary>
        /// The project's tag table as stored in the file; absent in files without one (the
        /// configurator, 209, hands it to the station's tag manager on load).
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<SolsaVel.Define.Project.TagInfo> TagInfoList { get; set; }

        /// <summary>
        /// The project file version the project was read from (the file's ProjectVersion).
        /// </summary>
        [JsonIgnore]
        public string OriginalProjectFileVersion { get; private set; }

        public string GetSerializeProjectString()
        {
            return JsonConvert.SerializeObject(this, Settings);
        }

        public static MyResult<ProjectStructure> LoadProject(string path)
        {
            try
            {
                var project = JsonConvert.DeserializeObject<ProjectStructure>(File.ReadAllText(path), Settings);
                if (project == null)
                {
                    return MyResult<ProjectStructure>.Failure($"{path} holds no project.");
                }
                project.OriginalProjectFileVersion = project.ProjectVersion;
                return MyResult<ProjectStructure>.OK(project);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is JsonException)
            {
                return MyResult<ProjectStructure>.Failure(ex);
            }
        }
    }

    /// <summary>
    /// A station of the project: its master node and its networks.
    /// </summary>
    public class ProjectStation
    {
        public ulong? StationUiId { get; set; }

        public Guid Guid { get; set; }

        public ProjectNode MasterNode { get; set; }

        public List<ProjectNetworkBase> Networks { get; set; } = new List<ProjectNetworkBase>();

        /// <summary>
        /// The EtherCAT networks; Networks holds the EtherNet/IP ones.
        /// </summary>
        public List<ProjectEcatNetwork> EcatNetworks { get; set; } = new List<ProjectEcatNetwork>();
    }
}
