namespace PelreLin.DranoVel.Solradex.Function.Monitor
{
    public class SolradexMonitor : SolradexNodeBase
    {
    }
}
