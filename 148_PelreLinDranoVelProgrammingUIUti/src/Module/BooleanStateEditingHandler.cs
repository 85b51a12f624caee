/*
 * Callback carrying the sender and a boolean state that is still being edited.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public delegate void BooleanStateEditingHandler(object sender, bool state);
}
