/*
 * Names kinds of programming view manager; none has an explicit value, so GlobalVarWorkSheet is 0
 * and SFC is 14.
 */
namespace PelreLin.DranoVel.Programming.Utility.Debug
{
    public enum ProgrammingViewManagerType
    {
        GlobalVarWorkSheet,
        LoalVarWorkSheet,
        POU,
        DUT,
        SfcElement,
        Method,
        Function,
        PLCLadderEditorVM,
        FB,
        FBD,
        ClassicSFC,
        VariableTableView,
        NORMAL,
        POUMEMBER,
        // The SFC editor's find results.
        SFC,
    }
}
