namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The tab the action dialog opens with; Undefined opens the first one.
    /// </summary>
    public enum ActionDialogTaskTab
    {
        Undefined,
        Download,
        DataTransfer,
        Table,
        DataExchange,
        Process,
    }
}
