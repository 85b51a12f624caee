namespace Obledex.GraphicEngine.CFC
{
    using Dalssoft.DiagramNet;

    /// <summary>
    /// The designer's controller of a comment box: hit test on the box and moving, as for any
    /// rectangle.
    /// </summary>
    internal class CommentBoxController : RectangleController
    {
        internal CommentBoxController(BaseElement element)
            : base(element)
        {
        }
    }
}
