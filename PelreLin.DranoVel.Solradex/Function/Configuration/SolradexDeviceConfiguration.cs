namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    public class SolradexDeviceConfiguration : SolradexNodeBase
    {
        public SolradexDeviceConfiguration(ISolradexResource resource) : base(resource)
        {
        }
    }
}
