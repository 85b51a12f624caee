/*
 * Names the long-running operations whose state can be shown to the user. Each member maps through
 * LanguageKey to a localized caption key; Compiling uses a PRG key and every other member a BOP
 * key.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.DranoVel.Common.Modules.Enum
{
    public enum LoadType
    {
        [LanguageKey("BOP_Loading")]
        Loading,

        [LanguageKey("BOP_Saving")]
        Saving,

        [LanguageKey("PRG_Compile_Compiling")]
        Compiling,

        [LanguageKey("BOP_DOWNLOADING")]
        Downloading,

        [LanguageKey("BOP_UPLOADING")]
        Uploading,

        [LanguageKey("BOP_Migrating")]
        Migrating
    }
}
