/*
 * Links a project tree node to an external servo-setting executable. The constructor finds the
 * executable through a registry path. A double-click on the node either starts the program or
 * brings its window to the front, and the class keeps the process ID it started. Numeric window
 * messages go both ways through AppHandler: outgoing actions are addressed by window title, and
 * incoming ones are filtered by that process ID. A launch with parameters first writes
 * DiaInvoke.xml, which holds the language, parent process, device type, communication setup and a
 * connection flag. That file is rewritten, and the program notified, whenever the communication
 * setup view closes. AppendTreeNode must run before any launch or message, because it sets the
 * tree node that every title and device name comes from.
 */
using PelreLin.DranoVel.Solradex.Function.Communication;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.WinOS;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Product.Function.ASDASoft;
using System.Drawing.Imaging;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Solradex.Function.ASDASoft
{
    /// <summary>
    /// Process ID, connection flag, timer and tree node are instance state, so each device resource
    /// gets its own tracked copy of the external program.
    /// </summary>
    public class SolradexASDASoft : SolradexNodeBase, IDisposable, IASDASoft
    {
        #region Constant

        /// <summary>
        /// Becomes the tree node's Key in AppendTreeNode.
        /// </summary>
        public const string NODE_NAME = @"MOT_SERVO_SETTING";
        /// <summary>
        /// Start of the external program's window title, which is used to find its window. For a
        /// device node shown as "Drive1", the title is "Servo Setting - Drive1".
        /// </summary>
        public const string SOLRADEX_PREFIX = @"Servo Setting";
        /// <summary>
        /// File name for GenerateDeviceCommunicationIniFile, which is a separate writer from the
        /// DiaInvoke.xml path.
        /// </summary>
        private const string ComminfoFileName = @"Comminfo.xml";
        private const string DiaInvokeFileName = @"DiaInvoke.xml";
        private const string DESIGNER_ASDASoft_TEMPSPACE = @"UserDataTemp_ASDASoft";
        /// <summary>
        /// Passed as the second argument of AppHandler.SendMessageToApplication on every outgoing
        /// message.
        /// </summary>
        private const uint WM_AppID = 1;
        /// <summary>
        /// The Send codes below are the action values given to SendMessageToAsdaSoft. The Rcv codes
        /// are the wPara values handled in GetASDASoftMessage.
        /// </summary>
        private const int Designer_Send_None = 0;
        private const int Designer_Send_CommChange = 1;
        private const int Designer_Rcv_CommChange = 2;
        private const int Designer_Rcv_ASDASoftClose = 3;
        private const int Designer_Send_BringToFront = 4;
        #endregion Constant

        #region internel filed

        private ITreeNodeItem ASDASoftNode;
        private Timer AutoBringAppToFrontTimer;
        /// <summary>
        /// Timer interval in milliseconds, so the bring-to-front retry runs about two seconds after
        /// a start.
        /// </summary>
        private const int ExecuteTime = 2000;
        /// <summary>
        /// Topmost ancestor of the node passed to AppendTreeNode. Its layer display name supplies
        /// both the window title and the DeviceName written to the XML.
        /// </summary>
        private ITreeNodeItem deviceTreeNode;
        /// <summary>
        /// Written into the XML as IsConnected 1 or 0. RunASDASoft sets it to true just before it
        /// disconnects, so the external program learns that the device had been connected.
        /// </summary>
        private bool VerifyDeviceResult;

        //定義ASDASoft傳入參數


        //BribeLor之Caption
        private string DesignerCaption;
        /// <summary>
        /// Only the constructor assigns it, so its value is the empty string when the temp folder
        /// path is built.
        /// </summary>
        private string DesignerDeviceDir;
        /// <summary>
        /// Folder that DiaInvoke.xml is written to. It starts empty and is recomputed only when a
        /// new process is started.
        /// </summary>
        private string DesignerDevTempDir;
        private string DeviceName;
        private string CurrentModelClass;
        private string CurrentModelName;
        private string MotorType;
        private string LanguageID;
        /// <summary>
        /// Current process ID as text, written to DiaInvoke.xml as ParentProcessID.
        /// </summary>
        private string BribeLorProcessID;
        private string ModelGUID;

        #endregion internel filed

        /// <summary>
        /// Fills in defaults from the device resource, resolves the executable path, and subscribes
        /// to the program's messages and to communication events. Dispose undoes only the message
        /// subscription.
        /// </summary>
        public SolradexASDASoft(ISolradexResource deviceResource)
            : base(deviceResource)
        {
            DesignerCaption = string.Empty;
            DesignerDeviceDir = string.Empty;
            DesignerDevTempDir = string.Empty;
            DeviceName = string.Empty;
            CurrentModelClass = deviceResource.DeviceDescription.Product.ProdSeries;
            CurrentModelName = deviceResource.DeviceDescription.Product.ProdType;
            MotorType = @"Rotary";
            // LCID as a decimal string; for example, an en-US culture gives "1033".
            LanguageID = UIFrameworkManager.LanguageManager.CurrentCulture.LCID.ToString();
            Process cp = Process.GetCurrentProcess();
            BribeLorProcessID = cp.Id.ToString();
            ModelGUID = deviceResource.Device.ID.ToString();

            // Every message the external program sends to AppHandler reaches GetASDASoftMessage.
            // Dispose removes this handler.
            Caliburn.Micro.IoC.Get<AppHandler>().onReceive_ASDASoft_Message += GetASDASoftMessage;
            //第二種方式(X86)
            string file_path_name = string.Empty;
            // Reads the install folder from the 64-bit registry key first and falls back to the
            // 32-bit key when that returns null. It then appends the fixed relative path to
            // ASDA_Soft.exe. If both keys are missing, Path.Combine receives null and throws.
            file_path_name = Path.Combine((string)(Registry.GetValue(ResourcePath.REGISTRY_DEVICEDATA_PATH_64, ResourcePath.DIASTUDIO_COMMON_PATH_REG_KEY, null) ?? (string)Registry.GetValue(ResourcePath.REGISTRY_DEVICEDATA_PATH_32, ResourcePath.DIASTUDIO_COMMON_PATH_REG_KEY, null)), @"BribeLor", @"ProductModule\SOLRADEX_Module\Software\ServoSetting\ASDA_Soft.exe");
            ASDASoft_File_Path_Name = file_path_name;
            // -1 means no process is being tracked. IsAsdaSoftAlive and the close message depend
            // on this value.
            ASDASoftProcessID = -1;

            // Only a SolradexCommunication raises these events. With any other communication type,
            // VerifyDeviceResult stays false and the setup view never triggers an XML update.
            if (deviceReource != null && deviceReource.Communication != null && this.SolradexResource.Communication is SolradexCommunication)     
            {
                (this.SolradexResource.Communication as SolradexCommunication).VerifyResultChanged += Communication_VerifyResultChanged;
                (this.SolradexResource.Communication as SolradexCommunication).OnSetupViewCloseEvent += Communication_CommSetFormClose;
            }
            VerifyDeviceResult = false;
        }

        #region Solradex Devcie Info

        /// <summary>
        /// Both properties return the same base-class resource, exposed under two interfaces.
        /// </summary>
        internal ISolradexResource SolradexResource
        {
            get { return deviceReource; }
        }

        public ISolradexDeviceInfo DeviceInfo
        {
            get { return deviceReource; }
        }

        #endregion Solradex Devcie Info

        public String ASDASoft_File_Path_Name { get; set; }
        public String ASDASoft_TitleName { get; set; }
        public Int32 ASDASoftProcessID { get; set; }
        /// <summary>
        /// Stored right after Process.Start. MainWindowHandle is IntPtr.Zero if the new process has
        /// not created its window yet.
        /// </summary>
        public IntPtr ASDASoftProcesshWnd { get; set; }


        #region SolradexNodeBase

        /// <summary>
        /// Must run before any launch. It sets deviceTreeNode, which GetASDASoftTitle,
        /// GetASDADeviceTreeNodeName and the rename lock all use.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            deviceTreeNode = GetDeviceNode(sourceNode);
            ASDASoftNode = sourceNode;
            ASDASoftNode.Key = NODE_NAME;
            ASDASoftNode.Glyph = new BitmapImage(new Uri("/PelreLin.DIAStudio.PI;component/Resources/Images/Motion/MOT_ServoSet.ico", UriKind.Relative));

            // The double-click refuses to start the program while the oscilloscope view is shown.
            // Otherwise it uses the launch path that passes no arguments.
            ASDASoftNode.DoubleClick += () =>
            {
                //檢查是否Joging Scope為開啟狀態
                if (this.SolradexResource.Oscilloscope != null && this.SolradexResource.Oscilloscope.IsShowView == true)
                {
                    string caption = UIFrameworkManager.LanguageManager.GetString("MOT_CLOSE_SCOPE");
                    string titleBar = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                    MessageBoxService.Show(caption, titleBar, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, default(ButtonType));
                }
                else
                {
                    // RunASDASoft_WithoutPara returns false only when the executable is missing,
                    // after showing its own not-installed message. The user then sees a second,
                    // startup-failed message.
                    if (!RunASDASoft_WithoutPara(ASDASoft_File_Path_Name))
                    {
                        string message = UIFrameworkManager.LanguageManager.GetString("MOT_ASDASoft_STARTUP_FAILED");
                        string titleBar = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                        MessageBoxService.Show(message, titleBar, "", MessageBoxButton.OK, MessageBoxImage.Error, default(ButtonType));
                    }
                }
            };
        }

        /// <summary>
        /// Climbs ParentNode links until none is left. A node with no parent is returned unchanged.
        /// </summary>
        private ITreeNodeItem GetDeviceNode(ITreeNodeItem node)
        {
            while (node.ParentNode != null)
            {
                node = node.ParentNode;
            }

            return node;
        }
        #endregion SolradexNodeBase

        #region Function

        /// <summary>
        /// Launches the program with arguments and a freshly written DiaInvoke.xml. If the tracked
        /// process is still running, it brings that window forward instead. It returns false only
        /// when the executable is missing or the XML cannot be built.
        /// </summary>
        private bool RunASDASoft(string file_path_name)
        {
            if (File.Exists(file_path_name))
            {
                Process pr;
                // This caption is passed to the program in the argument string.
                DesignerCaption = UIFrameworkManager.MainWindow.Title;

                //Check Length
                if (GenerateDiaInvokeXml(DesignerDevTempDir, DiaInvokeFileName) == false)
                {
                    string message = UIFrameworkManager.LanguageManager.GetString("MOT_ASDASoft_STARTUP_PARA_WRONG");
                    string titleBar = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                    MessageBoxService.Show(message, titleBar, "", MessageBoxButton.OK, MessageBoxImage.Error, default(ButtonType));
                    return (false);
                }

                //檢查是否已經存在Process中
                pr = AppHandler.Instance().IsApplicationLaunchedByProcessID(ASDASoftProcessID);
                // A non-null process means the tracked ID is still running. Its window is raised
                // by title, and the BringToFront code lets the program react as well.
                if (pr != null)
                {
                    // 已經開啟Process
                    TaskManager.BringApplicationToFrontByAppTitle(GetASDASoftTitle());

                    //通知ASDASoft TO Front
                    SendMessageToAsdaSoft(Designer_Send_BringToFront);
                }
                else
                {
                    //尚未開啟ASDASoft
                    if (this.SolradexResource.Communication is SolradexCommunication &&
                        (this.SolradexResource.Communication as SolradexCommunication).IsConnected)
                    {
                        //斷線, 更新Comminfo.xml
                        this.SolradexResource.Communication.Disconnect();
                        // Before disconnecting, the link is marked as having been connected, so
                        // the rewritten XML says IsConnected 1. Communication_VerifyResultChanged
                        // leaves the flag alone while the program is alive. A failed rewrite
                        // aborts the launch after the device has already been disconnected.
                        VerifyDeviceResult = true;

                        //Update DiaInvoke
                        if (GenerateDiaInvokeXml(DesignerDevTempDir, DiaInvokeFileName) == false)
                        {
                            string message = UIFrameworkManager.LanguageManager.GetString("MOT_ASDASoft_STARTUP_PARA_WRONG");
                            string titleBar = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                            MessageBoxService.Show(message, titleBar, "", MessageBoxButton.OK, MessageBoxImage.Error, default(ButtonType));
                            return (false);
                        }
                    }

                    //啟動ASDASoft
                    ProcessStartInfo by_ProcessInfo = new ProcessStartInfo { UseShellExecute = false };
                    // Only the file name goes to FileName. The current directory is switched to
                    // the executable's folder until just after Process.Start, so the bare name
                    // resolves there, and the previous directory is restored afterwards.
                    by_ProcessInfo.WorkingDirectory = Path.GetDirectoryName(file_path_name);
                    by_ProcessInfo.FileName = Path.GetFileName(file_path_name);

                    string workingDir = Environment.CurrentDirectory;
                    Environment.CurrentDirectory = by_ProcessInfo.WorkingDirectory;

                
                    // With an empty DesignerDeviceDir and DeviceName "Drive1", this gives
                    // "\Drive1\Tmp".
                    DesignerDevTempDir = DesignerDeviceDir + @"\" + DeviceName + @"\Tmp";
                    CurrentModelClass = this.SolradexResource.Device.DeviceDescription.Product.ProdSeries;
                    CurrentModelName = this.SolradexResource.Device.DeviceDescription.Product.ProdType;
                    LanguageID = UIFrameworkManager.LanguageManager.CurrentCulture.LCID.ToString();
                    // For example:
                    // "[BribeLor]|DesignerCaption=T|DesignerProjectDriverDir=|DesignerProjectDriverTmpDir=\Drive1\Tmp|".
                    by_ProcessInfo.Arguments = GenerateArgementFormat(DesignerCaption, DesignerDeviceDir, DesignerDevTempDir);
                    pr = Process.Start(by_ProcessInfo);
                    // Process.Start can return null. In that case the old process ID, which is -1
                    // here, stays in place, yet the method still returns true.
                    if (pr != null)
                    {
                        ASDASoftProcessID = pr.Id;
                        ASDASoftProcesshWnd = pr.MainWindowHandle;
                    }
                    Environment.CurrentDirectory = workingDir;

                    //Auto bring ASDASoft when start up
                    if (AutoBringAppToFrontTimer == null)
                    {
                        // The timer is created once and reused for later launches.
                        AutoBringAppToFrontTimer = new Timer();
                    }

                    // Disabling and then enabling restarts the two-second countdown. The tick
                    // handler turns the timer off, so each start causes a single tick.
                    AutoBringAppToFrontTimer.Enabled = false;
                    AutoBringAppToFrontTimer.Interval = ExecuteTime;
                    AutoBringAppToFrontTimer.Tick += AutoBringAppToFrontTimer_Tick;
                    AutoBringAppToFrontTimer.Enabled = true;

                    // Renaming the device is locked while the program runs, because the window
                    // title comes from the node's display name. The close message unlocks it.
                    deviceTreeNode.IsEnableRename = false;
                }

                return true;
            }
            else
            {
                string message = UIFrameworkManager.LanguageManager.GetString("MOT_ASDASoft_NOT_INSTALL");
                string titleBar = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                MessageBoxService.Show(message, titleBar, "", MessageBoxButton.OK, MessageBoxImage.Error, default(ButtonType));
                return false;
            }
        }

        /// <summary>
        /// Same start or bring-to-front flow as RunASDASoft, but it writes no DiaInvoke.xml, does
        /// not disconnect the device, and passes no arguments.
        /// </summary>
        private bool RunASDASoft_WithoutPara(string file_path_name)
        {
            string message;
            string titlebar;
            if (File.Exists(file_path_name))
            {
                Process pr;
                DesignerCaption = UIFrameworkManager.MainWindow.Title;

                //檢查是否已經存在Process中
                pr = AppHandler.Instance().IsApplicationLaunchedByProcessID(ASDASoftProcessID);

                if (pr != null)
                {
                    // 已經開啟Process
                    TaskManager.BringApplicationToFrontByAppTitle(GetASDASoftTitle());

                    //通知ASDASoft TO Front
                    SendMessageToAsdaSoft(Designer_Send_BringToFront);
                }
                else
                {               
                    //啟動ASDASoft
                    ProcessStartInfo by_ProcessInfo = new ProcessStartInfo { UseShellExecute = false };
                    by_ProcessInfo.WorkingDirectory = Path.GetDirectoryName(file_path_name);
                    by_ProcessInfo.FileName = Path.GetFileName(file_path_name);

                    string workingDir = Environment.CurrentDirectory;
                    Environment.CurrentDirectory = by_ProcessInfo.WorkingDirectory;


                    // The temp folder computed here is where Communication_CommSetFormClose later
                    // writes DiaInvoke.xml while the program runs.
                    DesignerDevTempDir = DesignerDeviceDir + @"\" + DeviceName + @"\Tmp";
                    CurrentModelClass = this.SolradexResource.Device.DeviceDescription.Product.ProdSeries;
                    CurrentModelName = this.SolradexResource.Device.DeviceDescription.Product.ProdType;
                    LanguageID = UIFrameworkManager.LanguageManager.CurrentCulture.LCID.ToString();
                    pr = Process.Start(by_ProcessInfo);
                    if (pr != null)
                    {
                        ASDASoftProcessID = pr.Id;
                        ASDASoftProcesshWnd = pr.MainWindowHandle;
                    }
                    Environment.CurrentDirectory = workingDir;

                    //Auto bring ASDASoft when start up
                    if (AutoBringAppToFrontTimer == null)
                    {
                        AutoBringAppToFrontTimer = new Timer();
                    }

                    AutoBringAppToFrontTimer.Enabled = false;
                    AutoBringAppToFrontTimer.Interval = ExecuteTime;
                    AutoBringAppToFrontTimer.Tick += AutoBringAppToFrontTimer_Tick;
                    AutoBringAppToFrontTimer.Enabled = true;

                    deviceTreeNode.IsEnableRename = false;
                }

                return true;
            }
            else
            {
                message = UIFrameworkManager.LanguageManager.GetString("MOT_ASDASoft_NOT_INSTALL");
                titlebar = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                MessageBoxService.Show(message, titlebar, "", MessageBoxButton.OK, MessageBoxImage.Error, default(ButtonType));
                   return false;
            }
         
        }
        /// <summary>
        /// Brings ASDASoft to the front once it has started
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoBringAppToFrontTimer_Tick(object sender, EventArgs e)
        {
            // The timer is switched off first so the bring-to-front is not repeated every two
            // seconds.
            AutoBringAppToFrontTimer.Enabled = false;
            TaskManager.BringApplicationToFrontByAppTitle(GetASDASoftTitle());
        }

        /// <summary>
        /// Keeps the text after the first " &gt; " in the node's layer display name and adds the
        /// prefix. For example, "Project &gt; Drive1" gives index 7+3=10 and length 16-10=6, so
        /// "Drive1" becomes "Servo Setting - Drive1". Without " &gt; ", IndexOf returns -1, so only
        /// the first two characters are dropped.
        /// </summary>
        private string GetASDASoftTitle()
        {
            string s = deviceTreeNode.GetTreeNodeLayerDisplayName();
            int index = s.IndexOf(" > ") + 3;
            int length = s.Length - index;
            s = s.Substring(index, length);
            s = SOLRADEX_PREFIX + @" - " + s;
            return s;
        }

        /// <summary>
        /// Same cut as GetASDASoftTitle without the prefix. "A &gt; B &gt; C" yields "B &gt; C",
        /// because only the first separator counts.
        /// </summary>
        private string GetASDADeviceTreeNodeName()
        {
            string s = deviceTreeNode.GetTreeNodeLayerDisplayName();
            int index = s.IndexOf(" > ") + 3;
            int length = s.Length - index;
            return s.Substring(index, length);
        }

       

        /// <summary>
        /// The result looks like
        /// "[BribeLor]|DesignerCaption=T|DesignerProjectDriverDir=D|DesignerProjectDriverTmpDir=D\Dev\Tmp|".
        /// Every field ends with '|', including the last.
        /// </summary>
        private string GenerateArgementFormat(string sDesignerCaption, string DefPrjFolder, string TempDir)
        {
            string arg = string.Empty;
            // The fixed header tag comes first. The values that follow are added without any
            // escaping.
            arg = "[BribeLor]" + "|";
            arg = arg + "DesignerCaption=" + sDesignerCaption + "|";
            arg = arg + "DesignerProjectDriverDir=" + DefPrjFolder + "|";
            arg = arg + "DesignerProjectDriverTmpDir=" + TempDir + "|";

            return (arg);
        }

        /// <summary>
        /// Replaces the communication info file in the given folder. The old file is deleted first,
        /// even when the communication is not a SolradexCommunication and no new file is written.
        /// </summary>
        private void GenerateDeviceCommunicationIniFile(string sDeviceFileFoler, string iniFileName)
        {
            string sComminfoFile = sDeviceFileFoler + @"\" + iniFileName;

            if (File.Exists(sComminfoFile))
            {
                File.Delete(sComminfoFile);
            }

            XDocument xd = new XDocument();
            XElement xeSolradexCommunication = new XElement("SOLRADEXCommunication");

            // Only an SolradexCommunication produces a file. Otherwise the old file is deleted and
            // nothing replaces it.
            if (this.SolradexResource.Communication is SolradexCommunication)
            {
                (this.SolradexResource.Communication as SolradexCommunication).AppendXml(xeSolradexCommunication);

                // Same connection flag as in DiaInvoke.xml, so both files report the link state
                // the same way.
                if (VerifyDeviceResult)
                {
                    XElement xeSolradexConnection = new XElement("SOLRADEX_Connection_Status", new XElement("IsConnected", 1));
                    xeSolradexCommunication.Add(xeSolradexConnection);
                }
                else
                {
                    XElement xeSolradexConnection = new XElement("SOLRADEX_Connection_Status", new XElement("IsConnected", 0));
                    xeSolradexCommunication.Add(xeSolradexConnection);
                }

                xd.Add(xeSolradexCommunication);
                xd.Save(sComminfoFile);
            }

            xd = null;
            GC.Collect();
        }

        /// <summary>
        /// Deletes any existing file first. It then builds the root element, the app settings, and
        /// a DeviceItem holding the device type, the communication setup and the connection status.
        /// Any false return leaves no file at all.
        /// </summary>
        private bool GenerateDiaInvokeXml(string sDeviceFileFoler, string iniFileName)
        {
            string filename = sDeviceFileFoler + @"\" + iniFileName;

            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            XDocument xd = new XDocument();
                                /////////////////////////////////////////////////
            XElement xeDIAInvoke = new XElement("DIAInvoke");        // Root
            xeDIAInvoke.Add(new XAttribute("Ver", "2"));        // version 2
                                /////////////////////////////////////////////////

            LanguageID = UIFrameworkManager.LanguageManager.CurrentCulture.LCID.ToString();
            // LanguageID is refreshed just before this point, so the file always carries the
            // current UI culture rather than the one captured at construction.
            XElement xeAPPSetting = new XElement("APPSetting");
            xeAPPSetting.Add(new XAttribute("LanguageID", LanguageID));
            xeAPPSetting.Add(new XAttribute("ParentProcessID", BribeLorProcessID));
            xeAPPSetting.Add(new XAttribute("DriverNodeID", "0000"));
            xeDIAInvoke.Add(xeAPPSetting);

            //Device Node Info
            DeviceName = GetASDADeviceTreeNodeName();
            // DeviceName is taken again from the tree on every call, so the name in the file
            // follows the current node display name.
            XElement xeDeviceItem = new XElement("DeviceItem");
            xeDeviceItem.Add(new XAttribute("DeviceName", DeviceName));
            xeDeviceItem.Add(new XAttribute("Action", "new"));

            CurrentModelClass = this.SolradexResource.Device.DeviceDescription.Product.ProdSeries;
            // The series needs at least two '-' parts and the type at least four. For example,
            // series "X-S2" gives SeriesName "S2", and type "A-B-C-D" gives ServoName "B-D".
            string[] tempStr = CurrentModelClass.Split('-');
            if (tempStr == null || tempStr.Length < 2)
            {
                return (false);
            }

            CurrentModelName = this.SolradexResource.Device.DeviceDescription.Product.ProdType;
            string[] tempStr1 = CurrentModelName.Split('-');
            if (tempStr1 == null || tempStr1.Length < 4)
            {
                return (false);
            }
            string sSeries = tempStr[1];
            string sServoName = tempStr1[1] + @"-" + tempStr1[3];

            XElement xeDeviceType = new XElement("DeviceType");
            xeDeviceType.Add(new XAttribute("SeriesName", sSeries));
            xeDeviceType.Add(new XAttribute("ServoName", sServoName));
            xeDeviceType.Add(new XAttribute("MotorType", MotorType));
            xeDeviceItem.Add(xeDeviceType);

            // This check comes after the device type is built, but a non-Solradex communication
            // still aborts with no file.
            if (!(this.SolradexResource.Communication is SolradexCommunication))
            {
                return (false);
            }

            SolradexCommunication solradexComm = this.SolradexResource.Communication as SolradexCommunication;

            // Mode.COM
            // PortName = COMM3 / COMM4
            if (solradexComm.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.SERIAL_PORT))
            {
                // Modbus / HCTL

                if (solradexComm.ConnectorName == CnConnectorName.CN3)
                {
                    IModbusSerialPortSetupData setupData = solradexComm.Setup.SerialPortSetup.SetupData;

                    byte byStationNumber = setupData.StationNumber;

                    XElement xeDeviceCommSetup = new XElement("DeviceCommunicationSetup");
                    xeDeviceCommSetup.Add(new XAttribute("CommType", "Modbus"));
                    xeDeviceCommSetup.Add(new XAttribute("StationNumber", byStationNumber.ToString()));

                    //ModbusSerialportSetup
                    string PortName = setupData.PortName == null ? "" : setupData.PortName;
                    
                    XElement xeModbusSerialportSetup = new XElement("ModbusSerialPortSetup");
                    xeModbusSerialportSetup.Add(new XAttribute("PortName", PortName));
                    xeModbusSerialportSetup.Add(new XAttribute("Baudrate", setupData.Baudrate.ToString()));
                    xeModbusSerialportSetup.Add(new XAttribute("Parity", setupData.Parity.ToString()));
                    xeModbusSerialportSetup.Add(new XAttribute("DataBits", setupData.DataBits.ToString()));
                    xeModbusSerialportSetup.Add(new XAttribute("StopBits", setupData.StopBits.ToString()));
                    xeModbusSerialportSetup.Add(new XAttribute("Protocol", setupData.Protocol.ToString()));

                    xeDeviceCommSetup.Add(xeModbusSerialportSetup);
                    xeDeviceItem.Add(xeDeviceCommSetup);
                }
                else if (solradexComm.ConnectorName == CnConnectorName.CN4)
                {
                    IModbusSerialPortSetupData setupData = solradexComm.Setup.SerialPortSetup.SetupData;
                    byte byStationNumber = setupData.StationNumber;

                    XElement xeDeviceCommSetup = new XElement("DeviceCommunicationSetup");
                    xeDeviceCommSetup.Add(new XAttribute("CommType", "HCTL"));
                    xeDeviceCommSetup.Add(new XAttribute("StationNumber", byStationNumber.ToString()));

                    //ModbusSerialportSetup
                    string PortName = setupData.PortName == null ? "" : setupData.PortName;
                    XElement xeModbusSerialportSetup = new XElement("ModbusSerialPortSetup");
                    xeModbusSerialportSetup.Add(new XAttribute("PortName", PortName));

                    xeDeviceCommSetup.Add(xeModbusSerialportSetup);
                    xeDeviceItem.Add(xeDeviceCommSetup);
                }
                else
                {
                    //出事啦!!!!!!!!!
                    return (false);
                }
            }
            else if (solradexComm.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.COMMGR))
            {
                // Commgr setups read their station number as an int, whereas the serial branches
                // read a byte.
                IModbusCommgrSetup commgrSetup = solradexComm.Setup.CommgrSetup;
                IModbusCommgrSetupData commgrData = solradexComm.Setup.CommgrSetup.SetupData;

                //Mode.COMMGR
                int byStationNumber = commgrData.StationNumber;

                //DeviceCommunicationSetup
                XElement xeDeviceCommSetup = new XElement("DeviceCommunicationSetup");
                xeDeviceCommSetup.Add(new XAttribute("CommType", "COMMGR"));
                xeDeviceCommSetup.Add(new XAttribute("StationNumber", byStationNumber.ToString()));

                XElement xeCommgrServer = new XElement("COMMGRSERVER");
                xeCommgrServer.Add(new XAttribute("IP", "127.0.0.1"));
                xeCommgrServer.Add(new XAttribute("TcpPort", "8895"));

                ushort driverId = 0;
                // A driver name the helper cannot resolve aborts the whole file.
                if (!commgrSetup.CommgrHelper.GetDriverId(commgrData.DriverName, out driverId))
                {
                    return (false);
                }
                XElement xeCommgrPtrl = new XElement("COMMGRPTRL");
                // Bypass writes the configured PLC address, port and routing path. Otherwise fixed
                // placeholder values are written with a different function code.
                if (commgrData.EnableBypass)
                {
                    //預設走Bypass模式
                    xeCommgrPtrl.Add(new XAttribute("FunctionCode", "0x0107"));
                    xeCommgrPtrl.Add(new XAttribute("DriverID", driverId.ToString()));
                    xeCommgrPtrl.Add(new XAttribute("PLCIP", commgrData.IP));
                    xeCommgrPtrl.Add(new XAttribute("RemotePort", commgrData.Port.ToString()));
                    // The length is the character count of the routing path string; for example,
                    // "1.2" gives 3.
                    xeCommgrPtrl.Add(new XAttribute("RoutePathLen", commgrData.RoutingPath.Length)); //不可定義default, 實際路徑計算
                    xeCommgrPtrl.Add(new XAttribute("RoutePath", commgrData.RoutingPath));
                }
                else
                {
                    xeCommgrPtrl.Add(new XAttribute("FunctionCode", "0x0100"));
                    xeCommgrPtrl.Add(new XAttribute("DriverID", driverId.ToString()));
                    xeCommgrPtrl.Add(new XAttribute("PLCIP", "0.0.0.0"));
                    xeCommgrPtrl.Add(new XAttribute("RemotePort", "0"));
                }

                xeCommgrServer.Add(xeCommgrPtrl);

                xeDeviceCommSetup.Add(xeCommgrServer);
                xeDeviceItem.Add(xeDeviceCommSetup);
            }
            else
            {
                //出事啦!!!!!!!!!
                return (false);
            }


            // The connection status is added last, inside DeviceItem, after the communication
            // setup.
            if (VerifyDeviceResult)
            {
                XElement xeSolradexConnection = new XElement("SOLRADEX_Connection_Status", new XElement("IsConnected", 1));
                xeDeviceItem.Add(xeSolradexConnection);
            }
            else
            {
                XElement xeSolradexConnection = new XElement("SOLRADEX_Connection_Status", new XElement("IsConnected", 0));
                xeDeviceItem.Add(xeSolradexConnection);
            }

            xeDIAInvoke.Add(xeDeviceItem);

            xd.Add(xeDIAInvoke);
            xd.Save(filename);

            xd = null;
            GC.Collect();

            return (true);
        }

        /// <summary>
        /// The target window is found by title, so deviceTreeNode must already be set by
        /// AppendTreeNode.
        /// </summary>
        public void SendMessageToAsdaSoft(int action)
        {
            string title = GetASDASoftTitle();

            AppHandler.Instance().SendMessageToApplication(title, WM_AppID, action);
        }

        /// <summary>
        /// lPara carries the sender's process ID. Messages whose ID does not match the tracked
        /// process are dropped.
        /// </summary>
        private void GetASDASoftMessage(int wPara, int lPara)
        {
            if (lPara != ASDASoftProcessID)
            {
                //表示該Message非Send給ASDASoft
                return;
            }

            switch (wPara)
            {
                // The program asks for a communication change, so the communication object's
                // GetView is called here. The setup-view close event subscribed in the constructor
                // is what later sends the new settings back.
                case Designer_Rcv_CommChange:
                    //Change comfig
                    (this.SolradexResource.Communication as PelreLin.DranoVel.Product.Function.Communication.DeviceCommunicationBase).GetView();
                    break;

                // The program has closed. Renaming is unlocked again, and the ID is reset so the
                // next double-click starts a new process.
                case Designer_Rcv_ASDASoftClose:
                    deviceTreeNode.IsEnableRename = true;
                    ASDASoftProcessID = -1;
                    break;

                default:
                    break;
            }
        }

        #endregion Function

        #region Event

        /// <summary>
        /// The result argument is not read; the state comes from IsConnected. A disconnect clears
        /// the flag only when the program is not running, which keeps the "was connected" mark that
        /// RunASDASoft set before it disconnected.
        /// </summary>
        private void Communication_VerifyResultChanged(VerifyDeviceResultType result)
        {
            if (this.SolradexResource.Communication is SolradexCommunication)
            {
                if ((this.SolradexResource.Communication as SolradexCommunication).IsConnected)
                {
                    VerifyDeviceResult = true;
                }
                else
                {
                    if (IsASDASoftAlive == false)
                    {
                        VerifyDeviceResult = false;
                    }
                }
            }
        }


        /// <summary>
        /// Only while the program is alive: DiaInvoke.xml is rewritten in DesignerDevTempDir, and
        /// CommChange is sent only if that write succeeded.
        /// </summary>
        private void Communication_CommSetFormClose()
        {
            //Update comminfo.ini
            if (IsASDASoftAlive)
            {
                if (GenerateDiaInvokeXml(DesignerDevTempDir, DiaInvokeFileName))
                {
                    SendMessageToAsdaSoft(Designer_Send_CommChange);
                }
            }
        }

        #endregion Event

        #region IDisposable Support
        /// <summary>
        /// Guards against running the cleanup twice.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// The only cleanup is removing the AppHandler message handler added in the constructor.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Caliburn.Micro.IoC.Get<AppHandler>().onReceive_ASDASoft_Message -= GetASDASoftMessage;
                }

                disposedValue = true;
            }
        }

        ~SolradexASDASoft()
        {
            Dispose(true);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region IASD_ADASoft Members

        /// <summary>
        /// True only while a tracked process ID exists and AppHandler still finds that process.
        /// </summary>
        public bool IsASDASoftAlive
        {
            get { return IsAsdaSoftAlive(); }
        }

        #endregion IASD_ADASoft Members

        /// <summary>
        /// -1 short-circuits to false without asking AppHandler.
        /// </summary>
        private bool IsAsdaSoftAlive()
        {
            if (ASDASoftProcessID == -1)
            {
                return (false);
            }
            else
            {
                if (AppHandler.Instance().IsApplicationLaunchedByProcessID(ASDASoftProcessID) == null)
                {
                    return (false);
                }
                else
                {
                    return (true);
                }
            }
        }
    }
}
