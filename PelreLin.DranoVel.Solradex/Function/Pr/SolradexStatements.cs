namespace PelreLin.DranoVel.Solradex.Function.Pr
{
    public class SolradexStatements : SolradexNodeBase
    {
        public SolradexStatements(ISolradexResource resource) : base(resource)
        {
        }
    }
}
