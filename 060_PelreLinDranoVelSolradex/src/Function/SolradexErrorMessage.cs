namespace PelreLin.DranoVel.Solradex.Function
{
    /// <summary>
    /// Tree node with no behaviour beyond the SolradexNodeBase defaults.
    /// </summary>
    public class SolradexErrorMessage : SolradexNodeBase
    {
        public const string NODE_NAME = "ErrorMessage";
        public SolradexErrorMessage(ISolradexResource deviceResource)
            : base(deviceResource)
        { 
        }
    }
}
