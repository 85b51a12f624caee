// Stand-in for DevExpress Utils.Win: an editor that opens a popup window.
using System.Windows.Forms;

namespace DevExpress.Utils.Win
{
    public interface IPopupControl
    {
        Form PopupWindow { get; }
    }
}
