namespace HWCONFIG.View.ToolBar.Print
{
    /// <summary>What the print dialog can print; 0 marks a group row.</summary>
    public enum PrintItem
    {
        Graph = 1,
        Device,
        Parameter,
        Module,
    }
}
