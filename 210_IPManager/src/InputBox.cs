using IPManager.Language;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace IPManager
{
    /// <summary>
    /// Asks for one row of the MAC-to-IP list: a MAC of 12 hexadecimal digits that no other row
    /// holds (macList), an IPv4 address and a port of at most two digits. OK closes the dialog
    /// only when all three are valid. type 1 edits an existing row, 0 adds one.
    /// </summary>
    public class InputBox : Form
    {
        public TextBox macEdit = new TextBox();
        public IPAddressControlLib.IPAddressControl ipEdit = new IPAddressControlLib.IPAddressControl();
        public TextBox portEdit = new TextBox();
        public List<string> macList = new List<string>();
        public int type = 0;
        private Button okBtn = new Button();
        private Button cancelBtn = new Button();

        public InputBox(string uiCulture)
        {
            if (!String.IsNullOrEmpty(uiCulture))
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiCulture);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(260, 130);
            string[] labels = { "MAC", "IP", "Port" };
            Control[] edits = { macEdit, ipEdit, portEdit };
            for (int i = 0; i < edits.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Left = 10, Top = 13 + i * 28, Width = 50 });
                edits[i].SetBounds(70, 10 + i * 28, 180, 22);
                Controls.Add(edits[i]);
            }
            macEdit.MaxLength = 12;
            portEdit.MaxLength = 2;
            okBtn.Text = "OK";
            okBtn.SetBounds(94, 98, 75, 23);
            okBtn.Click += okBtn_Click;
            cancelBtn.Text = "Cancel";
            cancelBtn.DialogResult = DialogResult.Cancel;
            cancelBtn.SetBounds(175, 98, 75, 23);
            Controls.Add(okBtn);
            Controls.Add(cancelBtn);
            AcceptButton = okBtn;
            CancelButton = cancelBtn;
        }

        protected override void OnShown(EventArgs e)
        {
            Text = type == 1 ? "Edit" : "New";
            base.OnShown(e);
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            string mac = macEdit.Text;
            IPAddress ip;
            if (mac.Length != 12 || !mac.All(Uri.IsHexDigit) || mac == "000000000000")
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongMAC") + ": " + mac, MultiLanguage.GetString("Manager", "Error"));
            else if (macList.Contains(mac))
                MessageBox.Show(MultiLanguage.GetString("Manager", "Duplicate") + ": " + mac, MultiLanguage.GetString("Manager", "Error"));
            else if (!IPAddress.TryParse(ipEdit.Text, out ip) || ipEdit.Text.Split('.').Length != 4 || ipEdit.Text == "0.0.0.0")
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongIP") + ": " + ipEdit.Text, MultiLanguage.GetString("Manager", "Error"));
            else if (portEdit.Text.Length == 0 || !portEdit.Text.All(Char.IsDigit))
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongPort") + ": " + portEdit.Text, MultiLanguage.GetString("Manager", "Error"));
            else
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
