/*
 * Contract for an undo record that can reverse and reapply itself.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager
{
    public interface ICUndoData
    {

        void UndoAction();
        void RedoAction();


    }
}
