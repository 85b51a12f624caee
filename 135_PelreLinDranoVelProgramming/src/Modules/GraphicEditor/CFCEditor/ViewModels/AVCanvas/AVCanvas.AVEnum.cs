/*
 * Declares an internal enum of three graphic kinds plus None.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas
{
    internal enum NodeTravelingStage
    {
        FBGraphic,
        VariableGraphic,
        CommentGraphic,
        None
    }
}
