namespace SolsaVel.Define.Enum
{
    public enum DiagramView
    {
        None,
        NetworkView,
        DeviceView,
        // Members that the AS device view (006) names.
        AS,
        Shell_Module,
        // The PLC tag view (013).
        PLCTag,
    }
}
