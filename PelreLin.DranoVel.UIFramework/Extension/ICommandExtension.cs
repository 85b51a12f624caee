namespace PelreLin.DranoVel.UIFramework.Extension
{
    /// <summary>Extra flags of a bar command, read by the bar item template selectors.</summary>
    public interface ICommandExtension
    {
        bool AllowDrag { get; set; }

        bool IsSpltiItem { get; set; }
    }
}
