/*
 * Enumerates detection modes: Detect is 0 and Do_Not_Detect is 1, both with display text and
 * language keys, and the three later members take 2 to 4 with neither.
 */
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Project.Instance
{
    public enum DetectMode
    {
        [Description("Detect")]
        [LanguageKey("QUAMEVIK_TASK_UI_ITEM_DETECT")]
        Detect = 0,
        [Description("Do Not Detect")]
        [LanguageKey("QUAMEVIK_TASK_UI_ITEM_DO_NOT_DETECT")]
        Do_Not_Detect    = 1,
        // Members the motion controller (117) uses, beside the ones above.
        NONE, Before, FALLINGEDGE    
    }

}
