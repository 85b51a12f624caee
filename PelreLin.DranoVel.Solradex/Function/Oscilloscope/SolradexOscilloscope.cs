namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    public class SolradexOscilloscope : SolradexNodeBase
    {
    }
}
