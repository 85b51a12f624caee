namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>Raised with the item that a source has changed to (a solution created or closed).</summary>
    public delegate void ItemChangedEventHandler(object sender, ItemChangedEventArgs e);
}
