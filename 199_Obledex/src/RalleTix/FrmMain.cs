using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Obledex.Solradex.Dfu;

namespace RalleTix
{
    /// <summary>
    /// The tool's window: pick the port and the firmware image, then flash or verify. The work
    /// runs on a thread of its own; the controller reports back through this window.
    /// </summary>
    public class FrmMain : Form
    {
        private readonly MainController controller;

        private ComboBox cbPort = new ComboBox { Left = 12, Top = 12, Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private Button btnRefresh = new Button { Left = 320, Top = 11, Width = 90, Text = "Refresh" };
        private Label lbUnknownPort = new Label { Left = 12, Top = 38, Width = 400, Text = "Unknown port", Visible = false };
        private TextBox tbFile = new TextBox { Left = 12, Top = 62, Width = 300, ReadOnly = true };
        private Button btnOpen = new Button { Left = 320, Top = 61, Width = 90, Text = "Open..." };
        private Label lbCheckSum = new Label { Left = 12, Top = 90, Width = 300 };
        private ComboBox cbOperation = new ComboBox { Left = 12, Top = 114, Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private Button btnStart = new Button { Left = 320, Top = 113, Width = 90, Text = "Start", Enabled = false };
        private Label lbProgressItem = new Label { Left = 12, Top = 144, Width = 400 };
        private ProgressBar pbProgress = new ProgressBar { Left = 12, Top = 166, Width = 398 };
        private TextBox tbDetail = new TextBox { Left = 12, Top = 196, Width = 398, Height = 200, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public FrmMain()
        {
            this.Text = Cons.PRG_TXT + " " + Cons.VER;
            this.ClientSize = new System.Drawing.Size(422, 408);
            this.Controls.AddRange(new Control[] { cbPort, btnRefresh, lbUnknownPort, tbFile, btnOpen, lbCheckSum, cbOperation, btnStart, lbProgressItem, pbProgress, tbDetail });

            this.controller = new MainController(this);
            this.cbPort.DisplayMember = "Caption";
            foreach (Operations operation in Enum.GetValues(typeof(Operations)))
                this.cbOperation.Items.Add(UpgraderA3.GetEnumDescription(operation));
            this.cbOperation.SelectedIndex = 0;

            this.controller.PropertyChanged += this.Controller_PropertyChanged;
            this.cbPort.SelectedIndexChanged += (s, e) =>
            {
                if (this.cbPort.SelectedItem is Port port && port != this.controller.SelectedPort)
                    this.controller.SelectedPort = port;
            };
            this.btnRefresh.Click += (s, e) => this.controller.RefreshPortList();
            this.btnOpen.Click += this.BtnOpen_Click;
            this.btnStart.Click += this.BtnStart_Click;
            this.Shown += (s, e) =>
            {
                this.controller.open_flag = true;
                this.controller.RefreshPortList();
            };
        }

        /// <summary>The upgrader key for CreateDfuModel: the image's extension without its last letter, e.g. ".b36" gives "B3".</summary>
        private static string ModelOf(string filePath)
        {
            string ext = Path.GetExtension(filePath).TrimStart('.').ToUpper();
            if (ext == "UPD")
                return "BANDING";
            if (ext == "B3B")
                return "E3";
            return ext.Length > 2 ? ext.Substring(0, 2) : ext;
        }

        /// <summary>Loads the image with the upgrader its extension names; an image that does not load is reported and not kept.</summary>
        public void LoadImage(string filePath)
        {
            try
            {
                this.controller.CreateDfuModel(ModelOf(filePath));
                this.controller.LoadImgFile(filePath);
                this.tbFile.Text = filePath;
                this.btnStart.Enabled = true;
            }
            catch (Exception ex) when (ex is DfuException || ex is IOException || ex is System.Xml.XmlException || ex is System.Security.Cryptography.CryptographicException)
            {
                this.tbFile.Text = "";
                this.btnStart.Enabled = false;
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void BtnOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "img files|*.a36;*.a33;*.a3;*.b36;*.b33;*.v33;*.h36;*.e36;*.b3b;*.upd|All files|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    this.LoadImage(dialog.FileName);
            }
        }

        private void BtnStart_Click(object sender, EventArgs e)
        {
            Operations operation = (Operations)this.cbOperation.SelectedIndex;
            this.btnStart.Enabled = this.btnOpen.Enabled = this.cbPort.Enabled = false;
            Thread worker = new Thread(() =>
            {
                try
                {
                    if (operation == Operations.Flash)
                        this.controller.StartUpgrade();
                    else
                        this.controller.StartVerify();
                }
                finally
                {
                    this.BeginInvoke(new Action(() => this.btnStart.Enabled = this.btnOpen.Enabled = this.cbPort.Enabled = true));
                }
            });
            worker.IsBackground = true;
            worker.Start();
        }

        private void Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => this.Controller_PropertyChanged(sender, e)));
                return;
            }
            switch (e.PropertyName)
            {
                case "SelectedPort":
                    this.cbPort.Items.Clear();
                    this.cbPort.Items.AddRange(this.controller.PortList.ToArray());
                    this.cbPort.SelectedItem = this.controller.SelectedPort;
                    break;
                case "IsUnknownPort":
                    this.lbUnknownPort.Visible = this.controller.IsUnknownPort && this.controller.SelectedPort != null;
                    break;
                case "ImgCheckSum":
                    this.lbCheckSum.Text = "Check sum: " + this.controller.ImgCheckSum;
                    break;
                case "ProgressItemName":
                    this.lbProgressItem.Text = this.controller.ProgressItemName;
                    break;
                case "ProgressValue":
                    this.pbProgress.Value = Math.Max(0, Math.Min(100, this.controller.ProgressValue));
                    break;
                case "DetailText":
                    this.tbDetail.Text = this.controller.DetailText;
                    break;
            }
        }
    }
}
