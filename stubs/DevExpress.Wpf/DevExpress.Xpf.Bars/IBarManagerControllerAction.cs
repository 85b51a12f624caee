// Stand-in for DevExpress Xpf.Bars: an action that builds part of a bar or menu.
namespace DevExpress.Xpf.Bars
{
    public interface IBarManagerControllerAction
    {
    }
}
