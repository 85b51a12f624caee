/*
 * The four directions for adding an item: above, under, left, right.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public enum SFCAddItemDirection
    {
        Above,
        Under,
        Left,
        Right
    }
}
