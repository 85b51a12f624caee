// Stand-in for DevExpress XtraEditors.Drawing: the painter of a button editor; only handed over when an editor is registered.
namespace DevExpress.XtraEditors.Drawing
{
    public class ButtonEditPainter
    {
    }
}
