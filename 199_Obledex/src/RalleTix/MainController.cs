/*
 * Lists the serial ports and the USB bootloader device through WMI, keeps the chosen port, and
 * drives firmware upgrade and verify runs on a DfuModel. Progress, item name and detail text are
 * copied from the model onto this controller's bindable properties, through the dispatcher when
 * one exists. StartUpgrade and StartVerify first call IdentifySelectedPort, which lists the
 * devices again, checks that the chosen one is still present and puts a serial or USB connector on
 * dfu.Comm. When the model's comm raises SetConnectorInvoked, the controller waits for the
 * VID_05DD&PID_0603 serial device and reopens on it. With no dispatcher, errors are written to
 * Program.OutputFilePath instead of being shown in message boxes.
 */
using Obledex.Solradex.Dfu;
using Obledex.Communication.Connector;
using Obledex.CSharp;
using Obledex.Windows.Mvc;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace RalleTix
{
    /// <summary>
    /// Each setter goes through OnPropertyChanged(ref field, value, expression). A change to
    /// SelectedPort also runs UpdateIsKnownPort through MainController_PropertyChanged.
    /// </summary>
    public class MainController : DispatcherBase
	{
        /// <summary>
        /// Null after the dispatcher-only constructor until CreateDfuModel sets it. LoadImgFile
        /// skips its work while it is null, and UpdatePortList then applies no model filter.
        /// </summary>
        private DfuModel dfu;
        public DfuModel Dfu
        {
            get
            {
                return this.dfu;
            }
        }

        /// <summary>
        /// UpdatePortList fills this list in place with Clear and Add, so bindings see item changes
        /// and the setter is not used.
        /// </summary>
        private BindingList<Port> portList = new BindingList<Port>();
        public BindingList<Port> PortList
        {
            get
            {
                return this.portList;
            }
            set
            {
                this.OnPropertyChanged(ref this.portList, value, () => this.PortList);
            }
        }

        private Port selectedPort;
        public Port SelectedPort
        {
            get
            {
                return this.selectedPort;
            }
            set
            {
                this.OnPropertyChanged(ref this.selectedPort, value, () => this.SelectedPort);
            }
        }


        /// <summary>
        /// LoadImgFile sets this to eight uppercase hex digits; for example, a checksum of 0x1A2B
        /// is shown as "00001A2B".
        /// </summary>
        private string imgCheckSum = "";
        public string ImgCheckSum
        {
            get
            {
                return this.imgCheckSum;
            }
            set
            {
                this.OnPropertyChanged(ref this.imgCheckSum, value, () => this.ImgCheckSum);
            }
        }

        private string progressItemName = "";
        public string ProgressItemName
        {
            get
            {
                return this.progressItemName;
            }
            set
            {
                this.OnPropertyChanged(ref this.progressItemName, value, () => this.ProgressItemName);
            }
        }

        /// <summary>
        /// Passed to UsbConnector as the device interface GUID when the chosen entry is a USB
        /// device rather than a COM port.
        /// </summary>
        private Guid GUID_DEVINTERFACE_A3_BOOT_BULK = new Guid("{D17C772B-AF45-4041-9979-AAFE96BF6398}");
        
        private int progressValue = 0;
        public int ProgressValue
        {
            get
            {
                return this.progressValue;
            }
            set
            {
                this.OnPropertyChanged(ref this.progressValue, value, () => this.ProgressValue);
            }
        }

        /// <summary>
        /// Copied from dfu.DetailText. ShowErrorMessageBox searches it for "&gt;&gt; Exit" to
        /// decide whether the run had already succeeded.
        /// </summary>
        private string detailText = "";
        public string DetailText
        {
            get
            {
                return this.detailText;
            }
            set
            {
                this.OnPropertyChanged(ref this.detailText, value, () => this.DetailText);
            }
        }

        /// <summary>
        /// Starts true. UpdateIsKnownPort clears it only for the two known VID/PID ids, and
        /// IdentifySelectedPort sets it again when the chosen port has vanished.
        /// </summary>
        private bool isUnknowPort = true;
        public bool IsUnknownPort
        {
            get
            {
                return this.isUnknowPort;
            }
            set
            {
                this.OnPropertyChanged(ref this.isUnknowPort, value, () => this.IsUnknownPort);
            }
        }

        /// <summary>
        /// Set by the constructor that takes model "E3" and by CreateDfuModel for E3 and BANDING;
        /// no code here sets it back to false.
        /// </summary>
        private bool is_E3_model = false;
        public bool IsE3Model
        {
            get
            {
                return this.is_E3_model;
            }
            set
            {
                this.OnPropertyChanged(ref this.is_E3_model, value, () => this.IsE3Model);
            }
        }

        /// <summary>
        /// RefreshPortList does nothing while this is false. It starts false, so the
        /// dispatcher-only constructor's RefreshPortList call lists no ports.
        /// </summary>
        public bool open_flag = false;
        /// <summary>
        /// While true, the PnP worker in UpdatePortList drops the VID_1CBE&amp;PID_00FF entry.
        /// Comm_SetConnectorInvoked sets it during its search for the serial device.
        /// </summary>
        public bool UpdatePortList_flag = false;
        /// <summary>
        /// Handlers are attached before the first listing so that the initial SelectedPort also
        /// updates IsUnknownPort. A failed listing, such as the 20 s WMI timeout, is ignored and
        /// leaves the list empty.
        /// </summary>
        public MainController(Control dispatcher, DfuModel dfuModel)
            : base(dispatcher)
        {
            this.dfu = dfuModel;
            this.dfu.PropertyChanged += this.Dfu_PropertyChanged;
            this.dfu.Comm.SetConnectorInvoked += this.Comm_SetConnectorInvoked;
            this.PropertyChanged += MainController_PropertyChanged;
            try
            {
                this.SelectedPort = this.UpdatePortList(ref this.portList);
            }
            catch (Exception) { }
            if (this.SelectedPort == null && this.PortList.Count > 0)
                this.SelectedPort = this.PortList[0];
        }
        /// <summary>
        /// Same as the two-argument constructor. The model string is compared case-sensitively, so
        /// only exactly "E3" sets IsE3Model.
        /// </summary>
        public MainController(Control dispatcher, DfuModel dfuModel, string model)
           : base(dispatcher)
        {
            this.dfu = dfuModel;
            this.dfu.PropertyChanged += this.Dfu_PropertyChanged;
            this.dfu.Comm.SetConnectorInvoked += this.Comm_SetConnectorInvoked;
            this.PropertyChanged += MainController_PropertyChanged;
            try
            {
                this.SelectedPort = this.UpdatePortList(ref this.portList);
            }
            catch (Exception) { }
            if (this.SelectedPort == null && this.PortList.Count > 0)
                this.SelectedPort = this.PortList[0];
            if (model == "E3")
                this.IsE3Model = true;
        }
        /// <summary>
        /// No DfuModel exists yet, so no model handlers are attached; CreateDfuModel followed by
        /// LoadImgFile supplies them later.
        /// </summary>
        public MainController(Control dispatcher)
            : base(dispatcher) 
        {
            this.dfu = null;
            this.PropertyChanged += MainController_PropertyChanged;
            this.RefreshPortList();
            if (this.SelectedPort == null && this.PortList.Count > 0)
                this.SelectedPort = this.PortList[0];
        }

        /// <summary>
        /// Runs two WMI queries on background threads into the shared ports collection under
        /// lockObj, then polls every 10 ms until both set their completion flags, throwing
        /// DfuException after 20 s. The raw list is then filtered by image model into the caller's
        /// list. The return value is the suggested default port, or null when nothing was found.
        /// </summary>
        private Port UpdatePortList(ref BindingList<Port> portList)
        {
            bool isCompletionA, isCompletionB; // 加這局部變數來讓mainThread等待subThread搞定
            Port defaultPort = null;
            // Cleared before the queries start, so a timeout leaves the caller's list empty rather
            // than stale.
            portList.Clear();

            object lockObj = new object(); // for lock(lockObj)
            ObservableCollection<Port> ports = new ObservableCollection<Port>(); // 暫存地，暫時一個個存起來，不會GUI變更
            // Worker A collects every serial port that Win32_SerialPort reports; their DeviceId
            // values are COM names.
            Thread tmpThreadA = new Thread(() =>
            {
                try
                {
                using (ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT DeviceId, Caption, PNPDeviceId, ConfigManagerErrorCode FROM WIN32_SerialPort"))
                    foreach (ManagementObject o in query.Get())
                    {
                        // int.Parse on the text of ConfigManagerErrorCode throws if WMI returns
                        // null. The exception is caught in this worker, so its flag never gets set
                        // and the wait runs out to the 20 s timeout.
                        Port port = new Port(o["DeviceId"].ToString(), o["Caption"].ToString(), o["PNPDeviceId"].ToString(), int.Parse(o["ConfigManagerErrorCode"].ToString()));
                        lock (lockObj) ports.Add(port);
                    }
                // Reached only when the loop finishes without an exception; otherwise this flag
                // stays false.
                isCompletionA = true;
                }
                catch (Exception) { }
            });
            // Reset before Start so that the worker's own true cannot be overwritten by this
            // assignment.
            isCompletionA = false;
            tmpThreadA.Start();

            // Worker B adds only the first PnP entity with VID_1CBE&PID_00FF. Its DeviceID is a
            // device path, not a COM name, which sends IdentifySelectedPort down its USB branch.
            Thread tmpThreadB = new Thread(() =>
            {
                try
                {
                using (ManagementObjectSearcher query = new ManagementObjectSearcher("select DeviceId, Caption, PNPDeviceId, ConfigManagerErrorCode "
                    + "from Win32_PnPEntity where PNPDeviceId like '%VID_1CBE&PID_00FF%'"))
                    foreach (ManagementObject o in query.Get())
                    {
                        Port port = new Port(o["DeviceID"].ToString(), o["Caption"].ToString(), o["PNPDeviceId"].ToString(), int.Parse(o["ConfigManagerErrorCode"].ToString()));
                        lock (lockObj)
                        {
                            // The flag is read under the lock. When the flag is set, the entry is
                            // dropped, but the loop still breaks and completion is still
                            // signalled.
                            if(UpdatePortList_flag == false)
                                ports.Add(port);
                        }
                        break; // 只需要拿一组就好，後面顯示0xD3資訊
                    }
                isCompletionB = true;
                }
                catch (Exception) { }
            });
            isCompletionB = false;
            tmpThreadB.Start();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The worker threads are neither joined nor stopped here. If either one throws, its
            // flag never becomes true and this loop ends only by the timeout.
            while (!isCompletionA || !isCompletionB)
            {
                if (sw.ElapsedMilliseconds > 20000) // timeout = 20s
                {
                    sw.Stop();
                    DfuException ex = new DfuException("WMI query timeout.");
                    throw ex;
                }
                Thread.Sleep(10);
            }
            sw.Stop();

            // With no model loaded, this filter is skipped and the fallback below copies every
            // port found.
            if (this.dfu != null)
            {
                // For any image other than E3_L, every port is listed, and the default is the
                // first one with either known VID/PID.
                if (!this.dfu.IsImgModelMatch("E3_L"))
                {
                    foreach (Port o in ports) //顯示 Prolific 舊驅動和 TMS 新驅動
                    {
                        portList.Add(o);
                        if (defaultPort == null && (o.PNPDeviceId.Contains("VID_05DD&PID_0603") || o.PNPDeviceId.Contains("VID_1CBE&PID_00FF")))
                        {
                            defaultPort = o;
                        }
                    }
                }
                else
                {
                    foreach (Port o in ports) //當更新 ASMNT 時，port name 固定 CP210x 驅動
                    {
                        // No default is picked in this branch, so the default becomes the first
                        // CP210x port when one exists.
                        if(o.PNPDeviceId.Contains("VID_10C4&PID_EA60"))
                            portList.Add(o);
                    }
                }
            }
            //portList 為空
            if (portList.Count == 0)
            {
                // This fallback runs when filtering kept nothing. For example, an E3_L image with
                // no VID_10C4&PID_EA60 device still shows every enumerated port.
                foreach (Port o in ports)
                {
                    portList.Add(o);
                }
            }
            //defaultPort 為空 且 portList 至少有一個
            if (defaultPort == null && portList.Count > 0)
            {
                // Used when no known VID/PID matched, or in the E3_L branch.
                defaultPort = portList.First();
            }
            return defaultPort;
        }
        /// <summary>
        /// Errors are reported through ShowErrorMessageBox instead of being thrown. SelectedPort is
        /// replaced by the result, which may be null.
        /// </summary>
        public void RefreshPortList()
        {
            if (this.open_flag == false)
                return;
            try
            {
                this.SelectedPort = this.UpdatePortList(ref this.portList);
            }
            catch (Exception ex)
            {
                this.ShowErrorMessageBox(ex);
            }
        }
        /// <summary>
        /// The extension is upper-cased, so "e3" selects UpgraderE3, and any unknown value falls
        /// back to UpgraderB3. No handlers are attached here; LoadImgFile attaches them, so it must
        /// be called after this method.
        /// </summary>
        public DfuModel CreateDfuModel(string _fileExt)
        {
            string fileExt = _fileExt.ToUpper();
            switch (fileExt)
            {
                case "B3":
                    this.dfu = new UpgraderB3();
                    break;
                case "A3":
                    this.dfu = new UpgraderA3();
                    break;
                case "V3":
                    this.dfu = new UpgraderV3();
                    break;
                case "H3":
                    this.dfu = new UpgraderH3();
                    break;
                case "E3":
                    this.IsE3Model = true;
                    this.dfu = new UpgraderE3();
                    break;
                case "BANDING":
                    this.IsE3Model = true;
                    this.dfu = new UpgraderBandingMachine();
                    break;
                default:
                    this.dfu = new UpgraderB3();
                    break;
            }

            return this.dfu;
        }
        public void LoadImgFile(string filePath)
        {
            if (this.dfu != null)
            {
                // Loads the image through the model and shows its checksum as eight hex digits.
                this.ImgCheckSum = this.dfu.LoadImgFile(filePath).ToString("X8");
                this.dfu.PropertyChanged += this.Dfu_PropertyChanged;
                this.dfu.Comm.SetConnectorInvoked += this.Comm_SetConnectorInvoked;
                this.PropertyChanged += MainController_PropertyChanged;

                // The list is refreshed only if open_flag is already true.
                this.RefreshPortList();
                if (this.SelectedPort == null && this.PortList.Count > 0)
                    this.SelectedPort = this.PortList[0];
            }
        }
        /// <summary>
        /// Clears the detail text synchronously with Invoke so that "&gt;&gt; Exit" left from an
        /// earlier run cannot make ShowErrorMessageBox treat a new failure as success. Only the
        /// five listed exception types are reported; any other type leaves the method.
        /// </summary>
        public void StartUpgrade()
        {            
            try
            {
                //Clear DetailText
                if (this.dispatcher != null) this.dispatcher.Invoke(new Action(() => this.DetailText = ""));
                else this.DetailText = "";

                bool isTiBootUsb = false;
                // A false result means the user declined a prompt, so the port is not opened.
                if (this.IdentifySelectedPort(ref isTiBootUsb))
                {
                    this.dfu.Comm.Open();
                    // isTiBootUsb is true for a USB connector, or for a COM port that is not the
                    // VID_05DD&PID_0603 device on an image other than E3_L.
                    this.dfu.StartUpgrade(isTiBootUsb);

                    // The success box is posted with BeginInvoke, so this method returns without
                    // waiting for the user. With no dispatcher, no message is shown.
                    if(this.dispatcher != null)
                    {
                        this.dispatcher.BeginInvoke(new Action(() => 
                        {
                            MessageBox.Show("Update OK", "Tip", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            this.ProgressValue = 0;
                            this.ProgressItemName = "";
                        }));
                    }
                }
            }
            catch (DfuException ex)
            { 
                this.ShowErrorMessageBox(ex);
            }
            catch (TimeoutException ex)
            {
                this.ShowErrorMessageBox(ex);
            }
            catch (IOException ex)
            {
                this.ShowErrorMessageBox(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                this.ShowErrorMessageBox(ex);
            }
            catch (InvalidOperationException ex)
            {
                this.ShowErrorMessageBox(ex);
            }
            finally
            {
                try
                {
                    // Runs even when IdentifySelectedPort returned false. Errors from Close are
                    // ignored so that they cannot replace the exception already reported.
                    this.dfu.Comm.Close();
                }
                catch { }          
            }
        }
        /// <summary>
        /// Follows the same identify, open and run steps as StartUpgrade, but shows Pass or Fail
        /// from the model's StartVerify result and has no finally block.
        /// </summary>
        public void StartVerify()
        {
            try
            {
                //Clear DetailText
                if (this.dispatcher != null) this.dispatcher.Invoke(new Action(() => this.DetailText = ""));
                else this.DetailText = "";

                bool isTiBootUsb = false;
                if (this.IdentifySelectedPort(ref isTiBootUsb))
                {
                    // Refuses to verify when isTiBootUsb is false and the image is not E3_L, as
                    // with a VID_05DD&PID_0603 COM port and a B3 image. With an E3_L image,
                    // IdentifySelectedPort leaves isTiBootUsb false, so verify goes ahead.
                    if (!isTiBootUsb == true && !this.dfu.IsImgModelMatch("E3_L"))  //E3-L 需要 Verify
                    {
                        if(this.dispatcher != null)
                        {
                            this.dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBox.Show("\"Verify\" function can\'t supported on this COM port.", "Tip", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                this.ProgressValue = 0;
                                this.ProgressItemName = "";
                            }));
                        }    
                        // Returns before the port is opened. With no dispatcher, this refusal
                        // shows no message at all.
                        return;
                    }

                    this.dfu.Comm.Open();
                    bool isPass = this.dfu.StartVerify();

                    if (this.dispatcher != null)
                    {
                        this.dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (isPass)
                                MessageBox.Show("Pass", "Tip", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            else
                                MessageBox.Show("Fail", "Tip", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            this.ProgressValue = 0;
                            this.ProgressItemName = "";
                        }));
                    }
                }
            }
            catch (DfuException ex)
            {
                this.ShowErrorMessageBox(ex);
            }
            catch (TimeoutException ex)
            {
                this.ShowErrorMessageBox(ex);
            }
            catch (IOException ex)
            {
                this.ShowErrorMessageBox(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                this.ShowErrorMessageBox(ex);
            }
            catch (InvalidOperationException ex)
            {
                this.ShowErrorMessageBox(ex);
            }
        }
        /// <summary>
        /// Requires a non-null SelectedPort and a model loaded. It checks the port against a fresh
        /// listing by PNPDeviceId and installs the matching connector on dfu.Comm. It returns false
        /// only when a prompt ends the run, and throws DfuException when the port has vanished.
        /// </summary>
        private bool IdentifySelectedPort(ref bool isTiBootUsb)
        {
            bool isAbort = false;
            isTiBootUsb = false;

            if (this.SelectedPort == null)
                throw new DfuException(string.Format("COM port cannot be null."));
            
            // A separate list is used so that the bound PortList is not cleared during the check.
            BindingList<Port> tmpPortList = new BindingList<Port>();
            Port tmpPort = this.UpdatePortList(ref tmpPortList);
            bool _exist = false;
            foreach (Port port in tmpPortList)
            {
                if (this.SelectedPort.PNPDeviceId == port.PNPDeviceId)
                {
                    _exist = true;
                    break;
                }
            }
            if (!_exist)
            {
                if (this.dispatcher != null)
                    this.dispatcher.Invoke(new Action(() => IsUnknownPort = true));
                DfuException ex = new DfuException(string.Format("{0} does not exist.", this.SelectedPort.Caption));
                // Source is replaced with listing diagnostics, which ShowErrorMessageBox writes to
                // the output file in headless mode.
                ex.Source = string.Format(
                    "tmpPort = {0}{1}tmpPortList = {2}"
                    , tmpPort == null ? "null" : tmpPort.PNPDeviceId
                    , Environment.NewLine
                    , tmpPortList.Count == 0 ? "null" : string.Concat(tmpPortList.Select(o => ((o == null ? "null" : o.PNPDeviceId + "\r\n")))));
                throw ex;
            }

            // A COM name in Id marks a Win32_SerialPort entry; the PnP bootloader entry has a
            // device path instead and takes the USB branch.
            if (this.selectedPort.Id.Contains("COM"))
            {
                // Any existing connection is closed before its connector is replaced.
                if (this.dfu.Comm.Connector != null)
                    this.dfu.Comm.Close();

                // 若非prolific旧驱动 且非E3_L 先询问user且需选按钮确定“是”，继续run，选按钮“否”，return
                if (!Regex.Match(this.selectedPort.PNPDeviceId, "VID_05DD&PID_0603").Success && !this.dfu.IsImgModelMatch("E3_L"))
                {
                    // Set before the prompt. With no dispatcher there is no prompt and isAbort
                    // stays false, so the run continues on the unknown port.
                    isTiBootUsb = true;
                    if (this.dispatcher != null)
                    {
                        this.dispatcher.Invoke(new Action(() =>
                        {
                            if (MessageBox.Show(string.Format("Unknown comport.\r\n{0}\r\nDo you keep running ?", this.selectedPort.Caption), "Tip",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            {
                                isAbort = true;
                            }
                        }));
                    }
                    if (isAbort)
                        return false;
                }
                // Opens serial communication on the port's COM name at 38400.
                this.dfu.Comm.Connector = new SerialConnector(38400, this.selectedPort.Id);
            }
            else
            {
                // Reads four hex digits after VID_ and after PID_; for example,
                // "USB\VID_1CBE&PID_00FF\..." gives vid 0x1CBE and pid 0x00FF. If the tag is
                // missing, the match is empty and ushort.Parse throws FormatException, which is
                // not one of the types StartUpgrade and StartVerify catch.
                ushort vid = ushort.Parse(Regex.Match(this.selectedPort.Id, @"(?<=VID_)\w{4}").Value, System.Globalization.NumberStyles.HexNumber);
                ushort pid = ushort.Parse(Regex.Match(this.selectedPort.Id, @"(?<=PID_)\w{4}").Value, System.Globalization.NumberStyles.HexNumber);
                
                if (this.dfu.Comm.Connector != null)
                    this.dfu.Comm.Close();

                this.dfu.Comm.Connector = new UsbConnector(vid, pid, GUID_DEVINTERFACE_A3_BOOT_BULK, "A3_BULK", "");
                isTiBootUsb = true;
                
                // parse DSP type
                foreach (ManagementObject o in (new ManagementObjectSearcher(null, "SELECT * FROM Win32_PnPEntity")).Get().OfType<ManagementObject>())
                {
                    string deviceName = o["Name"] as string;
                    if (deviceName == null)
                        continue;

                    if (deviceName.ToString() != "Stellaris Device Firmware Upgrade")
                        continue;

                    string[] names = { "DEVPKEY_Device_BusReportedDeviceDesc" };
                    object[] param = { names, null };
                    // GetDeviceProperties fills param[1] with the array of property results that
                    // is read next.
                    o.InvokeMethod("GetDeviceProperties", param);

                    ManagementBaseObject[] results = (ManagementBaseObject[])param[1];
                    if (results.Length == 0)
                        continue;
                    PropertyData dataProperty = results[0].Properties.OfType<PropertyData>().FirstOrDefault(p => p.Name == "Data");
                    if (dataProperty != null)
                    {
                        Console.WriteLine(dataProperty.Value);
                        if (dataProperty.Value.ToString() == "TMS320F2838x USB Boot Loader")
                        {
                            this.dfu.DriveDSPType = 1; //2838
                        }
                        else
                        {
                            this.dfu.DriveDSPType = 0; //arm
                        }
                    }
                }

            }
            // A nonzero Windows device problem code is looked up as a resource key; code 28, for
            // example, reads "ConfigManagerErrorCode_28", and GetString gives null when the key is
            // absent. The dialog has only OK, so with a dispatcher the run always stops; without
            // one it continues. The connector has already been replaced by this point.
            if (this.selectedPort.ConfigManagerErrorCode != 0)
            {
                if (this.dispatcher != null)
                {
                    ResourceManager rm = new ResourceManager("RalleTix.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());
                    string resVal = rm.GetString(string.Format("ConfigManagerErrorCode_{0}", this.selectedPort.ConfigManagerErrorCode));
                    this.dispatcher.Invoke(new Action(() =>
                    {
                        DialogResult msg = MessageBox.Show(
                            string.Format("ConfigManagerErrorCode : {0}\r\n{1}", this.selectedPort.ConfigManagerErrorCode, resVal),
                            "Tip", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        if (msg == DialogResult.OK)
                        {
                            isAbort = true;
                        }
                    }));
                }
                if (isAbort)
                    return false;
            }
            return true;
        }
        
        /// <summary>
        /// In headless mode, "Pass" is written when DetailText contains "&gt;&gt; Exit" despite the
        /// exception, otherwise "Fail" with the exception, its Source and the log. In GUI mode, the
        /// error is suppressed after "&gt;&gt; Exit". Holding Shift when OK is clicked also shows
        /// ex.ToString().
        /// </summary>
        private void ShowErrorMessageBox(Exception ex)
        {
            if (this.dispatcher == null) // 無GUI模式
            {
                if (Regex.Match(this.DetailText, ">> Exit").Success)
                {
                    File.WriteAllText(Program.OutputFilePath, "Pass" + Environment.NewLine + this.DetailText);
                }
                else
                {
                    File.WriteAllText(Program.OutputFilePath, "Fail" + Environment.NewLine + ex.ToString() + Environment.NewLine
                        + ex.Source + Environment.NewLine + this.DetailText);
                }
            }
            else
            {
                if (!Regex.Match(this.DetailText, ">> Exit").Success) //若更新成功就不需要再顯示error訊息了
                {
                    this.dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error)
                        == DialogResult.OK && Control.ModifierKeys == Keys.Shift) // show detailed
                            MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }    
            }
        }
        /// <summary>
        /// A null port, or any PNPDeviceId without the two known VID/PID ids, marks the port as
        /// unknown.
        /// </summary>
        public void UpdateIsKnownPort(Port port)
        {
            if (port != null && (port.PNPDeviceId.Contains("VID_05DD&PID_0603") || port.PNPDeviceId.Contains("VID_1CBE&PID_00FF")))
            {
                this.IsUnknownPort = false;
            }
            else
            {
                this.IsUnknownPort = true;
            }
        }
        public void ResetAsdaUsbDevice()
        {
            // Passes the "Ports" class and the VID_05DD&PID_0603 id to DeviceHelper.ResetDevice.
            DeviceHelper.ResetDevice("Ports", @"VID_05DD&PID_0603");
        }
        /// <summary>
        /// Each posted lambda reads the model's property when it runs, not when the event fired, so
        /// quick successive changes may all show the latest value.
        /// </summary>
        private void Dfu_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DfuModel dfu = (DfuModel)sender;

            // (if in other thread, use dispatcher in this event, dispatch in controller not in GUI.)
            if (e.PropertyName == PropertyHelper.GetPropertyName(() => dfu.ProgressItemName))
            {
                if (this.dispatcher != null)
                    this.dispatcher.BeginInvoke(new Action(() => this.ProgressItemName = dfu.ProgressItemName));
                else
                    this.ProgressItemName = dfu.ProgressItemName;
            }
            else if (e.PropertyName == PropertyHelper.GetPropertyName(() => dfu.ProgressValue))
            {
                if (this.dispatcher != null)
                    this.dispatcher.BeginInvoke(new Action(() => this.ProgressValue = dfu.ProgressValue));
                else
                    this.ProgressValue = dfu.ProgressValue;
            }
            else if (e.PropertyName == PropertyHelper.GetPropertyName(() => dfu.DetailText))
            {
                if (this.dispatcher != null)
                    this.dispatcher.BeginInvoke(new Action(() => this.DetailText = dfu.DetailText));
                else
                    this.DetailText = dfu.DetailText;
            }
        }

        /// <summary>
        /// Handles only the Comport type. It closes the link, logs timing when a Stopwatch is
        /// passed and waits 200 ms, then lists the ports up to six times at 500 ms intervals until
        /// the VID_05DD&amp;PID_0603 device appears. It then opens a serial connector on that
        /// device. Retry prompts restart either loop; Cancel, or any failure with no dispatcher,
        /// throws DfuException.
        /// </summary>
        private void Comm_SetConnectorInvoked(object sender, DfuConnectorEventArgs e)
        {
            DfuComm comm = sender as DfuComm;
            BindingList<Port> tmpPortList = new BindingList<Port>();
            Port tmpPort = null;
            // If the chosen port is already that device, the search loop below is skipped.
            if (this.SelectedPort != null && this.SelectedPort.PNPDeviceId.Contains("VID_05DD&PID_0603"))
                tmpPort = this.SelectedPort;

            switch (e.Type)
            {
                case DfuConnectorType.Comport:
                    int count = 0;
                    Stopwatch sw = null;
                    if (e.Object != null && e.Object is Stopwatch)
                        sw = e.Object as Stopwatch;

                    // The timing is written around Close, for example "## cmd > ( 120ms ) >
                    // comm.Close > ( 135ms )".
                    if (sw != null)
                        this.dfu.DetailText += string.Format("## cmd > ( {0}ms ) > comm.Close ", sw.ElapsedMilliseconds);
                    this.dfu.Comm.Close();

                    if(sw != null)
                    {
                        sw.Stop();
                        this.dfu.DetailText += string.Format("> ( {0}ms )\r\n", sw.ElapsedMilliseconds);
                    }

                    Thread.Sleep(200);
                    try
                    {
                    while (true)
                    {
                        while ((tmpPort == null || !Regex.Match(tmpPort.PNPDeviceId, "VID_05DD&PID_0603").Success) && count < 6)
                        {
                            Thread.Sleep(500);
                            // Set before enumerating so that UpdatePortList leaves out the USB
                            // bootloader entry. It is cleared when the search ends, whether it
                            // succeeds or throws.
                            this.UpdatePortList_flag = true;
                            // With the flag set, the PnP entry is left out. If no known id is
                            // found, UpdatePortList still returns the first port, which fails the
                            // regex test, so the loop keeps trying until count reaches 6.
                            tmpPort = this.UpdatePortList(ref tmpPortList);
                            count++;
                        }
                        if (tmpPort != null && Regex.Match(tmpPort.PNPDeviceId, "VID_05DD&PID_0603").Success)
                        {
                            this.UpdatePortList_flag = false;
                            break;
                        }
                        else
                        {
                            if (this.dispatcher != null)
                            {
                                this.dispatcher.Invoke(new Action(() =>
                                {
                                    // show error message
                                    if (MessageBox.Show("The device \"ASDA-USB (VID_05DD&PID_0603)\" can not found.", "Tip", MessageBoxButtons.RetryCancel,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                                    {
                                        // Control.Invoke passes this exception back to the calling
                                        // thread, where the finally block clears the flag.
                                        throw new DfuException("COM port enumeration fail.");
                                    }
                                }));
                                // Retry restarts the search with another six attempts.
                                count = 0;
                                tmpPort = null;
                            }
                            else
                            {
                                throw new DfuException("COM port enumeration fail.");
                            }
                        }
                    }
                    }
                    finally
                    {
                        this.UpdatePortList_flag = false;
                    }

                    count = 0;
                    while (true)
                    {
                        try
                        {
                            // tmpPort is non-null here, because the search above exits only with a
                            // match. A new connector is built on each attempt.
                            comm.Connector = new SerialConnector(38400, tmpPort.Id);
                            comm.Open();
                            break;
                        }
                        catch (Exception ex)
                        {
                            // count++ compares the old value, so the first seven failures only
                            // wait 500 ms and the eighth consecutive failure brings up the prompt.
                            if (count++ > 6)
                            {
                                if (this.dispatcher != null)
                                {
                                    this.dispatcher.Invoke(new Action(() =>
                                    {
                                        // show error message
                                        if (MessageBox.Show("The device \"ASDA-USB (VID_05DD&PID_0603)\" can not open.", "Tip", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                                        {
                                            throw new DfuException(ex.Message.ToString());
                                        }
                                    }));
                                    count = 0;
                                }
                                else
                                    throw new DfuException(ex.Message.ToString());
                            }
                            Thread.Sleep(500);
                        }
                    }
                    // Leaves the switch once the port is open.
                    break;
                case DfuConnectorType.UsbBulk:
                default:
                    // UsbBulk and any other connector type are not handled and throw here.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reacts only to SelectedPort changes, keeping IsUnknownPort in step with the current
        /// selection.
        /// </summary>
        private void MainController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == PropertyHelper.GetPropertyName(() => this.SelectedPort))
            {
                this.UpdateIsKnownPort(this.SelectedPort);
            }
        }
    }
}
