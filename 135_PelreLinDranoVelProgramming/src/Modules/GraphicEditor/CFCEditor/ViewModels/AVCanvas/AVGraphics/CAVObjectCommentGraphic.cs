/*
 * Behaves exactly like CAVCommentGraphic; it only makes that abstract class instantiable by
 * passing the Comment model to its protected constructor.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    using PelreLin.DranoVel.Programming.Project.GraphObject.Common;

    public class CAVObjectCommentGraphic : CAVCommentGraphic
    {
        public CAVObjectCommentGraphic(Comment comment)
            : base(comment)
        {
        }
    }
}
