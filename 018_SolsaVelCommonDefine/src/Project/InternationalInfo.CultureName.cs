using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Define.Project
{
    public sealed partial class InternationalInfo
    {
        /// <summary>The culture name (for example en-US) of the chosen language.</summary>
        public string GetCultureName() => NewLanguage.GetPrimaryKeyword();
    }
}
