// Stand-in for DevExpress Xpf.Editors: the base of the editors; an editor without rules accepts its text.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class BaseEdit : TextBox
    {
        public virtual bool DoValidate()
        {
            return true;
        }
    }
}
