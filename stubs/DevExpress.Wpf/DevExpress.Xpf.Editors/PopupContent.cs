// Stand-in for DevExpress Xpf.Editors: the popup parts of the drop-down editors.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>How a popup closed.</summary>
    public enum PopupCloseMode
    {
        Normal,
        Cancel
    }

    /// <summary>What made an editor validate its value.</summary>
    public enum UpdateEditorSource
    {
        DoValidate,
        ValueChanging,
        LostFocus,
        EnterKeyPressed,
        TextInput,
        DontValidate
    }

    /// <summary>An editor whose popup shows content.</summary>
    public interface IPopupContentOwner
    {
        FrameworkElement Child { get; }
    }

    /// <summary>The list inside a drop-down editor's popup.</summary>
    public class PopupListBox : ListBox
    {
    }
}
