/*
 * Declares two parameterless callbacks: one updates diagram layout, one ends rendering.
 */
namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    public interface IRenderEventObject
    {
        void UpdateDiagramsLayout();
        void EndRendering();
    }
}
