using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Solradex.Function.Jogger
{
    /// <summary>
    /// Tree node with no behaviour beyond the SolradexNodeBase defaults.
    /// </summary>
    public class SolradexJogger : SolradexNodeBase
    {
        public const string NODE_NAME = "Jogger";

        public SolradexJogger(ISolradexResource deviceResource)
            : base(deviceResource)
        {
        }
    }
}
