/*
 * Gives a diagram object's identity and look: a settable ID beside a read-only UID, its object
 * type, a read-only flag, and four WPF brushes for selected, unselected, enabled and disabled
 * drawing.
 */
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    public interface IObject
    {
        long ID { get; set; }
        long UID { get; }
        OBJECT_TYPE ObjectType { get; set; }
        bool IsReadOnly { get; set; }
        SolidColorBrush SelectedBrush { get; set; }
        SolidColorBrush UnSelectedBrush { get; set; }
        SolidColorBrush EnabledForegroundBrush { get; set; }
        SolidColorBrush DisabledForegroundBrush { get; set; }
    }
}
