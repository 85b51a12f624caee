namespace Obledex.GraphicEngine.CFC.UiComponent
{
    using Dalssoft.DiagramNet;

    /// <summary>
    /// A graphic whose text is edited in the designer's drop-down.
    /// </summary>
    public interface IComboBoxElement
    {
        ComboBoxElement ComboBoxElement { get; }
    }

    /// <summary>
    /// A graphic that has a place in the execution order (function blocks and output variables).
    /// </summary>
    public interface IExecutionOrder
    {
    }
}
