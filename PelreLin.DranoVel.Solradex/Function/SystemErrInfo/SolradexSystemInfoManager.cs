namespace PelreLin.DranoVel.Solradex.Function.SystemErrInfo
{
    public class SolradexSystemInfoManager : SolradexNodeBase
    {
    }
}
