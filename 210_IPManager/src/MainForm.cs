/*
 * Runs a small DHCP and BOOTP responder on one chosen Ethernet adapter and keeps a table that maps
 * device MAC addresses to a fixed IP and a port. The constructor exits at once if UDP port 67
 * already has a listener, then picks the UI culture from the command line. Load restores the
 * network settings and the mapping table from an INI file and fills the adapter list. Shown clicks
 * the start button, which builds the clsDHCP object on the adapter's IPv4 address, hooks its
 * events and runs StartDHCPServer on a worker thread. Each event handler logs the request in
 * listView1, looks up the sender's MAC in listView2, replies with the mapped address and the
 * shared settings, and pings to record the outcome; the handlers reach the lists and dialogs only
 * through Invoke. Buttons send a mode command to one mapped device through SetIPMode, and closing
 * the form saves everything back to the INI file.
 */
using IPManager.Language;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Obledex.Communication.Protocol.EIPNET;
using Obledex.Communication.Protocol.EIPNET.EIP;
using System.Linq;
using System.Net.NetworkInformation;
using NLog;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.UserSkins;
using DevExpress.Skins;
using DevExpress.XtraEditors.Filtering;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace IPManager
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// The server object is created anew by each start in startBtn_Click and disposed on stop
        /// and on close; the request handlers call SendDHCPMessage on it, which works because the
        /// events are hooked only after construction.
        /// </summary>
        private clsDHCP cDhcp;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public string adapterIP = "0.0.0.0";
        /// <summary>
        /// These settings start with the defaults below, are replaced by LoadFile only when the
        /// stored value passes check, can be edited with netSetupBtn, and are copied into every
        /// reply, so a change takes effect on the next packet.
        /// </summary>
        public string submask = "255.255.255.0";
        public string gateway = "0.0.0.0";
        public string primaryDNS = "0.0.0.0";
        public string secondDNS = "0.0.0.0";
        public string disModeIP= "0.0.0.0";
        /// <summary>
        /// Kept as text and converted with Convert.ToInt32 only when the mode-0 command is sent.
        /// </summary>
        public string disModePort = "0";
        public string domainName = "";
        /// <summary>
        /// Description of the chosen adapter; read from the INI file, changed by
        /// netInterface_SelectedIndexChanged, and compared against adapter descriptions by
        /// GetDefaultIp and GetAllEthernetCardInfo.
        /// </summary>
        public string networkInterface = "";
        /// <summary>
        /// Handed to every InputBox constructor.
        /// </summary>
        public string uiCulture = "";

        public bool NetCardAlive = false;
        /// <summary>
        /// Worker thread that runs StartDHCPServer; it is aborted only in MainForm_FormClosing.
        /// </summary>
        private Thread dHCPThread = null;
        /// <summary>
        /// Holds the same ListViewItem objects shown in listView1 (subitems: 0 time, 1 protocol, 2
        /// MAC, 3 status) so handlers can find a row by protocol and MAC; clearListBtn_Click clears
        /// both together so they stay in step.
        /// </summary>
        private List<ListViewItem> RequestItems = new List<ListViewItem>();
        /// <summary>
        /// Sequence number passed to each SetIPMode command and post-incremented, so every command
        /// gets a new value.
        /// </summary>
        private int seqCnt = 1;
        /// <summary>
        /// Culture name chosen at startup; the disable prompts reapply it to the UI thread before
        /// fetching their strings.
        /// </summary>
        private string language = "";

        /// <summary>
        /// Parameterless delegate used to wrap the lambdas passed to Invoke.
        /// </summary>
        private delegate void SimpleDelegate();

        #region Init
        /// <summary>
        /// Startup order matters: the port check runs before anything is built, the culture is
        /// chosen next, and InitializeComponent runs only after the culture is in place.
        /// </summary>
        public MainForm()
        {
            // A false result means some process already listens on UDP port 67, the DHCP server
            // port, so the form shows an error and the process exits before the window exists.
            if (!CheckServerPort(67))
            {
                string info = MultiLanguage.GetString("Manager", "PortError");
                string str = MultiLanguage.GetString("Manager", "serverPortUsed");
                MessageBox.Show(str, info);
                Environment.Exit(0);
            }
            // Element 0 of GetCommandLineArgs is the program path, so cl[1] is the first user
            // argument; with no argument the index throws and the catch below falls back to the
            // current UI culture.
            string[] cl = Environment.GetCommandLineArgs();
            try
            {
                // Example: "Lang=zh-TW,x" splits at the comma to "Lang=zh-TW", and removing
                // "Lang=" leaves "zh-TW".
                language = cl[1].Split(',')[0].Replace("Lang=", "");
            }
            catch (Exception)
            {
                language = Thread.CurrentThread.CurrentUICulture.Name;
            }
            
            // Runs before InitializeComponent so the culture is already set when the designer code
            // applies its localized resources.
            InitUICulture(language);
            InitializeComponent();
            // startBtn_Click decides between start and stop by comparing the button text with this
            // same localized string, so the two must come from the same key.
            string startInfo = MultiLanguage.GetString("Manager", "startServer");
            startBtn.Text = startInfo;
        }

        /// <summary>
        /// LoadFile must run before GetAllEthernetCardInfo because the latter uses the stored
        /// networkInterface to choose the preselected adapter.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // The four row buttons stay disabled until exactly one mapping row is selected.
            EnableButton(false);
            LoadFile();
            GetAllEthernetCardInfo();
        }

        /// <summary>
        /// Closing is never cancelled; the server object and worker thread are shut down only when
        /// SaveFile returns true.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (SaveFile())
            {
                if (cDhcp != null)
                    cDhcp.Dispose();
                if (dHCPThread != null)
                    dHCPThread.Abort();
            }
        }

        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            CultureInfo ci = Infralution.Localization.CultureManager.ApplicationUICulture;
        }
        #endregion

        #region GUI
        /// <summary>
        /// Only the exact names "zh-TW" and "zh-CN" are recognised; any other name, such as "zh-HK"
        /// or "fr-FR", becomes en-US, and an empty or null name first falls back to the thread's
        /// current UI culture.
        /// </summary>
        private void InitUICulture(string userUICulture)
        {
            if (userUICulture == "" || userUICulture == null)
                userUICulture = Thread.CurrentThread.CurrentUICulture.Name;

            switch (userUICulture)
            {
                case "zh-TW":
                    Infralution.Localization.CultureManager.ApplicationUICulture = new CultureInfo("zh-TW");
                    break;
                case "zh-CN":
                    Infralution.Localization.CultureManager.ApplicationUICulture = new CultureInfo("zh-CN");
                    break;
                default:
                    Infralution.Localization.CultureManager.ApplicationUICulture = new CultureInfo("en-US");
                    break;
            }
        }

        /// <summary>
        /// Only the buttons that act on one selected mapping row are toggled; new, import and
        /// export stay enabled.
        /// </summary>
        private void EnableButton(bool enable)
        {
            deleteBtn.Enabled = enable;
            enBOOTPBtn.Enabled = enable;
            enDHCPBtn.Enabled = enable;
            disableBtn.Enabled = enable;
        }
        #endregion

        #region Function
        /// <summary>
        /// Fills the adapter combo with the descriptions of Ethernet adapters only and tries to
        /// reselect the stored adapter by its description.
        /// </summary>
        public void GetAllEthernetCardInfo()
        {
            List<NetworkInterface> netWorkList = new List<NetworkInterface>();
            foreach (var netWork in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (netWork.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    netInterface.Items.Add(netWork.Description);
                if (netWork.Description.Equals(networkInterface))
                    netInterface.Text = netWork.Description;
            }
            // When the stored adapter is not in the list, the first entry is selected; that raises
            // netInterface_SelectedIndexChanged, which then overwrites networkInterface with the
            // new choice.
            if( netInterface.Items.IndexOf(networkInterface) == -1 && netInterface.Items.Count > 0)
                netInterface.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns true only if one ping within 100 ms succeeds; a bad address string or a ping
        /// exception yields false. The handlers call it before replying and treat true as an
        /// address already in use.
        /// </summary>
        public static bool CheckAlive(string IpAdd)
        {
            Ping pingSender = new Ping();
            IPAddress address;
            PingReply reply;
            string address_str = MultiLanguage.GetString("Manager", "Address");
            string rt_str = MultiLanguage.GetString("Manager", "RTtime");
            string ttl_str = MultiLanguage.GetString("Manager", "TimeToLive");
            string dff_str = MultiLanguage.GetString("Manager", "DonotFragment");
            string bs_str = MultiLanguage.GetString("Manager", "BuffreSize");
            try
            {
                address = IPAddress.Parse(IpAdd);

                reply = pingSender.Send(address, 100);
                if (reply.Status == IPStatus.Success)
                {
                    // The reply details are only written to the console, with labels taken from
                    // the localized strings fetched above.
                    Console.WriteLine(address_str + ": {0}", reply.Address.ToString());
                    Console.WriteLine(rt_str + ": {0}", reply.RoundtripTime);
                    Console.WriteLine(ttl_str + ": {0}", reply.Options.Ttl);
                    Console.WriteLine(dff_str + ": {0}", reply.Options.DontFragment);
                    Console.WriteLine(bs_str + ": {0}", reply.Buffer.Length);
                    return true;
                }
                Console.WriteLine(reply.Status);
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                if (pingSender != null)
                    pingSender.Dispose();
                pingSender = null;
                address = null;
                reply = null;
            }
        }

        /// <summary>
        /// Returns false when any active UDP listener on any local address uses the given port, and
        /// true otherwise, including when there are no listeners.
        /// </summary>
        private bool CheckServerPort(int port)
        {
            bool result = true;

            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipEndPoints = ipGlobalProperties.GetActiveUdpListeners();

            foreach (IPEndPoint endPoint in ipEndPoints)
            {
                if (endPoint.Port == port)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the result of NetworkInterface.GetIsNetworkAvailable, which is true when any
        /// network connection is available.
        /// </summary>
        private bool LocalIPAddress()
        {
            bool result = true;
            if (!NetworkInterface.GetIsNetworkAvailable())
                result = false;
            return result;
        }
        #endregion

        #region Announced and Request Event   
        /// <summary>
        /// Raised through the Announced event of cDhcp. It refreshes or adds the listView1 row for
        /// this MAC, then sends DHCPOFFER only when the MAC is mapped and the mapped address does
        /// not answer a ping; a mapped address that answers is marked as a duplicate instead, and
        /// an unmapped MAC gets no reply.
        /// </summary>
        public void DHCP_Announced(cDHCPStruct d_DHCP, string MacID)
        {
            string time = DateTime.Now.ToString();
            this.Invoke(new SimpleDelegate(delegate
            {
                // The lookup runs inside Invoke because RequestItems and the list rows are touched
                // only on the UI thread; a repeat announce from the same MAC reuses its row,
                // updating the time and clearing the old status.
                var lvItem = RequestItems.FirstOrDefault(x => x.SubItems[1].Text == "DHCP" && x.SubItems[2].Text == MacID);
                if (lvItem != null)
                {
                    lvItem.SubItems[0].Text = time;
                    lvItem.SubItems[3].Text = "";
                }
                else
                {
                    //listView1
                    ListViewItem tmp = new ListViewItem(time);//0
                    tmp.SubItems.Add("DHCP");//1
                    tmp.SubItems.Add(MacID);//2
                    tmp.SubItems.Add("");//3
                    // New rows go to the top of listView1 while RequestItems appends, so the two
                    // orders differ; every lookup goes by protocol and MAC, so order does not
                    // matter.
                    listView1.Items.Insert(0, tmp);
                    RequestItems.Add(tmp);
                }
            }));

            // Besides returning the mapped IP, checkMappingTable writes "DHCP" into the mode
            // column of the matching mapping row.
            string setIP = checkMappingTable(MacID, "DHCP");
            if (setIP != "")
            {
                if (!CheckAlive(setIP))
                {
                    d_DHCP.dData.IPAddr = setIP;
                    // uint.MaxValue is 0xFFFFFFFF, the lease value DHCP defines as infinite, so
                    // the device keeps the address.
                    d_DHCP.dData.LeaseTime = uint.MaxValue;
                    d_DHCP.dData.MyIP = adapterIP;
                    d_DHCP.dData.SubnetMask = submask;
                    d_DHCP.dData.Router = gateway;
                    d_DHCP.dData.PrimaryDNS = primaryDNS;
                    d_DHCP.dData.SecondDNS = secondDNS;
                    d_DHCP.dData.DomainName = domainName;
                    cDhcp.SendDHCPMessage(DHCPMsgType.DHCPOFFER, d_DHCP);
                }
                else
                {
                    setIPDuplicateStatus(MacID, setIP);
                }
            }

            Application.DoEvents();
        }

        /// <summary>
        /// Raised through the Request event. For a mapped MAC it sends DHCPACK with the same fields
        /// as the offer and no conflict ping beforehand, waits, pings, and writes the assigned or
        /// failed status; an unmapped MAC gets no reply and no status.
        /// </summary>
        public void DHCP_Request(cDHCPStruct d_DHCP, string MacID)
        {
            bool pingFlag = false;
            string setIPAddr = checkMappingTable(MacID, "DHCP");
            if (setIPAddr != "")
            {
                pingFlag = false;
                d_DHCP.dData.IPAddr = setIPAddr;
                d_DHCP.dData.LeaseTime = uint.MaxValue;
                d_DHCP.dData.MyIP = adapterIP;
                d_DHCP.dData.SubnetMask = submask;
                d_DHCP.dData.Router = gateway;
                d_DHCP.dData.PrimaryDNS = primaryDNS;
                d_DHCP.dData.SecondDNS = secondDNS;
                d_DHCP.dData.DomainName = domainName;
                cDhcp.SendDHCPMessage(DHCPMsgType.DHCPACK, d_DHCP);

                // Gives the device time to apply the new address before the ping checks.
                Thread.Sleep(3000);

                // Up to 5 pings at 200 ms each, so after the 3 s wait a silent device is reported
                // failed within about 4 s.
                pingFlag = PingHost(setIPAddr, 5);
                setIPAssignStatus(MacID, setIPAddr, pingFlag);

                // Only the most recently added mapping triggers the prompt, and only when its
                // device answered.
                if (setIPAddr == disModeIP)
                {
                    if (pingFlag)
                    {                        
                        // The prompt runs on the UI thread through Invoke, so the handler waits
                        // until the user answers.
                        this.Invoke(new SimpleDelegate(() =>
                        {
                            // Sets the UI thread's culture to the chosen language before the
                            // prompt and result strings are fetched.
                            Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
                            var result = DevExpress.XtraEditors.XtraMessageBox.Show(MultiLanguage.GetString("Manager", "DisableMode"),
                                      MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (result == DialogResult.Yes)
                            {
                                // Mode 0 goes to the assigned address on the port stored with the
                                // new mapping.
                                if (SetIPMode(setIPAddr, Convert.ToInt32(disModePort), 0))
                                {
                                    string success = MultiLanguage.GetString("Manager", "DisDHCPsuccess");
                                    DevExpress.XtraEditors.XtraMessageBox.Show(success, MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.OK);
                                    disModeIP = "0.0.0.0";
                                }
                                else
                                {
                                    string fail = MultiLanguage.GetString("Manager", "DisDHCPfail");
                                    DevExpress.XtraEditors.XtraMessageBox.Show(fail, MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.OK);
                                    disModeIP = "0.0.0.0";
                                }
                            }
                            else
                            {
                                disModeIP = "0.0.0.0";
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Raised through the BootpRequest event; it keeps its own listView1 row per MAC under
        /// "BOOTP", separate from a DHCP row for the same MAC. A mapped MAC whose address is free
        /// gets BOOTPREPLY, followed by a wait, a ping check and the optional disable prompt; an
        /// address that already answers is only marked duplicate.
        /// </summary>
        public void BooTP_Request(cDHCPStruct d_DHCP, string MacID)
        {
            string time = DateTime.Now.ToString();
            this.Invoke(new SimpleDelegate(delegate
            {
                var lvItem = RequestItems.FirstOrDefault(x => x.SubItems[1].Text == "BOOTP" && x.SubItems[2].Text == MacID);
                if (lvItem != null)
                {
                    lvItem.SubItems[0].Text = time;
                    lvItem.SubItems[3].Text = "";
                }
                else
                {
                    //listView1
                    ListViewItem tmp = new ListViewItem(time);//0
                    tmp.SubItems.Add("BOOTP");//1
                    tmp.SubItems.Add(MacID);//2
                    tmp.SubItems.Add("");//3
                    listView1.Items.Insert(0, tmp);
                    RequestItems.Add(tmp);
                }
            }));


            bool pingFlag = false;
            string setIPAddr = checkMappingTable(MacID, "BOOTP");
            if (setIPAddr != "")
            {
                if (!CheckAlive(setIPAddr))
                {
                    pingFlag = false;
                    d_DHCP.dData.IPAddr = setIPAddr;
                    d_DHCP.dData.LeaseTime = uint.MaxValue;
                    d_DHCP.dData.MyIP = adapterIP;
                    d_DHCP.dData.SubnetMask = submask;
                    d_DHCP.dData.Router = gateway;
                    d_DHCP.dData.PrimaryDNS = primaryDNS;
                    d_DHCP.dData.SecondDNS = secondDNS;
                    d_DHCP.dData.DomainName = domainName;
                    cDhcp.SendDHCPMessage(DHCPMsgType.BOOTPREPLY, d_DHCP);

                    // The wait here is 2 s but the ping allows up to 10 tries at 200 ms, so a
                    // silent device is reported failed after roughly 4 s.
                    Thread.Sleep(2000);
                    pingFlag = PingHost(setIPAddr, 10);
                    setIPAssignStatus(MacID, setIPAddr, pingFlag);
                    
                    if (setIPAddr == disModeIP)
                    {
                        if (pingFlag)
                        {                            
                            this.Invoke(new SimpleDelegate(() =>
                            {
                                Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
                                var result = DevExpress.XtraEditors.XtraMessageBox.Show(MultiLanguage.GetString("Manager", "DisableMode"),
                                          MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                if (result == DialogResult.Yes)
                                {
                                    if (SetIPMode(setIPAddr, Convert.ToInt32(disModePort), 0))
                                    {
                                        string success = MultiLanguage.GetString("Manager", "DisBOOTPsuccess");
                                        DevExpress.XtraEditors.XtraMessageBox.Show(success, MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.OK);
                                        disModeIP = "0.0.0.0";
                                    }
                                    else
                                    {
                                        string fail = MultiLanguage.GetString("Manager", "DisBOOTPfail");
                                        DevExpress.XtraEditors.XtraMessageBox.Show(fail, MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.OK);
                                        disModeIP = "0.0.0.0";
                                    }                                    
                                }
                                else
                                {
                                    disModeIP = "0.0.0.0";
                                }
                            }));
                        }
                    }
                }
                else
                {
                    setIPDuplicateStatus(MacID, setIPAddr);
                }
            }
        }

        private string checkMappingTable(string MacId, string type = "")
        {
            string ipAddr = "";
            if (listView2.Items.Count > 0)
            {
                // Invoke blocks until the delegate finishes, so ipAddr is filled in before the
                // return below.
                this.Invoke(new SimpleDelegate(() =>
                {
                    foreach (ListViewItem item in listView2.Items)
                    {
                        if (item.SubItems[1].Text == MacId)
                        {
                            ipAddr = item.SubItems[2].Text;
                            if (type != "")
                                item.SubItems[0].Text = type;
                        }
                    }
                }));
            }
            return ipAddr;
        }

        /// <summary>
        /// Matches rows by MAC alone, so both the DHCP and the BOOTP rows of that MAC get the
        /// duplicate text followed by the address.
        /// </summary>
        private void setIPDuplicateStatus(string MacId, string IP)
        {
            string str = "";
            if (RequestItems.Count > 0)
            {
                this.Invoke(new SimpleDelegate(() =>
                {
                    foreach (ListViewItem item in RequestItems)
                    {
                        if (item.SubItems[2].Text == MacId)
                        {
                            str = MultiLanguage.GetString("Manager", "DuplicateIp");
                            item.SubItems[3].Text = str + " " + IP;
                        }
                    }
                }));
            }
        }
        /// <summary>
        /// Like setIPDuplicateStatus, this updates every request row with this MAC, writing the
        /// assigned or failed text followed by the address.
        /// </summary>
        private void setIPAssignStatus(string MacId, string IP, bool pingflag)
        {
            string str = "";
            if (RequestItems.Count > 0)
            {
                this.Invoke(new SimpleDelegate(() =>
                {
                    foreach (ListViewItem item in RequestItems)
                    {
                        if (item.SubItems[2].Text == MacId)
                        {
                            if (pingflag)
                            {
                                str = MultiLanguage.GetString("Manager", "IPAssigned");
                                item.SubItems[3].Text = str + " " + IP;
                            }
                            else
                            {
                                str = MultiLanguage.GetString("Manager", "IPAssignFailed");
                                item.SubItems[3].Text = str + " " + IP;
                            }
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// DoEvents lets the form finish painting, then the server starts without a click.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();
            startBtn.PerformClick();
        }

        /// <summary>
        /// Sends up to the given number of pings with a 200 ms timeout each and stops at the first
        /// success; example: time 5 with no answers means 5 sends and a false result.
        /// </summary>
        private bool PingHost(string IP, int time)
        {
            bool flag = false;
            Ping SendPing = new Ping();

            for (int i = 0; i < time;i++ )
            {
                PingReply Reply = SendPing.Send(IP, 200);
                if (Reply.Status == IPStatus.Success)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        private string GetDefaultIp()
        {
            string defaultIP = "0.0.0.0";
            NetworkInterface[] nNetworkCards =
                    NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface item in nNetworkCards)
            {
                if (item.Description.Equals(networkInterface))//ethernetCardName
                {
                    if (item.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        if (item.OperationalStatus == OperationalStatus.Up)
                        {
                            IPInterfaceProperties adapterProperties = item.GetIPProperties();
                            foreach (UnicastIPAddressInformation ip in adapterProperties.UnicastAddresses)
                            {
                                if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    defaultIP = ip.Address.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            
            return defaultIP;
        }

        /// <summary>
        /// Clears the request list and its lookup list together; startBtn_Click also calls this
        /// through PerformClick after a start.
        /// </summary>
        private void clearListBtn_Click(object sender, EventArgs e)
        {
            listView1.Items.Clear();
            RequestItems.Clear();
        }

        /// <summary>
        /// Reads a CSV file line by line with fields MAC, IP and port, the same layout
        /// exportBtn_Click writes. A line failing any check is skipped after that check shows its
        /// message, and accepted rows go to the top. Only IOException is caught, for example when
        /// another program holds the file.
        /// </summary>
        private void importBtn_Click(object sender, EventArgs e)
        {
            try
            {
                string origFileName = "";
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Title = "Import map list";
                dlg.Filter = "Text File (.csv) | *.csv";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    origFileName = dlg.FileName.ToString();
                    if (origFileName != "")
                    {
                        using (StreamReader fileStream = new StreamReader(origFileName))
                        {
                            while (!fileStream.EndOfStream)
                            {
                                // A new parser is made for every line, so no state carries between
                                // lines.
                                Obledex.IO.Csv csv = new Obledex.IO.Csv();
                                csv.getline(fileStream.ReadLine());

                                if (!checkMAC(csv.getfield(0)))
                                    continue;

                                if (!checkIP(csv.getfield(1)))
                                    continue;

                                if (!checkPort(csv.getfield(2)))
                                    continue;

                                // checkExist may change an existing row when the user accepts a
                                // replacement, but it returns false then too, so no second row is
                                // added.
                                if (!checkExist(csv.getfield(0), csv.getfield(1), csv.getfield(2)))
                                    continue;
                                // listView2 rows use subitems 0 mode, 1 MAC, 2 IP, 3 port and 4
                                // status; the row button handlers and WriteMappingList read these
                                // indexes.
                                var listItem = new ListViewItem("");
                                listItem.SubItems.Add(csv.getfield(0));//MAC
                                listItem.SubItems.Add(csv.getfield(1));//IP
                                listItem.SubItems.Add(csv.getfield(2));//Port
                                listItem.SubItems.Add("");//Mode
                                listItem.SubItems.Add("");//Status
                                listView2.Items.Insert(0, listItem);
                            }
                            fileStream.Close();
                        }                   
                    }
                }
            }
            catch (IOException ex)
            {
                string strWrite = ex.Message;
                MessageBox.Show(MultiLanguage.GetString("Manager", "Inuse"), MultiLanguage.GetString("Manager", "Error"));
            }
        }

        /// <summary>
        /// Writes one "MAC,IP,port" line per mapping row in list order with no header; mode and
        /// status are not saved, so an exported file imports back to the same mappings.
        /// </summary>
        private void exportBtn_Click(object sender, EventArgs e)
        {
            string origFileName = "";
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = "Export list";
            dlg.Filter = "Text File (.csv) | *.csv";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                origFileName = dlg.FileName.ToString();
                if (origFileName != "")
                {
                    using (StreamWriter fileStream = new StreamWriter(origFileName))
                    {
                        foreach (ListViewItem lvi in listView2.Items)
                        {
                            fileStream.WriteLine((lvi.SubItems[1].Text) + "," + (lvi.SubItems[2].Text)
                                + "," + (lvi.SubItems[3].Text));
                        }
                        fileStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when exactly one row is selected; the port text is converted and mode value 1
        /// is sent to the row's IP. The result goes into the status column, and the buttons are
        /// disabled again, so another action needs a fresh selection.
        /// </summary>
        private void enBOOTPBtn_Click(object sender, EventArgs e)
        {
            if (listView2.SelectedItems.Count == 1)
            {
                ListView.SelectedListViewItemCollection items = listView2.SelectedItems;
                int port = Convert.ToInt32(items[0].SubItems[3].Text);
                if (SetIPMode(items[0].SubItems[2].Text, port, 1))
                {
                    string success = MultiLanguage.GetString("Manager", "EnBOOTPsuccess");
                    items[0].SubItems[4].Text = success;// Status
                }
                else
                {
                    string fail = MultiLanguage.GetString("Manager", "EnBOOTPfail");
                    items[0].SubItems[4].Text = fail;
                }
                EnableButton(false);
            }
        }

        /// <summary>
        /// Same steps as enBOOTPBtn_Click with mode value 2 and the DHCP result strings.
        /// </summary>
        private void enDHCPBtn_Click(object sender, EventArgs e)
        {
            if (listView2.SelectedItems.Count == 1)
            {
                ListView.SelectedListViewItemCollection items = listView2.SelectedItems;
                int port = Convert.ToInt32(items[0].SubItems[3].Text);
                if (SetIPMode(items[0].SubItems[2].Text, port, 2))
                {
                    string success = MultiLanguage.GetString("Manager", "EnDHCPsuccess");
                    items[0].SubItems[4].Text = success;
                }
                else
                {
                    string fail = MultiLanguage.GetString("Manager", "EnDHCPfail");
                    items[0].SubItems[4].Text = fail;
                }
                EnableButton(false);
            }
        }

        /// <summary>
        /// Same steps as enBOOTPBtn_Click with mode value 0, the value DHCP_Request and
        /// BooTP_Request also send after a confirmed prompt.
        /// </summary>
        private void disableBtn_Click(object sender, EventArgs e)
        {
            if (listView2.SelectedItems.Count == 1)
            {
                ListView.SelectedListViewItemCollection items = listView2.SelectedItems;
                int port = Convert.ToInt32(items[0].SubItems[3].Text);
                if (SetIPMode(items[0].SubItems[2].Text, port, 0))
                {
                    string success = MultiLanguage.GetString("Manager", "DisBOOTPDHCPsuccess");
                    items[0].SubItems[4].Text = success;
                }
                else
                {
                    string fail = MultiLanguage.GetString("Manager", "DisBOOTPDHCPfail");
                    items[0].SubItems[4].Text = fail;
                }
                EnableButton(false);
            }       
        }

        /// <summary>
        /// With nothing selected, SelectedItems[0] throws ArgumentOutOfRangeException, which is
        /// caught and turned into a message. After a removal the first remaining row is selected
        /// and the list focused, which raises SelectedIndexChanged and keeps the row buttons
        /// enabled.
        /// </summary>
        private void deleteBtn_Click(object sender, EventArgs e)
        {
            try
            {
                listView2.Items.Remove(listView2.SelectedItems[0]);
                if (listView2.Items.Count > 0)
                {
                    listView2.Items[0].Selected = true;
                    listView2.Select();
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                string strWrite = ex.Message;
                string mess = MultiLanguage.GetString("Manager", "delete");
                MessageBox.Show(mess);
            }
        }

        /// <summary>
        /// Opens a session to the device, opens a connection, sends the mode command and always
        /// closes the connection and session in reverse order. It reports success only when a reply
        /// came back and byte 24 of its data is zero; exceptions from the calls are not caught
        /// here.
        /// </summary>
        private bool SetIPMode(string ip, int port, int mode)
        {
            bool flag = true;

            EncapsReply reply = new EncapsReply();
            SessionInfo sInfo = new SessionInfo();
            EIPCommLib eClient = new EIPCommLib();

            eClient.RegisterSession(ref sInfo, ip);
            eClient.ForwardOpen(ref sInfo, 0u);

            // BitConverter.GetBytes gives the four bytes of the int in machine byte order; on a
            // little-endian machine mode 2 becomes 02 00 00 00.
            reply = eClient.SetIPMode(sInfo, seqCnt++, port, BitConverter.GetBytes(mode));

            if (reply != null)
            {
                if (reply.EncapsData[24] != 0)
                    flag = false;
            }
            else
                flag = false;

            eClient.ForwardClose(ref sInfo);
            eClient.UnregisterSession(ref sInfo);

            return flag;
        }

        /// <summary>
        /// The row buttons are enabled only for a single selection; no selection or a
        /// multi-selection disables them.
        /// </summary>
        private void listView2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView2.SelectedItems.Count == 1)
                EnableButton(true);
            else
                EnableButton(false);
            Thread.Sleep(1);
        }

        /// <summary>
        /// The dialog gets every existing MAC in its macList. On OK the new mapping goes to the
        /// top, and its IP and port become disModeIP and disModePort, so the first successful
        /// assignment to it brings up the disable prompt.
        /// </summary>
        private void newBtn_Click(object sender, EventArgs e)
        {
            InputBox inputBox = new InputBox(uiCulture);
            foreach (ListViewItem item in listView2.Items)
                inputBox.macList.Add(item.SubItems[1].Text);
            if (inputBox.ShowDialog() == DialogResult.OK)
            {
                var listItem = new ListViewItem("");
                listItem.SubItems.Add(inputBox.macEdit.Text);//MAC
                listItem.SubItems.Add(inputBox.ipEdit.Text);//IP
                listItem.SubItems.Add(inputBox.portEdit.Text);//Port
                listItem.SubItems.Add("");//Mode
                listView2.Items.Insert(0, listItem);

                disModeIP = inputBox.ipEdit.Text;
                disModePort = inputBox.portEdit.Text;
            }
        }

        /// <summary>
        /// Same as newBtn_Click, but the dialog starts with the MAC of the double-clicked request
        /// row.
        /// </summary>
        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView1.SelectedItems.Count == 1)
            {
                ListView.SelectedListViewItemCollection items = listView1.SelectedItems;
                InputBox inputBox = new InputBox(uiCulture);
                inputBox.macEdit.Text = items[0].SubItems[2].Text;
                foreach (ListViewItem item in listView2.Items)
                {
                    inputBox.macList.Add(item.SubItems[1].Text);
                }
                if (inputBox.ShowDialog() == DialogResult.OK)
                {
                    var listItem = new ListViewItem("");
                    listItem.SubItems.Add(inputBox.macEdit.Text);//MAC
                    listItem.SubItems.Add(inputBox.ipEdit.Text);//IP
                    listItem.SubItems.Add(inputBox.portEdit.Text);//Port
                    listItem.SubItems.Add("");//Mode
                    listView2.Items.Insert(0, listItem);

                    disModeIP = inputBox.ipEdit.Text;
                    disModePort = inputBox.portEdit.Text;
                }
            }
        }

        /// <summary>
        /// Edits the selected mapping in place. The dialog gets type 1 and a macList that leaves
        /// out this row's own MAC so the row may keep it; disModeIP and disModePort are not changed
        /// by an edit.
        /// </summary>
        private void listView2_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView2.SelectedItems.Count == 1)
            {
                ListView.SelectedListViewItemCollection items = listView2.SelectedItems;
                InputBox inputBox = new InputBox(uiCulture);
                inputBox.type = 1;
                inputBox.macEdit.Text = items[0].SubItems[1].Text;
                inputBox.ipEdit.Text = items[0].SubItems[2].Text;
                inputBox.portEdit.Text = items[0].SubItems[3].Text;
                foreach (ListViewItem item in listView2.Items)
                {
                    if (items[0].SubItems[1].Text != item.SubItems[1].Text)
                        inputBox.macList.Add(item.SubItems[1].Text);
                }
                if (inputBox.ShowDialog() == DialogResult.OK)
                {
                    items[0].SubItems[1].Text = inputBox.macEdit.Text;
                    items[0].SubItems[2].Text = inputBox.ipEdit.Text;
                    items[0].SubItems[3].Text = inputBox.portEdit.Text;
                }
            }
        }

        /// <summary>
        /// Toggles the server by comparing the button text with the localized start string.
        /// Starting locks the adapter combo before resolving the adapter address and restores both
        /// the combo and the text if no address is found. Stopping disposes cDhcp and unlocks the
        /// combo.
        /// </summary>
        private void startBtn_Click(object sender, EventArgs e)
        {
            string info = MultiLanguage.GetString("Manager", "startServer");
            if (startBtn.Text == info)
            {
                netInterface.Enabled = false;
                string stop = MultiLanguage.GetString("Manager", "stopServer");
                startBtn.Text = stop;
                adapterIP = GetDefaultIp();
                if (adapterIP.Equals("0.0.0.0"))
                {
                    MessageBox.Show(MultiLanguage.GetString("Manager", "INTERFACE_CANNOT_USE"),
                                     MultiLanguage.GetString("Manager", "Error"));
                    netInterface.Enabled = true;
                    startBtn.Text = info;
                    return;
                }
                // The object is built on the adapter's address, and the three events are hooked
                // before the worker thread starts, so no early packet finds a handler missing.
                cDhcp = new clsDHCP(adapterIP);
                cDhcp.Announced += new clsDHCP.AnnouncedEventHandler(DHCP_Announced);
                cDhcp.Request += new clsDHCP.RequestEventHandler(DHCP_Request);
                cDhcp.BootpRequest += new clsDHCP.RequestEventHandler(BooTP_Request);
                dHCPThread = new Thread(new ThreadStart(cDhcp.StartDHCPServer));
                dHCPThread.Start();
                // A fresh start begins with an empty request list.
                clearListBtn.PerformClick();
            }
            else
            {
                netInterface.Enabled = true;
                startBtn.Text = info;
                cDhcp.Dispose();
            }
        }

        /// <summary>
        /// Copies the five shared settings into the dialog and back only on OK; Cancel leaves the
        /// fields unchanged.
        /// </summary>
        private void netSetupBtn_Click(object sender, EventArgs e)
        {
            NetworkSettings dlg = new NetworkSettings();
            dlg.submask.Text = submask;
            dlg.gateway.Text = gateway;
            dlg.priDNS.Text = primaryDNS;
            dlg.secDNS.Text = secondDNS;
            dlg.domainName.Text = domainName;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                submask = dlg.submask.Text;
                gateway = dlg.gateway.Text;
                primaryDNS = dlg.priDNS.Text;
                secondDNS = dlg.secDNS.Text;
                domainName = dlg.domainName.Text;
                dlg.Dispose();
            }
        }

        /// <summary>
        /// Deletes the old INI file before writing, so sections of mapping rows removed since the
        /// last save do not remain. Any exception makes it return false, which makes
        /// MainForm_FormClosing skip the shutdown of the server object and thread.
        /// </summary>
        private bool SaveFile()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            path += "\\Northwind Controls";
            try
            {
                if (File.Exists(path + "\\IPManager.ini"))
                    File.Delete(path + "\\IPManager.ini");

                Obledex.IO.Ini mIni = new Obledex.IO.Ini(path +  "\\IPManager.ini");

                mIni.Write("Vendor", "SubMask", submask);
                mIni.Write("Vendor", "Gateway", gateway);
                mIni.Write("Vendor", "PrimaryDNS", primaryDNS);
                mIni.Write("Vendor", "SecondDNS", secondDNS);
                mIni.Write("Vendor", "DomainName", domainName);
                mIni.Write("Vendor", "NetworkInterface", networkInterface);
                WriteMappingList(mIni);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes each non-blank row under a section named by a running counter and stores the list
        /// of section names in MappingList. Example: three rows with the middle one blank give
        /// sections "0" and "1" and Mapping "0,1,", with a trailing comma that ReadMappingList
        /// skips.
        /// </summary>
        private void WriteMappingList(Obledex.IO.Ini ini)
        {
            string mapListStr = null;
            int cnt = 0;
            foreach (ListViewItem item in listView2.Items)
            {
                //Empty line,dont't save 
                if (String.IsNullOrWhiteSpace(item.SubItems[0].Text.ToString() +
                    item.SubItems[1].Text.ToString() + item.SubItems[2].Text.ToString() +
                    item.SubItems[3].Text.ToString() + item.SubItems[4].Text.ToString()))
                    continue;

                ini.Write(cnt.ToString(), "MACAddress", item.SubItems[1].Text.ToString());
                ini.Write(cnt.ToString(), "IPAddress", item.SubItems[2].Text.ToString());
                ini.Write(cnt.ToString(), "Port", item.SubItems[3].Text.ToString());

                mapListStr += cnt + ",";
                cnt++;
            }

            ini.Write("MappingList", "Mapping", mapListStr);
        }

        /// <summary>
        /// Returns quietly when no INI file exists. Dotted settings replace the defaults only when
        /// check accepts them, while the domain name and adapter are taken as read. Any exception
        /// is swallowed, leaving whatever was loaded up to that point.
        /// </summary>
        private void LoadFile()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            path += "\\Northwind Controls";
            try
            {
                if (!File.Exists(path + "\\IPManager.ini"))
                    return;

                Obledex.IO.Ini mIni = new Obledex.IO.Ini(path + "\\IPManager.ini");               

                if(check(mIni.ReadString("Vendor", "SubMask", "", 1024)))
                    submask = mIni.ReadString("Vendor", "SubMask", "", 1024);

                if(check(mIni.ReadString("Vendor", "Gateway", "", 1024)))
                    gateway = mIni.ReadString("Vendor", "Gateway", "", 1024);

                if (check(mIni.ReadString("Vendor", "PrimaryDNS", "", 1024)))
                primaryDNS = mIni.ReadString("Vendor", "PrimaryDNS", "", 1024);

                if (check(mIni.ReadString("Vendor", "SecondDNS", "", 1024)))
                secondDNS = mIni.ReadString("Vendor", "SecondDNS", "", 1024);

                domainName = mIni.ReadString("Vendor", "DomainName", "", 1024);
                networkInterface = mIni.ReadString("Vendor", "networkInterface", "", 1024);

                ReadMappingList(mIni);
            }
            catch (Exception ex)
            {

            }
        }

        private bool check(string info)
        {
            string[] ip = info.Split('.');
            foreach (string str in ip)
            {
                int num;
                if (!int.TryParse(str, out num) || num > 255)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Walks the section list backwards and inserts each row at index 0, so the saved order
        /// comes back unchanged. Example: "0,1,2," splits to "0","1","2","" and the blank entry is
        /// skipped; row 2 goes in first, row 1 above it, then row 0 on top. Unlike import,
        /// checkExist is not applied here.
        /// </summary>
        private void ReadMappingList(Obledex.IO.Ini ini)
        {
            string[] mapList = ini.ReadString("MappingList", "Mapping", "", 1024).Split(','); ;

            for (int i = mapList.Length - 1; i >= 0;i-- )
            {
                if (!String.IsNullOrWhiteSpace(mapList[i]))
                {
                    if (!checkMAC(ini.ReadString(mapList[i], "MACAddress", "", 1024)))
                        continue;
                    if (!checkIP(ini.ReadString(mapList[i], "IPAddress", "", 1024)))
                        continue;
                    if (!checkPort(ini.ReadString(mapList[i], "Port", "", 1024)))
                        continue;
                    var listItem = new ListViewItem("");
                    listItem.SubItems.Add(ini.ReadString(mapList[i], "MACAddress", "", 1024));
                    listItem.SubItems.Add(ini.ReadString(mapList[i], "IPAddress", "", 1024));
                    listItem.SubItems.Add(ini.ReadString(mapList[i], "Port", "", 1024));
                    listItem.SubItems.Add("");//Mode
                    listView2.Items.Insert(0, listItem);
                }
            }
        }

        /// <summary>
        /// Returns true only when no row has this MAC or this IP; the first conflicting row in list
        /// order decides. Same MAC with a different IP asks to replace, and OK overwrites that
        /// row's IP and port. Same MAC and IP, or a different MAC with the same IP, only shows a
        /// message. Every conflict returns false.
        /// </summary>
        private bool checkExist(string mac, string ip, string port)
        {
            foreach (ListViewItem item in listView2.Items)
            {
                if (item.SubItems[1].Text == mac
                    && item.SubItems[2].Text != ip)
                {
                    DialogResult result = MessageBox.Show( MultiLanguage.GetString("Manager", "Duplicate") + ": "
                        + item.SubItems[1].Text + ", "+MultiLanguage.GetString("Manager", "DuplicateMAC") 
                        + ":" + ip + "\n" + MultiLanguage.GetString("Manager", "DuplicateRe") + ": "
                        + item.SubItems[2].Text + "?",
                    MultiLanguage.GetString("Manager", "Error"), 
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.OK)
                    {
                        item.SubItems[1].Text = mac;
                        item.SubItems[2].Text = ip;
                        item.SubItems[3].Text = port;
                    }
                    return false;
                }

                if (item.SubItems[1].Text == mac
                    && item.SubItems[2].Text == ip)
                {
                    MessageBox.Show(MultiLanguage.GetString("Manager", "Duplicate") + ": "
                        + item.SubItems[1].Text + ", " + MultiLanguage.GetString("Manager", "DuplicateIp") + ": " 
                        + ip,MultiLanguage.GetString("Manager", "Error"));
                    return false;
                }

                if (item.SubItems[1].Text != mac
                    && item.SubItems[2].Text == ip)
                {
                    MessageBox.Show( MultiLanguage.GetString("Manager", "DuplicateIp") + ": "
                        +ip, MultiLanguage.GetString("Manager", "Error"));
                    return false;
                }
                   
            }
            return true;
        }

        /// <summary>
        /// Checks only that the text has exactly 12 characters and is not all zeros; each failure
        /// shows a message before returning false.
        /// </summary>
        private bool checkMAC(string mac)
        {
            if (mac == "000000000000")
            {
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongMAC") + ": "
                        + mac, MultiLanguage.GetString("Manager", "Error"));
                return false;
            }
            else if (mac.Length != 12)
            {
                MessageBox.Show( MultiLanguage.GetString("Manager", "WrongMAC") + ": "
                        +  mac, MultiLanguage.GetString("Manager", "Error"));
                return false;
            }          
            return true;
        }

        private bool checkIP(string ip)
        {
            if (ip == "0.0.0.0")
            {
                MessageBox.Show( MultiLanguage.GetString("Manager", "WrongIP") + ": "
                        +  ip, MultiLanguage.GetString("Manager", "Error"));
                return false;
            }
            else if(!check(ip))
            {
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongIP") + ": "
                        + ip, MultiLanguage.GetString("Manager", "Error"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts at most two characters that parse as an int: "2" and "44" pass, while "100"
        /// fails on length and "" fails the parse.
        /// </summary>
        private bool checkPort(string port)
        {
            int portNum;
            if (port.Length > 2 || !int.TryParse(port, out portNum))
            {
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongPort") + ": "
                        + port, MultiLanguage.GetString("Manager", "Error"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the adapter whose description equals the combo text and, for each of its IPv4
        /// addresses, stores the adapter in networkInterface and shows the address, so with several
        /// addresses the label ends on the last one. An adapter without IPv4 leaves
        /// networkInterface at its previous value.
        /// </summary>
        private void netInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            NetworkInterface[] nNetworkCards =
            NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface item in nNetworkCards)
            {
                if (item.Description.Equals(netInterface.Text))
                {
                    IPInterfaceProperties adapterProperties = item.GetIPProperties();
                    foreach (UnicastIPAddressInformation ip in adapterProperties.UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            networkInterface = netInterface.Text;
                            ipLB.Text = ip.Address.ToString();
                        }
                    }


                }
            }
        }
        private void listView2_Leave(object sender, EventArgs e)
        {
            EnableButton(false);
        }
        #endregion
    }
}
