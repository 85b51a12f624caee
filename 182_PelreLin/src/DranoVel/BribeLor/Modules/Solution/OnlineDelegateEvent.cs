using PelreLin.DranoVel.BribeLor.Modules.Solution;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// Start transfer delegate
    /// </summary>
    /// <param name="mode">Online mode</param>
    public delegate void OnlineStartTransferHandler(OnlineMode mode);
}
