using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using DeviceSim;
using IPManager;
using Xunit;

namespace NetworkTools.Tests
{
    /// <summary>
    /// The IP manager keeps its settings and MAC-to-IP list in the user's documents; each test
    /// writes its own file there and puts the earlier one back afterwards. The DHCP server serves
    /// on port 6767 and answers to 127.0.0.1:6868.
    /// </summary>
    public class IPManagerTests : IDisposable
    {
        private const string Mac = "00183E0000A1";
        private static readonly string IniPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Northwind Controls", "IPManager.ini");
        private readonly string savedIni = File.Exists(IniPath) ? File.ReadAllText(IniPath) : null;
        private readonly bool iniDirExisted = Directory.Exists(Path.GetDirectoryName(IniPath));
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ipmanager-" + Guid.NewGuid().ToString("N"));

        public IPManagerTests()
        {
            clsDHCP.ServerPort = 6767;
            clsDHCP.ClientPort = 6868;
            clsDHCP.ReplyAddress = "127.0.0.1";
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            if (savedIni != null)
                File.WriteAllText(IniPath, savedIni);
            else if (!iniDirExisted)
                Directory.Delete(Path.GetDirectoryName(IniPath), true);
            else if (File.Exists(IniPath))
                File.Delete(IniPath);
            Directory.Delete(dir, true);
        }

        /// <summary>Settings on an Ethernet adapter that is up and has an IPv4 address, with the given rows.</summary>
        private static void WriteIni(params string[] rows)
        {
            string adapter = NetworkInterface.GetAllNetworkInterfaces().First(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                && n.OperationalStatus == OperationalStatus.Up
                && n.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork)).Description;
            Directory.CreateDirectory(Path.GetDirectoryName(IniPath));
            string ini = "[Vendor]\nSubMask=255.255.255.0\nGateway=0.0.0.0\nPrimaryDNS=0.0.0.0\nSecondDNS=0.0.0.0\nDomainName=\nNetworkInterface="
                + adapter + "\n[MappingList]\nMapping=" + string.Concat(rows.Select((r, i) => i + ",")) + "\n";
            for (int i = 0; i < rows.Length; i++)
            {
                string[] f = rows[i].Split(',');
                ini += "[" + i + "]\nMACAddress=" + f[0] + "\nIPAddress=" + f[1] + "\nPort=" + f[2] + "\n";
            }
            File.WriteAllText(IniPath, ini);
        }

        private static byte[] ClientMessage(byte type)
        {
            byte[] p = new byte[300];
            p[0] = 1;
            p[1] = 1;
            p[2] = 6;
            new byte[] { 1, 2, 3, 4 }.CopyTo(p, 4);
            Enumerable.Range(0, 6).Select(i => Convert.ToByte(Mac.Substring(i * 2, 2), 16)).ToArray().CopyTo(p, 28);
            new byte[] { 99, 130, 83, 99, 53, 1, type, 255 }.CopyTo(p, 236);
            return p;
        }

        private static string[] Row(ListViewItem item) => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();

        [Fact]
        public void ServerOnChosenInterfaceAnswersWithTheListedAddressAndStops()
        {
            WriteIni(Mac + ",127.0.0.1,1");
            using (UiProgram app = new UiProgram(() => new MainForm()))
            using (UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 6868)))
            {
                Button start = app.Control<Button>("startBtn");
                UiProgram.Until(() => app.Run(() => start.Text) == "Stop");
                client.Client.ReceiveTimeout = 5000;
                IPEndPoint server = new IPEndPoint(IPAddress.Loopback, 6767);
                client.Send(ClientMessage(1), 300, server);
                ListView requests = app.Control<ListView>("listView1");
                UiProgram.Until(() => app.Run(() => requests.Items.Count == 1 && requests.Items[0].SubItems[3].Text != ""));

                client.Send(ClientMessage(3), 300, server);
                IPEndPoint from = null;
                byte[] ack = client.Receive(ref from);
                Assert.Equal(new byte[] { 127, 0, 0, 1 }, ack.Skip(16).Take(4));
                Assert.Equal(new byte[] { 53, 1, 5 }, ack.Skip(240).Take(3));
                UiProgram.Until(() => app.Run(() => requests.Items[0].SubItems[3].Text) == "IP assigned 127.0.0.1");

                app.Run(() => start.PerformClick());
                Assert.Equal("Start", app.Run(() => start.Text));
                new UdpClient(new IPEndPoint(IPAddress.Any, 6767)).Close();
            }
        }

        /// <summary>Answers the file dialog that the button opens with the path.</summary>
        private static void ChooseFile(UiProgram app, string button, string path)
        {
            app.Click(button);
            Form dialog = UiProgram.WaitForForm(typeof(Form), f => !(f is MainForm));
            dialog.Invoke(new Action(() =>
            {
                ComboBox name = Descendants(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            }));
            UiProgram.Until(() => !dialog.Visible);
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x)));

        [Fact]
        public void ListRowsAreAddedDeletedExportedAndImported()
        {
            WriteIni();
            string csv = Path.Combine(dir, "list.csv");
            using (UiProgram app = new UiProgram(() => new MainForm()))
            {
                ListView list = app.Control<ListView>("listView2");
                app.Click("newBtn");
                InputBox input = (InputBox)UiProgram.WaitForForm(typeof(InputBox));
                input.Invoke(new Action(() =>
                {
                    input.macEdit.Text = Mac;
                    input.ipEdit.Text = "127.0.0.1";
                    input.portEdit.Text = "1";
                    input.AcceptButton.PerformClick();
                }));
                UiProgram.Until(() => app.Run(() => list.Items.Count) == 1);
                Assert.Equal(new[] { "", Mac, "127.0.0.1", "1", "" }, app.Run(() => Row(list.Items[0])));

                ChooseFile(app, "exportBtn", csv);
                UiProgram.Until(() => File.Exists(csv) && new FileInfo(csv).Length > 0);
                Assert.Equal(Mac + ",127.0.0.1,1" + Environment.NewLine, File.ReadAllText(csv));

                app.Run(() => list.Items[0].Selected = true);
                app.Run(() => app.Control<Button>("deleteBtn").PerformClick());
                Assert.Equal(0, app.Run(() => list.Items.Count));

                ChooseFile(app, "importBtn", csv);
                UiProgram.Until(() => app.Run(() => list.Items.Count) == 1);
                Assert.Equal(new[] { "", Mac, "127.0.0.1", "1", "", "" }, app.Run(() => Row(list.Items[0])));
            }
        }

        [Fact]
        public void ImportSkipsRowsWithoutANumericAddressOrPort()
        {
            WriteIni();
            string csv = Path.Combine(dir, "list.csv");
            File.WriteAllText(csv, "00183E0000A2,,1\r\n00183E0000A3,127.0.0.3,x\r\n" + Mac + ",127.0.0.1,1\r\n");
            using (UiProgram app = new UiProgram(() => new MainForm()))
            {
                ListView list = app.Control<ListView>("listView2");
                ChooseFile(app, "importBtn", csv);
                for (int i = 0; i < 2; i++)
                {
                    Form message = UiProgram.WaitForForm(typeof(Form), f => !(f is MainForm));
                    message.Invoke(new Action(message.Close));
                    UiProgram.Until(() => !message.Visible);
                }
                UiProgram.Until(() => app.Run(() => list.Items.Count) == 1);
                Assert.Equal(new[] { "", Mac, "127.0.0.1", "1", "", "" }, app.Run(() => Row(list.Items[0])));
            }
        }

        [Fact]
        public void IPModeIsSetOnTheDevice()
        {
            WriteIni(Mac + ",127.0.0.1,1");
            using (EipDevice device = new EipDevice(EipDevice.DefaultPort))
            using (UiProgram app = new UiProgram(() => new MainForm()))
            {
                ListView list = app.Control<ListView>("listView2");
                Func<string, string> set = button => app.Run(() =>
                {
                    list.Items[0].Selected = false;
                    list.Items[0].Selected = true;
                    app.Control<Button>(button).PerformClick();
                    return list.Items[0].SubItems[4].Text;
                });
                Assert.Equal("BOOTP enabled", set("enBOOTPBtn"));
                Assert.Equal(1u, device.ConfigurationControl(1));
                Assert.Equal("DHCP enabled", set("enDHCPBtn"));
                Assert.Equal(2u, device.ConfigurationControl(1));
                Assert.Equal("BOOTP/DHCP disabled", set("disableBtn"));
                Assert.Equal(0u, device.ConfigurationControl(1));
            }
        }

        [Fact]
        public void IPModeFailsWhenNoDeviceAnswers()
        {
            WriteIni(Mac + ",127.0.0.1,1");
            using (UiProgram app = new UiProgram(() => new MainForm()))
            {
                ListView list = app.Control<ListView>("listView2");
                Assert.Equal("Enabling DHCP failed", app.Run(() =>
                {
                    list.Items[0].Selected = true;
                    app.Control<Button>("enDHCPBtn").PerformClick();
                    return list.Items[0].SubItems[4].Text;
                }));
            }
        }
    }
}
