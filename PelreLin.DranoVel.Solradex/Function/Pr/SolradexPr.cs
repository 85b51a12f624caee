namespace PelreLin.DranoVel.Solradex.Function.Pr
{
    /// <summary>The drive's PR (procedure) mode tool node of a driver module.</summary>
    public class SolradexPr : SolradexNodeBase
    {
        public SolradexPr(ISolradexResource resource) : base(resource)
        {
        }
    }
}
