// Stand-in for IPAddressControlLib (IPv4 address entry control, not served): a text box that
// holds the address as dotted text and accepts only digits and dots.
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : TextBox
    {
        /// <summary>Whether Tab moves between the four fields rather than to the next control.</summary>
        public bool AllowInternalTab { get; set; }

        /// <summary>Whether the height follows the font.</summary>
        public bool AutoHeight
        {
            get { return AutoSize; }
            set { AutoSize = value; }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
                e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}
