using System.Windows.Forms;

namespace IPManager
{
    /// <summary>
    /// Edits what the server hands out beside the address: subnet mask, gateway, two DNS servers
    /// and the domain name.
    /// </summary>
    public class NetworkSettings : Form
    {
        public IPAddressControlLib.IPAddressControl submask = new IPAddressControlLib.IPAddressControl();
        public IPAddressControlLib.IPAddressControl gateway = new IPAddressControlLib.IPAddressControl();
        public IPAddressControlLib.IPAddressControl priDNS = new IPAddressControlLib.IPAddressControl();
        public IPAddressControlLib.IPAddressControl secDNS = new IPAddressControlLib.IPAddressControl();
        public TextBox domainName = new TextBox();

        public NetworkSettings()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(300, 185);
            string[] labels = { "Subnet mask", "Gateway", "Primary DNS", "Secondary DNS", "Domain name" };
            Control[] edits = { submask, gateway, priDNS, secDNS, domainName };
            for (int i = 0; i < edits.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Left = 10, Top = 13 + i * 28, Width = 100 });
                edits[i].SetBounds(110, 10 + i * 28, 180, 22);
                Controls.Add(edits[i]);
            }
            Button okBtn = new Button { Text = "OK", DialogResult = DialogResult.OK };
            okBtn.SetBounds(134, 152, 75, 23);
            Button cancelBtn = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancelBtn.SetBounds(215, 152, 75, 23);
            Controls.Add(okBtn);
            Controls.Add(cancelBtn);
            AcceptButton = okBtn;
            CancelButton = cancelBtn;
        }
    }
}
