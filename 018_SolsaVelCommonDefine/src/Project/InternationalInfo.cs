using SolsaVel.Define.Enum;
using Newtonsoft.Json;

namespace SolsaVel.Define.Project
{
    /// <summary>
    /// The language part of the environment settings: NewLanguage is the chosen one, OldLanguage
    /// the one in use, so the two differ while a language change is pending.
    /// </summary>
    public sealed class InternationalInfo
    {
        public InternationalInfo(bool b)
        {
            OldLanguage = NewLanguage = EnvironmentSettingLanguage.English;
        }

        [JsonConstructor]
        public InternationalInfo()
        {
        }

        public EnvironmentSettingLanguage OldLanguage { get; set; }

        public EnvironmentSettingLanguage NewLanguage { get; set; }
    }
}
