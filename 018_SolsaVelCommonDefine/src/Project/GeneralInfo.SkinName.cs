using Newtonsoft.Json;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Define.Project
{
    public sealed partial class GeneralInfo
    {
        /// <summary>The look-and-feel skin name of the chosen theme (its primary keyword).</summary>
        [JsonIgnore]
        public string SkinName => Skin.GetPrimaryKeyword();
    }
}
