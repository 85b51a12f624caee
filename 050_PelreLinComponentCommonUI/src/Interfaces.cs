/*
 * Contracts for controls that update for a language change, and for editors that offer undo and
 * redo with button states.
 */
namespace PelreLin.Component.Common.UI
{
    public interface IMultiLanguageControl
    {
        void MultiLangeUpdate();
    }
    public interface IUndoRedoEdit
    {
        bool UndoBtnEnable { get; }

        bool RedoBtnEnable { get; }

        void UndoAction();

        void RedoAction();
    }
}
