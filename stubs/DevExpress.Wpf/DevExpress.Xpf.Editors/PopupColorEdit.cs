// Stand-in for DevExpress Xpf.Editors: a colour editor with a drop-down palette; a plain button editor here.
namespace DevExpress.Xpf.Editors
{
    public class PopupColorEdit : ButtonEdit
    {
    }
}
