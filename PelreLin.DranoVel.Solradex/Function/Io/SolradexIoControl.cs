namespace PelreLin.DranoVel.Solradex.Function.Io
{
    /// <summary>The drive's digital I/O control tool node of a driver module.</summary>
    public class SolradexIoControl : SolradexNodeBase
    {
        public SolradexIoControl(ISolradexResource resource) : base(resource)
        {
        }
    }
}
