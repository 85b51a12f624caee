/*
 * Supplies the localized strings for this module: the private constructor builds a ResourceManager
 * over the Language resources embedded in the assembly that defines UnifiedLanguage, and
 * StringResource hands that manager to LanguageResourceBase.
 */
using System.Resources;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.PositionPlanTable.Resources
{
    /// <summary>
    /// 对应 Language.resx 的文件类
    /// Language 为该文件名称
    /// </summary>
    public class Language : LanguageResourceBase
    {
        /// <summary>
        /// 加载Language.resx文件
        /// </summary>
        private ResourceManager stringResource;

        protected override ResourceManager StringResource
        {
            get { return stringResource; }
        }

        private Language()
        {
            stringResource = new ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(UnifiedLanguage).Assembly);
        }
    }
}
