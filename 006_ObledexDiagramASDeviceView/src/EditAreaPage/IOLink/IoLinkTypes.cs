namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    /// <summary>What the process-data pages show: the ports of a real IO-Link master, or a node's data.</summary>
    public enum IOLinkType
    {
        RealityIOLink,
        NodeBased,
    }

    /// <summary>An ISDU request: one parameter or every parameter, read or written.</summary>
    public enum IsduRequestType
    {
        Read,
        Write,
        ReadAll,
        WriteAll,
    }
}
