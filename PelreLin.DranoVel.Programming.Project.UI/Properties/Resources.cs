// The resource tables the library manager names its texts from (by nameof): only the keys stand
// here; the texts come from UIFrameworkManager.LanguageManager.
namespace PelreLin.DranoVel.Programming.Project.Properties
{
    internal static class Resources
    {
        internal const string PRG_LIBRARY_REPOSITORY = nameof(PRG_LIBRARY_REPOSITORY);
        internal const string PRG_ADD_NEW_LIBRARY = nameof(PRG_ADD_NEW_LIBRARY);
        internal const string BOP_PLACEHOLDER = nameof(BOP_PLACEHOLDER);
        internal const string PRG_LIB_NO_SOURCE_CODE_AVAIABLE_FOR_OBJECT = nameof(PRG_LIB_NO_SOURCE_CODE_AVAIABLE_FOR_OBJECT);
    }
}

namespace PelreLin.DranoVel.Programming.UI.Utility.Properties
{
    internal static class Resources
    {
        internal const string EPT_DialogBoxWarning = nameof(EPT_DialogBoxWarning);
    }
}
