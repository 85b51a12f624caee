namespace Obledex.GraphicEngine.CFC.UiSupport
{
    /// <summary>
    /// interface IOpApiItem
    /// </summary>
    public interface IOpApiItem
    {
        /// <summary>
        /// Both readable and writable, so any holder of the item can rename it.
        /// </summary>
        string Name { get; set; }
    }
}
