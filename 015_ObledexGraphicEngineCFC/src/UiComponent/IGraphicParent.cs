namespace Obledex.GraphicEngine.CFC.UiComponent
{
    using Dalssoft.DiagramNet;
    using SolsaVel.Programming.CFC.UndoManager;

    /// <summary>
    /// Interface IGraphicParent
    /// </summary>
    public interface IGraphicParent
    {
        /// <summary>
        /// Gets  is undoing.
        /// </summary>
        /// <returns><c>true</c> if  is undoing; otherwise, <c>false</c>.</returns>
        bool IsUndoing { get; }

        /// <summary>
        /// Gets the affected of undo in progress.
        /// </summary>
        /// <returns>AffectedItems.</returns>
        AffectedItems AffectedOfUndoInProgress { get; }

        /// <summary>
        /// Adds the selected.
        /// </summary>
        /// <param name="element">The element.</param>
        void AddSelected(BaseElement element);
    }
}
