// Stand-in for DevExpress Xpf.Editors.Settings: the settings of the editor that a bar item or grid column holds.
using System.Windows;

namespace DevExpress.Xpf.Editors.Settings
{
    public class BaseEditSettings : FrameworkContentElement
    {
    }

    public class CheckEditSettings : BaseEditSettings
    {
    }
}
