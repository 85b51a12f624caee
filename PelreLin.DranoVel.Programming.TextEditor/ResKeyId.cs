namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// Language resource keys of the text editors' commands (the other editors write the same keys
    /// as literals: "PRG_AddVariable", "PRG_BlockComment", "BOP_Bookmark", ...).
    /// </summary>
    internal static class ResKeyId
    {
        public const string AddSymbolKey = "PRG_AddVariable";
        public const string GoToVariableTableKey = "PRG_GoToVariableTable";
        public const string GoToRegisterUsageKey = "PRG_RegisterUsage";
        public const string GoToDefinitionKey = "PRG_GoToDefinition";
        public const string FindReferenceKey = "PRG_FindReference";
        public const string GoToInstanceKey = "PRG_GoToInstance";
        public const string InstructionMamualKey = "BOP_InstructionMamual";
        public const string PRC_ExpandAllCodeFoldings = "PRC_ExpandAllCodeFoldings";
        public const string PRG_CollapseAllCodeFoldings = "PRG_CollapseAllCodeFoldings";
        public const string BlockComment = "PRG_BlockComment";
        public const string LineComment = "PRG_LineComment";
        public const string AddWatchToMonitorTable = "PRG_AddWatchToMonitorTable";
        public const string PRG_AddWatchToOscilloscopse = "PRG_AddWatchToOscilloscopse";
        public const string PRG_AddWatchToDataLogger = "PRG_AddWatchToDataLogger";
        public const string BOP_BOOKMARKS = "BOP_BOOKMARKS";
        public const string BOP_Bookmark = "BOP_Bookmark";
        public const string PRG_DEBUG = "PRG_DEBUG";
    }
}
