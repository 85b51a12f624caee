namespace PelreLin.DranoVel.Solradex.Communication.Protocol
{
    /// <summary>The protocol that a drive's firmware speaks, chosen from its firmware version.</summary>
    public enum SolradexProtocolType
    {
        Standard,
        HCT,
        HCTL,
        DeltaCustomFwVersion14,
        SynolorDI
    }
}
