/*
 * Four values: None plus library update, enable and disable notices.
 */
namespace PelreLin.DranoVel.Programming.Library.Function
{
    public enum SendMessageAction
    {
        None,
        NotifyLibraryUpdate,
        NotifyLibraryEnable,
        NotifyLibraryDisEnable
    }
}
