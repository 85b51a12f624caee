using PelreLin.DranoVel.UIFramework.Globalization;
using System.Resources;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.Localization.Resources;
using System.Reflection;

namespace PelreLin.DIAStudio.DIAStudio.Common.Resources
{
    /// <summary>
    /// 語言資源
    /// </summary>
    public class Language : LanguageResourceBase
    {
        /// <summary>
        /// The string resource
        /// </summary>
        private ResourceManager stringResource;

        /// <summary>
        /// Initializes a new instance of the <see cref="Language" /> class.
        /// </summary>
        private Language()
        {
            // Strings come from the Language resources in the assembly that defines
            // UnifiedLanguage, not from this assembly.
            this.stringResource = new ResourceManager(
                baseName: "PelreLin.DranoVel.Localization.Resources.Language",
                assembly: typeof(UnifiedLanguage).Assembly);
        }

        /// <summary>
        /// 字符串資源, 必须重载
        /// </summary>
        protected override ResourceManager StringResource
        {
            get
            {
                return this.stringResource;
            }
        }
    }
}
