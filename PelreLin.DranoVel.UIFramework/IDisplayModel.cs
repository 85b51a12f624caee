namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>A model shown by its display name.</summary>
    public interface IDisplayModel
    {
        string DisplayName { get; set; }
    }
}
