namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    /// <summary>
    /// Message ids of the calls sent to the library manager process (the dwData of its WM_COPYDATA).
    /// </summary>
    public enum RpcActionCode
    {
        /// <summary>A library's enable state changed (the message text names the library).</summary>
        RpcFunLibraryFMH,
    }
}
