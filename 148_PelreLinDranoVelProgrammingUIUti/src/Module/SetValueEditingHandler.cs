/*
 * Callback carrying the sender and a value string that is being edited.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public delegate void ValueEditingHandler(object sender, string value);
}
