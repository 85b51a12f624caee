namespace PelreLin.DranoVel.Solradex.Function.Monitor
{
    public class SolradexMonitor : SolradexNodeBase
    {
        public SolradexMonitor(ISolradexResource resource) : base(resource)
        {
        }
    }
}
