/*
 * Adds nothing to CAVCommentGraphic; it only hands the Comment model to the protected base
 * constructor, which does all binding and drawing.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    using PelreLin.DranoVel.Programming.Project.GraphObject.Common;

    public class CAVFreeCommentGraphic : CAVCommentGraphic
    {
        public CAVFreeCommentGraphic(Comment comment)
            : base(comment)
        {
        }
    }
}
