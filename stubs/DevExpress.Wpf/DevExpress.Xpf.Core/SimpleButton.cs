// Stand-in for DevExpress Xpf.Core: a push button; a plain WPF button.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class SimpleButton : Button
    {
    }
}
