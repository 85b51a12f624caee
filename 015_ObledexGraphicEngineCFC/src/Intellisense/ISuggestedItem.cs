namespace Obledex.GraphicEngine.CFC.Intellisense
{
    /// <summary>
    /// Interface ISuggestedItem
    /// </summary>
    public interface ISuggestedItem
    {
        /// <summary>
        /// Gets the image identifier.
        /// </summary>
        /// <value>The image identifier.</value>
        ImgId ImageId { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }
    }
}
