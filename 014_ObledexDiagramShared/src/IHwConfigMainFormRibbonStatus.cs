namespace Obledex.Diagram.Shared
{
    /// <summary>
    /// The ribbon groups' button states that the main form follows for the active view.
    /// </summary>
    public interface IHwConfigMainFormRibbonStatus : ISupportBarStatus, ISupportFileGroup, ISupportEditGroup, ISupportViewGroup, ISupportCommunicationGroup, ISupportToolGroup, ISupportHelpGroup
    {
        BarStatus BarStatus { get; }
        FileGroup File { get; }
        EditGroup Edit { get; }
        ViewGroup View { get; }
        CommunicationGroup Communication { get; }
        ToolGroup Tool { get; }
        HelpGroup Help { get; }
    }
}
