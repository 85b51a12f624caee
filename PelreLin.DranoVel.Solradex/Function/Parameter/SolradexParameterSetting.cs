namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    public class SolradexParameterSetting : SolradexNodeBase, ISolradexParameterSetting
    {
    }
}
