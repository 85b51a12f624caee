namespace SolsaVel.Define.Enum
{
    public enum DiagramView
    {
        None,
        NetworkView,
        DeviceView,
    }
}
