using Obledex.Diagram.Shared;

namespace SolsaVel.Common.IToolbarManager
{
    /// <summary>
    /// What the main form's toolbar asks of a document view.
    /// </summary>
    public interface IToolbarManager
    {
        DiagramViewBase GetDiagramViewBase();

        void OnDocumentActivate();

        void ReloadProductList();
    }
}
