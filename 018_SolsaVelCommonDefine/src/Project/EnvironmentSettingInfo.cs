/*
 * Holds the application settings (colors, general, international) as one lazily built singleton.
 * The first read of Instance loads the JSON file under the project data path, or builds defaults
 * when the file is absent or cannot be turned into an object. The static constructor registers a
 * handler that writes the singleton back to the same file when the process exits. Both
 * constructors are private, so Instance is the only way to get an object.
 */
using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility.Extension;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace SolsaVel.Define.Project
{
    public sealed class EnvironmentSettingInfo
    {
        /// <summary>
        /// Passes the flag to the part constructors so they seed their defaults; the JSON
        /// constructor leaves all three parts null for the deserializer to fill.
        /// </summary>
        private EnvironmentSettingInfo(bool b)
        {
            this.ColorPickInfo = new ColorPickInfo(b);
            this.GeneralInfo = new GeneralInfo(b);
            this.InternationalInfo = new InternationalInfo(b);
        }

        [JsonConstructor]
        private EnvironmentSettingInfo()
        {
        }

        /// <summary>
        /// Saves the singleton, not this object, when the process exits normally.
        /// </summary>
        static EnvironmentSettingInfo()
        {
            System.AppDomain.CurrentDomain.ProcessExit += SaveOnProcessExit;
        }

        private static void SaveOnProcessExit(object sender, System.EventArgs e)
        {
            // Nothing was loaded or changed when the singleton was never created.
            if (_instance == null) return;
            var strSetting = _instance.SerializeObject();
            ENVIRONMENT_FILE_PATH.WriteTextWheneverDirectoryExistsOrNot(strSetting);
        }

        private static readonly string ENVIRONMENT_FILE = "EnvironmentSettingInfo.dat";
        /// <summary>
        /// Resolves to the project data path plus Setting/EnvironmentSettingInfo.dat, and both load
        /// and save use it.
        /// </summary>
        private static readonly string ENVIRONMENT_FILE_PATH = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "Setting", ENVIRONMENT_FILE);

        private static EnvironmentSettingInfo _instance = null;
        public static EnvironmentSettingInfo Instance
        {
            get
            {
                if (_instance == null)
                {
                    if (File.Exists(ENVIRONMENT_FILE_PATH))
                    {
                        var jsonSetting = new JsonSerializerSettings
                        {
                            Formatting = Formatting.Indented,
                            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                            TypeNameHandling = TypeNameHandling.All
                        };
                        // A failing file read sits outside the try and reaches the caller; only
                        // the deserialization and the language copy fall back to defaults.
                        var strSetting = File.ReadAllText(ENVIRONMENT_FILE_PATH);
                        try
                        {
                            _instance = strSetting.DeserializeObject<EnvironmentSettingInfo>();
                            // Makes the old and new language equal after a load; if
                            // deserialization returned null, this line throws and the catch
                            // supplies defaults.
                            _instance.InternationalInfo.OldLanguage = _instance.InternationalInfo.NewLanguage;
                        }
                        catch
                        {
                            _instance = new EnvironmentSettingInfo(true);
                        }
                    }
                    else
                    {
                        _instance = new EnvironmentSettingInfo(true);
                    }
                }
                return _instance;
            }
        }

        public ColorPickInfo ColorPickInfo { get; set; }
        public GeneralInfo GeneralInfo { get; set; }
        public InternationalInfo InternationalInfo { get; set; }
    }
}
