using PelreLin.DranoVel.CommonComponentAdapter;

namespace PelreLin.DranoVel.AxisComponentAdapter
{
    /// <summary>
    /// The axis component as a hosted WinForms component; its context menu serves the edit
    /// commands (cut, copy, paste, delete) of the container.
    /// </summary>
    public interface IAxisAdapter : IWinformAdapter
    {
        IContextMenu ContextMenu { get; }
    }
}
