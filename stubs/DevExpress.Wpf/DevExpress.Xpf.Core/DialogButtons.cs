// Stand-in for DevExpress Xpf.Core: the button set a dialog is opened with.
namespace DevExpress.Xpf.Core
{
    public enum DialogButtons
    {
        OkCancel,
    }
}
