using PelreLin.DranoVel.CommonComponentAdapter;

namespace PelreLin.DranoVel.ECAMComponentAdapter
{
    /// <summary>
    /// The electronic cam component as a hosted WinForms component; its context menu serves the
    /// undo and redo commands of the container.
    /// </summary>
    public interface IECAMAdapter : IWinformAdapter
    {
        IContextMenu ContextMenu { get; }
    }
}
