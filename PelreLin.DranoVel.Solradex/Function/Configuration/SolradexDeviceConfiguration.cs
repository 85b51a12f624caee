namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    public class SolradexDeviceConfiguration : SolradexNodeBase
    {
    }
}
