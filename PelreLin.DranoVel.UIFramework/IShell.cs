namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>The application's shell (its main view model).</summary>
    public interface IShell
    {
    }
}
