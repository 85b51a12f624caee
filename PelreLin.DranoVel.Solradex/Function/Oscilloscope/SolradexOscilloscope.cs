namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    public class SolradexOscilloscope : SolradexNodeBase
    {
        public SolradexOscilloscope(ISolradexResource resource) : base(resource)
        {
        }
    }
}
