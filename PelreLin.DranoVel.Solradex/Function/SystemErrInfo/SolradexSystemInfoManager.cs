namespace PelreLin.DranoVel.Solradex.Function.SystemErrInfo
{
    public class SolradexSystemInfoManager : SolradexNodeBase
    {
        public SolradexSystemInfoManager(ISolradexResource resource) : base(resource)
        {
        }
    }
}
