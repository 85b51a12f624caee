namespace Obledex.GraphicEngine.CFC.UiComponent
{
    using SolsaVel.Programming.CFC.GraphicObject;

    /// <summary>
    /// Interface IComment
    /// </summary>
    public interface IComment
    {
        /// <summary>
        /// Gets the comment list.
        /// </summary>
        /// <returns>IGraphObjWithComment.</returns>
        IGraphObjWithComment GetCommentList();
    }
}
