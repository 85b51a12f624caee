using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    /// <summary>
    /// The POU's kind as the import dialogs show it, in the current language.
    /// </summary>
    public static class PouTypeExtension
    {
        public static string PouTypeString(this POU pou)
        {
            return pou == null ? string.Empty : new EnumToMultiLanguage<PouType>(pou.PouType).Description;
        }
    }
}
