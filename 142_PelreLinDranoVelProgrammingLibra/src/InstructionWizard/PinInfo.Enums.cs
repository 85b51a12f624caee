/*
 * Declares the pin input type names and the scopes that a wizard tree search can be limited to.
 * Each SearchScope member carries a LanguageKey attribute that holds a resource key.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    public enum PinInputType
    {
        P,

        I,

        N,

        X,

        Y,

        M,

        S,

        K,

        H,

        KnX,

        KnY,

        KnM,

        KnS,

        R,

        T,

        C,

        D,

        E,

        F,
    }

    /// <summary>
    /// TryGetTreeNode looks up API, FB and FC by name and Library by name plus namespace. All has
    /// no lookup branch there.
    /// </summary>
    public enum SearchScope
    {
        [LanguageKey("PRG_APIEditor_All")] All,

        [LanguageKey("BOP_TB_Instruction")] API,

        [LanguageKey("PRG_ADD_POU_FUNCTION_BLOCK")]
        FB,

        [LanguageKey("PRG_ADD_POU_FUNCTION")] FC,

        [LanguageKey("PRG_LIBRARY_REPOSITORY")]
        Library
    }
}
