/*
 * Shows a fixed-size dialog carrying the IO-Link icon. The constructor builds the designer layout,
 * then sets the window icon from the IO-Link bitmap resource and turns off resizing, maximizing
 * and minimizing.
 */
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Logger;
using SolsaVel.Define.Enum;
using SolsaVel.Language;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    public partial class Form_IoLink : MyRestoreXtraForm
    {
        public Form_IoLink()
        {
            InitializeComponent();
            this.Icon = System.Drawing.Icon.FromHandle(Properties.Resources.ioLink_32x32.GetHicon());
            // These values are set after InitializeComponent, so they take precedence over
            // whatever the designer layout assigns.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
        }
    }
}
