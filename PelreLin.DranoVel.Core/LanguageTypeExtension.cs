using System.Globalization;
using PelreLin.DranoVel.Product.DescriptionFile;

namespace PelreLin.DranoVel.Core
{
    public static class LanguageTypeExtension
    {
        /// <summary>The culture that a language type names: EN_US is en-US, ZH_TW is zh-TW; ab (no language) is the invariant culture.</summary>
        public static CultureInfo ToCultureInfo(this LanguageType type)
        {
            return type == LanguageType.ab ? CultureInfo.InvariantCulture : new CultureInfo(type.ToString().Replace('_', '-'));
        }
    }
}
