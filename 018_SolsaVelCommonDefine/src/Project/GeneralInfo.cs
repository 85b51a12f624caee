using Newtonsoft.Json;

namespace SolsaVel.Define.Project
{
    /// <summary>
    /// The general part of the environment settings. The bool only selects the constructor that
    /// gives the defaults; the parameterless one is for the JSON deserializer.
    /// </summary>
    public sealed partial class GeneralInfo
    {
        public GeneralInfo(bool b)
        {
        }

        [JsonConstructor]
        public GeneralInfo()
        {
        }
    }
}
