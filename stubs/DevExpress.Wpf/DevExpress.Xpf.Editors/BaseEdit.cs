// Stand-in for DevExpress Xpf.Editors: the base of the editors; an editor without rules accepts its text.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class BaseEdit : TextBox
    {
        /// <summary>The edited value; a plain editor's value is its text.</summary>
        public virtual object EditValue
        {
            get { return Text; }
            set { Text = value?.ToString(); }
        }

        public virtual bool DoValidate()
        {
            return true;
        }
    }
}
