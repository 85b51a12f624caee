namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    public class SolradexParameterSetting : SolradexNodeBase, ISolradexParameterSetting
    {
        public SolradexParameterSetting(ISolradexResource resource) : base(resource)
        {
        }
    }
}
