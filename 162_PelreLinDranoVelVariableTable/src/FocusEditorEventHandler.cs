/*
 * Event delegate whose handlers receive the sender and a FocusEditorEventArgs.
 */
namespace PelreLin.DranoVel.VariableTable
{
    public delegate void FocusEditorEventHandler(object sender, FocusEditorEventArgs e);
}
