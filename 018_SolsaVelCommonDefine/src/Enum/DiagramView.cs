namespace SolsaVel.Common.Define.Enum
{
    public enum DiagramView
    {
        None,
        NetworkView,
        DeviceView,
    }
}
