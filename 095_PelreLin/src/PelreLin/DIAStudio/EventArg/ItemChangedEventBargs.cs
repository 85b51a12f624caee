/*
 * Declares two event delegates, each taking a sender and its own change-arguments type.
 */
namespace PelreLin.DIAStudio.EventArg
{
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
    public delegate void ItemChangedEventHandler(object sender, ItemChangedEventArgs e);
}
