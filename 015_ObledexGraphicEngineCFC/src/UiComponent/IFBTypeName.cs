namespace Obledex.GraphicEngine.CFC.UiComponent
{
    /// <summary>
    /// Read-only flag that implementers use to report whether they are a label.
    /// </summary>
    public interface IFBTypeName
    {
        /// <summary>
        /// Determines whether  is label.
        /// </summary>
        /// <returns><c>true</c> if  is label; otherwise, <c>false</c>.</returns>
        bool IsLabel { get; }
    }
}
