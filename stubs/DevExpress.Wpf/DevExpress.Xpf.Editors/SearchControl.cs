// Stand-in for DevExpress Xpf.Editors: the search box that filters a grid; a plain text box.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class SearchControl : TextBox
    {
        /// <summary>The text searched for.</summary>
        public string SearchText
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
