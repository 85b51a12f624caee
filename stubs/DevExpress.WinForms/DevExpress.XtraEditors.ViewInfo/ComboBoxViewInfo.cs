// Stand-in for DevExpress XtraEditors.ViewInfo: the layout of a combo box editor; only named when an editor is registered.
namespace DevExpress.XtraEditors.ViewInfo
{
    public class ComboBoxViewInfo
    {
    }
}
