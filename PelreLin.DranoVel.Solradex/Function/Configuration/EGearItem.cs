namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    public class EGearItem
    {
    }
}
