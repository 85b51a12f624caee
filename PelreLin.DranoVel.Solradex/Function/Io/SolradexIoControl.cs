namespace PelreLin.DranoVel.Solradex.Function.Io
{
    public class SolradexIoControl
    {
    }
}
