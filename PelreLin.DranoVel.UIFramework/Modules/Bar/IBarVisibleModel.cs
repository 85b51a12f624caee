namespace PelreLin.DranoVel.UIFramework.Modules.Bar
{
    /// <summary>
    /// Whether a bar or menu item is shown and may be used; a command made for it follows both.
    /// </summary>
    public interface IBarVisibleModel
    {
        bool IsVisible { get; set; }

        bool IsEnabled { get; }
    }
}
