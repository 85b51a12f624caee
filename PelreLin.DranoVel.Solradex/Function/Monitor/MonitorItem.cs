namespace PelreLin.DranoVel.Solradex.Function.Monitor
{
    public class MonitorItem
    {
    }
}
