/*
 * Holds the settings for one message box request, which IBasicUIProvider.ShowMessageBox takes as
 * its argument before returning the chosen DialogResult.
 */
using System.Windows.Forms;

namespace PelreLin.DranoVel.CommonComponentAdapter
{
    public class MessageBoxArgs
    {
        public string MessageBoxText { get; set; }
        public string Caption { get; set; }
        public string Topic { get; set; }
        public MessageBoxButtons MessageBoxButton { get; set; }
        public MessageBoxIcon MessageBoxIcon { get; set; }
        public MessageBoxDefaultButton DefaultButton { get; set; }
    }
}
