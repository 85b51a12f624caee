namespace PelreLin.DranoVel.Solradex.Function.Pr
{
    public class SolradexPr
    {
    }
}
