namespace PingTest {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.Linq;
  using System.Net;
  using System.Net.NetworkInformation;
  using System.Resources;
  using System.Runtime.InteropServices;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Reflection;
  using System.Windows.Forms;
  using Infralution.Localization;
  using PingTest.Properties;

  public partial class PingTestForm : System.Windows.Forms.Form {
    #region Defind
    /// <summary>
    /// store List<ResultInfo>.
    /// </summary>
    private List<ResultInfo> resultList = new List<ResultInfo>();

    /// <summary>
    /// store host name
    /// </summary>
    private string hostName = null;

    /// <summary>
    /// store language
    /// </summary>
    private string language = null;

    /// <summary>
    /// store total ip number
    /// </summary>
    private int totalIpNumber = 0;

    bool FlagInvoke = false;
    /// <summary>
    /// driver flag to close form
    /// </summary>
    bool FlagClose = false;
    #endregion

    #region Construct
    /// <summary>
    /// Init ping form .
    /// </summary>
    public PingTestForm() {
      string[] strCmd = Environment.GetCommandLineArgs();
      string currentLang = "";     //in this app, the currentLang depends on command arguments.
      try {
        // Index 0 is the executable path, so the first user argument is the culture name; with no
        // argument the index throws and the current UI culture is used instead.
        currentLang = strCmd[1];
      }
      catch (Exception) {
        currentLang = Thread.CurrentThread.CurrentUICulture.Name;
      }
      // The culture is set before InitializeComponent so the designer resources load in that
      // language.
      InitUICulture(currentLang);

      InitializeComponent();

      // The scan task calls setElementEnable and the list view from a worker thread; this setting
      // stops WinForms from throwing on those calls.
      CheckForIllegalCrossThreadCalls = false;
      GetAllEthernetCardInfo();
    }

    #endregion

    #region Events

    /// <summary>
    /// query all network interface
    /// </summary>
    public void GetAllEthernetCardInfo() {
      List<NetworkInterface> networkInterfaceModelList = new List<NetworkInterface>();
      NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
      foreach (NetworkInterface networkAdapter in adapters) {
        // Only adapters of type Ethernet are listed; wireless and loopback adapters are left out.
        if (networkAdapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet) {
          netInterface.Items.Add(networkAdapter.Description);
        }
        if (networkAdapter.Description.Equals(networkInterface)) {
          netInterface.Text = networkAdapter.Description;
        }
      }
      if (string.IsNullOrEmpty(networkInterface) && netInterface.Items.Count > 0) {
        // Setting SelectedIndex raises SelectedIndexChanged, which fills networkInterface and the
        // suggested range.
        netInterface.SelectedIndex = 0;
      }

    }

    /// <summary>
    /// instance ping form
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void PingForm_Load(object sender, EventArgs e) {

      try {
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        setElementEnable(true);
        showIpAddress();
      }
      catch (Exception ex) {
        MessageBox.Show(ex.ToString());
      }
    }

    #region ShowIpAddress
    /// <summary>
    /// show ip
    /// </summary>
    private void showIpAddress() {
      string[] strTemp = networkInterface.ToString().Split('.');
      // An adapter without an IPv4 address leaves no range to suggest.
      if (strTemp.Length != 4)
        return;

      this.ipEdit_From.Text = strTemp[0] + "." + strTemp[1] + "." + strTemp[2] + "." + "1";
      this.ipEdit_To.Text = strTemp[0] + "." + strTemp[1] + "." + strTemp[2] + "." + "254";
    }
    #endregion

    /// <summary>
    /// clear data
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bt_Clear_Click(object sender, EventArgs e) {
      resultList.Clear();
      listView1.Items.Clear();
    }

    #region bt_StartScanning_Click
    /// <summary>
    /// start to scan IP address
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bt_StartScanning_Click(object sender, EventArgs e) {
      //change button enable
      FlagClose = false;
      totalIpNumber = 0;
      listView1.Items.Clear();
      resultList.Clear();
      setElementEnable(false);

      // get IP from from ipAddressControl
      uint fromIPAddress = BitConverter.ToUInt32(IPAddress.Parse(this.ipEdit_From.Text).GetAddressBytes().Reverse().ToArray(), 0);

      uint toIPAddress = BitConverter.ToUInt32(IPAddress.Parse(this.ipEdit_To.Text).GetAddressBytes().Reverse().ToArray(), 0);
      // A range that ends before it starts holds no address to scan.
      if (toIPAddress < fromIPAddress) {
        setElementEnable(true);
        return;
      }

      uint totalPrintIPAddress = 0;
      totalPrintIPAddress = toIPAddress - fromIPAddress;

      this.cts = new CancellationTokenSource();
      var task = Task.Factory.StartNew(() => CountPingIPAddress(totalPrintIPAddress, this.cts.Token));
    }
    #endregion

    #region CountPingIPAddress

    /// <summary>
    /// go to through ip address between from and to
    /// </summary>
    /// <param name="totalPrintIPAddress"></param>
    /// <param name="token"></param>
    private void CountPingIPAddress(object totalPrintIPAddress, CancellationToken token) {
      uint fromIPAddress = BitConverter.ToUInt32(IPAddress.Parse(this.ipEdit_From.Text).GetAddressBytes().Reverse().ToArray(), 0);

      List<string> pingIPAddressList = new List<string>();
      for (uint i = 0; i <= Convert.ToUInt32(totalPrintIPAddress); i++) {
        IPAddress ipAddress;
        if (IPAddress.TryParse(this.ipEdit_From.Text, out ipAddress)) {
          ipAddress = IPAddress.Parse((fromIPAddress + i) + "");
          //rule out 255.255.255.255
          if (ipAddress.ToString() == "255.255.255.255") {
            return;
          }
          else if (ipAddress.ToString().Split('.')[3] == "255") {
          }
          else {
            // Addresses whose last octet is 255 never reach this list; those ending in .0 are
            // still pinged.
            pingIPAddressList.Add(ipAddress.ToString());
          }
        }
        else {
          if (string.IsNullOrWhiteSpace(this.ipEdit_From.Text) || string.IsNullOrWhiteSpace(this.ipEdit_From.Text)) {
            string errMsg = getResourcesString("ERROR_MESSAGE_2");
          }
          else {
            string errMsg = getResourcesString("ERROR_MESSAGE_3");
          }
        }
      }
      PingIPAddress(pingIPAddressList);
    }
    #endregion

    #region  PingIPAddress
    /// <summary>
    /// ping ip address and listen result
    /// </summary>
    /// <param name="pingIPAddressList"></param>
    private void PingIPAddress(List<string> pingIPAddressList) {
      // This counts the results already stored plus the addresses actually queued, after .255
      // ones are dropped; CheckShowButton compares the stored results against it.
      totalIpNumber = resultList.Count + pingIPAddressList.Count;

      foreach (var item in pingIPAddressList) {
        // Cancellation is checked only between addresses; a ping already sent, with its retry and
        // name lookup, still finishes.
        if (cts.IsCancellationRequested) {
          setElementEnable(true);
          return;
        }
        String ipAddress = item.ToString();
        try {
          //ping ipAddress
          Ping p = new Ping();
          // An address that times out gets one retry, so an unreachable host costs about 600 ms
          // before the next one starts.
          int TimeOut = 300;
          PingReply rp = p.Send(ipAddress, TimeOut);
          if (rp.Status == IPStatus.TimedOut) {
            rp = p.Send(ipAddress, TimeOut);
          }
          PingFinished(rp.Status, ipAddress, pingIPAddressList);
        }
        catch (PingException ex) {
          string exStatus = "Ping " + ipAddress + ": " + ex.Message;
        }
        catch (ArgumentException exStatus) {
          string exMessage = exStatus.Message;
        }
      }

    }
    #endregion

    #region PingFinished
    /// <summary>
    ///  get result
    /// </summary>
    /// <param name="iPStatus"></param>
    /// <param name="ipAddress"></param>
    /// <param name="pingIPAddressList"></param>
    private void PingFinished(IPStatus iPStatus, string ipAddress, List<string> pingIPAddressList) {
      // This is called from the scan task; Invoke runs it on the UI thread and blocks the worker
      // until it returns, so results arrive one at a time in scan order.
      if (listView1.InvokeRequired) {
        this.Invoke(new Action(() => PingFinished(iPStatus, ipAddress, pingIPAddressList)));
      }
      else {
        bool deadLine = true;
        string macAddress = "N/A";

        // hostName is one shared field that GetHosTName writes, so it is reset for each result; a
        // lookup that fails or is aborted leaves "N/A".
        this.hostName = "N/A";

        if (IPStatus.Success == iPStatus) {
          // The lookup runs on its own thread so it can be cut off after 3 seconds. Since this
          // code is on the UI thread, each reachable host can hold the form for up to that long.
          Thread thread = new Thread(GetHosTName);
          thread.Start(ipAddress);
          if (!thread.Join(3000)) {
            if (thread.IsAlive)
              thread.Abort();
          }

          deadLine = false;
        }
        try {
          this.Invoke(new Action(() => PingCompleteResult(deadLine, iPStatus, ipAddress, hostName, macAddress, pingIPAddressList)));
        }
        catch (ThreadAbortException ex) {
        }

      }
    }
    #endregion

    #region GetHosTName
    private void GetHosTName(object obj) {
      IPHostEntry ipHost;
      string ipAddress = (string)obj;
      try {
        ipHost = Dns.GetHostEntry(ipAddress);
      }
      catch (Exception) {
        ipHost = null;
      }
      if (ipHost != null) {
        // Only the first label is kept and upper-cased, so "pc01.lan" shows as "PC01"; a name
        // without a dot is kept as returned.
        if (ipHost.HostName.ToString().Contains("."))
          this.hostName = ipHost.HostName.ToString().Split('.')[0].ToUpper();
        else
          this.hostName = ipHost.HostName.ToString();
      }

    }
    #endregion

    #region OrderMACAddress
    /// <summary>
    /// format a MAC address string as dash-separated byte pairs in reverse order
    /// </summary>
    /// <param name="macAddress"></param>
    /// <returns></returns>
    private string OrderMACAddress(string macAddress) {
      try {
        //if MAC address is's length is less than 12, then add 0 before it.
        if (macAddress.Length != 12) {
          // The bound is re-evaluated as the string grows, so a 10-character input gets two
          // leading zeros and ends at 12. Input longer than 12 overflows strTemp and ends in the
          // catch, giving "N/A".
          for (int i = 0; i <= 12 - macAddress.Length; i++)
            macAddress = "0" + macAddress;
        }
        string[] strTemp = new string[] { "00", "00", "00", "00", "00", "00" };
        String result = null;
        for (int i = 0; i < macAddress.Length; i = i + 2) {
          strTemp[i / 2] = macAddress.Substring(i, 2);
        }
        // Pairs are joined last to first, so "001122334455" becomes "55-44-33-22-11-00".
        for (int i = strTemp.Length - 1; i >= 0; i--) {
          if (i == strTemp.Length - 1)
            result += strTemp[i];
          else
            result = result + "-" + strTemp[i];
        }
        return result;
      }
      catch (Exception ex) {
        return "N/A";
      }
    }
    #endregion

    #region CountPingResult
    /// <summary>
    /// store ping result and show it in the list
    /// </summary>
    /// <param name="dealLine"></param>
    /// <param name="ipStatus"></param>
    /// <param name="ipAddress"></param>
    /// <param name="hostName"></param>
    /// <param name="macAddress"></param>
    /// <param name="pingIPAddressList"></param>
    private void PingCompleteResult(bool dealLine, IPStatus ipStatus, string ipAddress, string hostName, string macAddress, List<string> pingIPAddressList) {
      ResultInfo resultInfo = new ResultInfo();
      if (dealLine) {
        resultInfo.Succeeed = false;
      }

      resultInfo.IPAddress = ipAddress;
      resultInfo.HostName = hostName;
      resultInfo.MACAddress = macAddress;
      // sortNum records arrival order, because the list index changes once results are sorted.
      resultInfo.sortNum = resultList.Count();
      if (ipStatus == IPStatus.TimedOut)
        resultInfo.Succeeed = false;
      else if (ipStatus == IPStatus.Success)
        resultInfo.Succeeed = true;
      else
        resultInfo.Succeeed = false;
      resultList.Add(resultInfo);

      if (cB_HideDeadHosts.Checked) {
        if (resultInfo.Succeeed) {
          // "v" marks a reachable host; unreachable ones get a red "x".
          ListViewItem item = new ListViewItem("v");
          item.SubItems.Add(ipAddress);
          item.SubItems.Add(hostName);
          listView1.Items.Add(item);
        }
        CheckShowButton();
      }
      else {
        if (resultInfo.Succeeed) {
          ListViewItem item = new ListViewItem("v");
          item.SubItems.Add(ipAddress);
          item.SubItems.Add(hostName);
          listView1.Items.Add(item);
          CheckShowButton();
        }
        else {
          ListViewItem item = new ListViewItem("x");
          item.ForeColor = Color.Red;
          item.SubItems.Add(ipAddress);
          item.SubItems.Add(hostName);
          listView1.Items.Add(item);
          CheckShowButton();
        }
      }
    }
    #endregion

    #region CheckShowButton
    /// <summary>
    /// check count result equals total number
    /// </summary>
    private void CheckShowButton() {

      // Inputs are enabled again only when the number of stored results equals totalIpNumber.
      if (resultList.Count == totalIpNumber) {
        setElementEnable(true);
      }
      else {
        setElementEnable(false);
      }
    }
    #endregion

    #region WriteResultTreeList
    /// <summary>
    /// write result to TreeList
    /// </summary>
    /// <param name="HideFalseConnect"> Hide unconnected hosts </param>
    private void WriteResultTreeList(bool HideFalseConnect) {
      listView1.Items.Clear();
      foreach (var item in resultList) {
        if (HideFalseConnect) {
          if (item.Succeeed) {
            ListViewItem listItem = new ListViewItem("v");
            listItem.SubItems.Add(item.IPAddress);
            listItem.SubItems.Add(item.HostName);
            listView1.Items.Add(listItem);
          }
        }
        else {
          if (item.Succeeed) {
            ListViewItem listItem = new ListViewItem("v");

            listItem.SubItems.Add(item.IPAddress);
            listItem.SubItems.Add(item.HostName);
            listView1.Items.Add(listItem);
          }
          else {
            ListViewItem listItem = new ListViewItem("x");
            listItem.ForeColor = Color.Red;
            listItem.SubItems.Add(item.IPAddress);
            listItem.SubItems.Add(item.HostName);

            listView1.Items.Add(listItem);
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// sort items by IP address
    /// </summary>
    private void SortIPAddress() {
      List<ResultInfo> res = new List<ResultInfo>();
      foreach (ResultInfo resultInfo in resultList) {
        ResultInfo ri = new ResultInfo();
        ri.IPAddress = resultInfo.IPAddress;
        ri.MACAddress = resultInfo.MACAddress;
        ri.sortNum = resultInfo.sortNum;
        ri.HostName = resultInfo.HostName;
        ri.Succeeed = resultInfo.Succeeed;
        ri.uintIPAddress = ConvertToUInt(resultInfo.IPAddress);
        res.Add(ri);
      }
      // Results are ordered by ascending address number; List.Sort is not stable, so equal keys
      // may swap.
      res.Sort((x, y) => x.uintIPAddress.CompareTo(y.uintIPAddress));
      resultList.Clear();
      // This replaces the list reference, so an AddNewIPForm opened earlier keeps the old list.
      resultList = res;
    }

    #region ConvertToUInt
    /// <summary>
    /// convert ip string to uint
    /// </summary>
    /// <param name="ip1"></param>
    /// <returns></returns>
    private static uint ConvertToUInt(string ip1) {
      string[] ip2 = ip1.Split('.');
      uint u = uint.Parse(ip2[0]) * 255 * 255 * 255 + uint.Parse(ip2[1]) * 255 * 255 + uint.Parse(ip2[2]) * 255 + uint.Parse(ip2[3]);
      return u;
    }
    #endregion

    /// <summary>
    /// the current UI culture has changed
    /// </summary>
    /// <param name="newCulture"></param>
    private void cultureManager1_UICultureChanged(CultureInfo newCulture) {
      CultureInfo userUICulture = CultureManager.ApplicationUICulture;
    }
    #endregion

    #region Culture support and resource
    /// <summary>
    /// Initialize the UI culture and UICulture support.
    /// </summary>
    private void InitUICulture(string userUICulture) {
      if (userUICulture == "" || userUICulture == null)
        userUICulture = Thread.CurrentThread.CurrentUICulture.Name;
      // Only "zh-TW" and "zh-CN" are matched exactly; every other name, such as "zh-HK" or
      // "fr-FR", falls back to en-US.
      switch (userUICulture) {
        case "zh-TW":
          CultureManager.ApplicationUICulture = new System.Globalization.CultureInfo("zh-TW");
          break;
        case "zh-CN":
          CultureManager.ApplicationUICulture = new System.Globalization.CultureInfo("zh-CN");
          break;
        default:
          CultureManager.ApplicationUICulture = new System.Globalization.CultureInfo("en-US");
          break;
      }
    }


    /// <summary>
    /// Get UI culture string by name.
    /// </summary>
    /// <param name="name">resource's name</param>
    /// <returns></returns>
    private string getResourcesString(string name) {
      string ns = this.GetType().Namespace;
      string t = ns + ".Properties.Resources";
      ResourceManager res = new ResourceManager(t, Assembly.GetExecutingAssembly());
      // GetString uses the current UI culture and returns null when the name is not found.
      return res.GetString(name);
    }

    /// <summary>
    /// Set ipAddress enable.
    /// </summary>
    /// <param name="value"> state value</param>
    private void setElementEnable(bool value) {
      this.ipEdit_From.Enabled = value;
      this.ipEdit_To.Enabled = value;
      this.bt_StartScanning.Enabled = value;
      this.cB_HideDeadHosts.Enabled = value;
      this.netInterface.Enabled = value;
    }

    #endregion

    /// <summary>
    /// set Hide false connect hosts.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cB_HideDeadHosts_CheckedChanged(object sender, EventArgs e) {
      if (cB_HideDeadHosts.Checked) {
        WriteResultTreeList(true);
      }
      else {
        WriteResultTreeList(false);
      }
    }

    /// <summary>
    /// open a new form
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bt_AddNewIp_Click(object sender, EventArgs e) {
      AddNewIPForm addNewIpForm = new AddNewIPForm(resultList, language);
      if (addNewIpForm.ShowDialog() == DialogResult.OK) {
        string ipAddress = addNewIpForm.AddIPAddress();
        List<string> pingIPAddressList = new List<string>();
        pingIPAddressList.Add(ipAddress);
        // A stop of an earlier scan must not cancel this ping.
        this.cts = new CancellationTokenSource();
        // This pings on the UI thread and adds the single address to totalIpNumber.
        PingIPAddress(pingIPAddressList);
      }
    }
    /// <summary>
    /// alert when close,then clean objects
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void PingTestForm_FormClosing(object sender, FormClosingEventArgs e) {
      //Send signal to close the form
      if (!FlagClose) {
        // The first close is cancelled and FlagClose is set; CloseForm then calls Close again, and
        // that call passes this check.
        e.Cancel = true;
        FlagClose = true;
        releaseObject();
        CloseForm();
      }
    }
    /// <summary>
    /// release object to free memory
    /// </summary>
    private void releaseObject() {
      try {
        System.Runtime.InteropServices.Marshal.ReleaseThreadCache();
      }
      catch (Exception e) {
        MessageBox.Show("Exception Occured while releasing object " + e.ToString());
      }
      finally {
        GC.Collect();
        GC.WaitForPendingFinalizers();
      }
    }

    private void CloseForm() {
      if (!FlagInvoke) {
        this.Close();
      }
    }

    /// <summary>
    /// change ip address info when select different Network
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void netInterface_SelectedIndexChanged(object sender, EventArgs e) {
      NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
      foreach (NetworkInterface networkAdapter in adapters) {
        if (networkAdapter.Description.Equals(netInterface.Text)) {
          IPInterfaceProperties adapterProperties = networkAdapter.GetIPProperties();
          foreach (UnicastIPAddressInformation ip in adapterProperties.UnicastAddresses) {
            if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
              // If an adapter has several IPv4 addresses, the last one listed wins.
              networkInterface = ip.Address.ToString();
            }
          }
        }
      }
      showIpAddress();
    }

    /// <summary>
    /// stop search IP
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnStop_Click(object sender, EventArgs e) {
      setElementEnable(true);
      if (cts != null) {
        cts.Cancel();
      }
      // Setting FlagClose lets a later window close go through without being intercepted.
      FlagClose = true;
    }
  }
}
