/*
 * Launches an external card utility program when the PLC node in the tree is double-clicked,
 * passing it the current device's settings. AppendTreeNode wires the double-click to
 * OnShowCardUtility. If a process with the program's description is already running, that window
 * is brought to the front. Otherwise the method finds the executable under the install path read
 * from the registry, writes the device's language, CPU code and communication settings to an ini
 * file in the user file directory, and starts the program with that file's location as its
 * argument. If the executable is missing, an error message box is shown instead.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Win32;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DIAStudio.Resources;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using System.Windows;
using PelreLin.DranoVel.WinOS;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Plc.Function;

namespace PelreLin.DranoVel.Plc.Function.CardUtility
{
    /// <summary>
    ///     卡片工具管理器
    /// </summary>
    internal class CardUtilityManager : PlcNodeBase, IDisposable
    {
        #region 字段、构造

        /// <summary>
        ///     PLC装置资源.
        /// </summary>
        private IPlcResource deviceResource = null;

        /// <summary>
        ///     构造函数.
        /// </summary>
        public CardUtilityManager(IPlcResource resource)
            : base(resource)
        {
            this.deviceResource = resource;
        }

        #endregion

        #region 方法

        /// <summary>
        /// Replaces whatever double-click action the node had, so double-clicking it runs
        /// OnShowCardUtility.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            sourceNode.DoubleClick = new Action(OnShowCardUtility);
        }

        /// <summary>
        ///     显示 PLC CARD 卡片工具画面
        /// </summary>
        protected void OnShowCardUtility()
        {
            // The same description is used both to detect a running instance and to find its
            // window, so the two calls must stay in step.
            const String AppDescription = "PLC CARD";

            // 该应用程序已经被开启的处理
            if (ProcessHelper.CheckExist(AppDescription))
            {
                // 将应用程序直接显示在前端
                PelreLin.DIAStudio.DIAStudio.TaskManager.TaskManager.BringApplicationToFrontByAppName(AppDescription);
            }
            else
            {
                // Reads the install root from the 64-bit registry location first and falls back to
                // the 32-bit one when that value is missing. It then appends a fixed subfolder
                // chain and the executable name.
                string pathString = Path.Combine(
                    Path.Combine((string)(Registry.GetValue(ResourcePath.REGISTRY_DEVICEDATA_PATH_64, ResourcePath.DIASTUDIO_COMMON_PATH_REG_KEY, null) ??
                     ((string) Registry.GetValue(ResourcePath.REGISTRY_DEVICEDATA_PATH_32, ResourcePath.DIASTUDIO_COMMON_PATH_REG_KEY, null))), // 從註冊表找出安裝路徑
                        "BribeLor") +
                    // 調整到畫面相依的檔案路徑
                    "\\ProductModule\\PLC_Module\\Software\\PLC_CARD",
                    "PLC CARD.exe");

                // When the executable is absent, control skips the whole ini and launch block and
                // reaches the error message at the end of the method.
                if (File.Exists(pathString))
                {
                    // The full UI culture name is matched exactly. "zh-TW" gives CHT and "zh-CN"
                    // gives CHS, while any other name, such as "en-US" or "zh-HK", falls to ENG.
                    var cultureInfo = CultureInfo.CurrentUICulture.ToString();
                    string language;
                    switch (cultureInfo)
                    {
                        case "zh-TW": 
                            {
                                language = "LANG=CHT";
                                break;
                            }
                        case "zh-CN": 
                            {
                                language = "LANG=CHS";
                                break;
                            }
                        default: 
                            {
                                language = "LANG=ENG";
                                break;
                            }

                    }
                    // Module names not matched by any case below keep this default, which one
                    // listed case also sets explicitly.
                    string SN = "CPU=0020";
                    // The switch has no default branch, so an unmatched or null module name leaves
                    // the value set above unchanged.
                    switch (this.PlcResource.Device.Communication.DeviceModuleName)
                    {
                        case "DVP-EX3":
                            {
                                SN = "CPU=0021";
                                break;
                            }
                        case "DVP-SV3":
                            {
                                SN = "CPU=0022";
                                break;
                            }
                        case "DVP-SX3":
                            {
                                SN = "CPU=0023";
                                break;
                            }
                        case "DVP-ES3":
                            {
                                SN = "CPU=0020";
                                break;
                            }
                        case "DVP-ES3(TEC)":
                            {
                                SN = "CPU=0024";
                                break;
                            }
                        case "AS332T-A":
                            {
                                SN = "CPU=3000";
                                break;
                            }
                        case "AS332P-A":
                            {
                                SN = "CPU=3001";
                                break;
                            }
                        case "AS324MT-A":
                            {
                                SN = "CPU=3002";
                                break;
                            }
                        case "AS320T-B":
                            {
                                SN = "CPU=3003";
                                break;
                            }
                        case "AS320P-B":
                            {
                                SN = "CPU=3004";
                                break;
                            }
                        case "AS300N-A":
                            {
                                SN = "CPU=3005";
                                break;
                            }
                        case "AS228T-A":
                            {
                                SN = "CPU=3010";
                                break;
                            }
                        case "AS228P-A":
                            {
                                SN = "CPU=3011";
                                break;
                            }
                        case "AS228R-A":
                            {
                                SN = "CPU=3012";
                                break;
                            }
                        case "AS218TX-A":
                            {
                                SN = "CPU=3013";
                                break;
                            }
                        case "AS218PX-A":
                            {
                                SN = "CPU=3014";
                                break;
                            }
                        case "AS218RX-A":
                            {
                                SN = "CPU=3015";
                                break;
                            }
                        case "AS132T-A":
                            {
                                SN = "CPU=3020";
                                break;
                            }
                        case "AS132P-A":
                            {
                                SN = "CPU=3021";
                                break;
                            }
                        case "AS132R-A":
                            {
                                SN = "CPU=3022";
                                break;
                            }
                        case "AS148T-A":
                            {
                                SN = "CPU=3023";
                                break;
                            }
                        case "AS148P-A":
                            {
                                SN = "CPU=3024";
                                break;
                            }
                        case "AS148R-A":
                            {
                                SN = "CPU=3025";
                                break;
                            }
                        case "AS164T-A":
                            {
                                SN = "CPU=3026";
                                break;
                            }
                        case "AS164P-A":
                            {
                                SN = "CPU=3027";
                                break;
                            }
                        case "AS164R-A":
                            {
                                SN = "CPU=3028";
                                break;
                            }
                    }
                    // IP
                    string targetIP = this.PlcResource.Communication.Setup.CommgrSetup.SetupData.IP;
                    if (targetIP == null)
                    {
                        targetIP = "TARGET_IP=0.0.0.0";
                    }
                    else
                    {
                        targetIP = "TARGET_IP=" + targetIP;
                    }
                    // port
                    int port = this.PlcResource.Communication.Setup.CommgrSetup.SetupData.Port;
                    // The port is written as its decimal integer text. For example, a port of 502
                    // gives "TARGET_PORT=502".
                    string targetPort = "TARGET_PORT=" + port.ToString();

                    // 驱动
                    string driverName = this.PlcResource.Communication.Setup.CommgrSetup.SetupData.DriverName;
                    // Substituting an empty string gives both driver lookups and the DRIVER_NAME
                    // line a non-null value.
                    if (driverName == null)
                    {
                        driverName = "";
                    }
                    string driverIdString;
                    ushort driverID = 0;
                    // If the helper finds no driver id for this name, the key is written as 0
                    // rather than being omitted.
                    if (this.PlcResource.Communication.Setup.CommgrSetup.CommgrHelper.GetDriverId(driverName, out driverID))
                    {
                        driverIdString = "DRIVER_ID=" + driverID.ToString();
                    }
                    else
                    {
                        driverIdString = "DRIVER_ID=0";
                    }

                    // Device
                    string driverDevice = "DRIVER_NAME=" + driverName;

                    // 站号
                    int driverStation = this.PlcResource.Communication.Setup.CommgrSetup.SetupData.StationNumber;
                    // The station number is written as its decimal integer text.
                    string stationNumber = "TARGET_STATION=" + driverStation.ToString();

                    // This default stays in place when no driver is found for the name or the
                    // driver has no COM port information.
                    string comNum = "COM_NUM=0";
                    // COM 口号码
                    CommgrDriver comDriver;
                    if (this.PlcResource.Communication.Setup.CommgrSetup.CommgrHelper.GetDriver(driverName, out comDriver))
                    {
                        if (comDriver.ComPortInfo != null)
                        {
                            string tempPort = comDriver.ComPortInfo.PortName;
                            // Strips the "COM" prefix and keeps the rest of the port name, so
                            // "COM12" becomes "12".
                            tempPort = tempPort.Substring("COM".Length, (tempPort.Length - "COM".Length));
                            comNum = "COM_NUM=" + tempPort;
                        }
                    }
                    // 接口形式
                    CommgrDriverType driverType = CommgrDriverType.Unknow;
                    // The return value is ignored: an unknown driver gives the lookup's default.
                    this.PlcResource.Communication.Setup.CommgrSetup.CommgrHelper.GetDriverType(driverName, out driverType);
                    // The enum's numeric value, not its name, is written to the file. The initial
                    // Unknow value is what remains unless the lookup assigns another.
                    int driverTypeID = (int)driverType;
                    string connectionInterface = "CON_INTERFACE=" + driverTypeID.ToString();

                    // The ini has two sections, PRJ_DATA and COM_MAN, and each key is added to the
                    // section whose header precedes it, so the order of these Add calls determines
                    // the file's layout.
                    List<string> machineDataList = new List<string>();
                    machineDataList.Add("[PRJ_DATA]");
                    machineDataList.Add(language);
                    machineDataList.Add(SN);
                    machineDataList.Add("DEVICE_TYPE=1");
                    machineDataList.Add("[COM_MAN]");
                    machineDataList.Add(driverIdString);
                    machineDataList.Add(targetIP);
                    machineDataList.Add(targetPort);
                    machineDataList.Add(driverDevice);
                    machineDataList.Add(stationNumber);
                    machineDataList.Add(comNum);
                    machineDataList.Add(connectionInterface);

                    //*儲存ini     
                    string sFilePath = FileUtility.GetUserFileDirPath();
                    // The ini is named after the device, so each device has its own file and the
                    // same device reuses it on every launch.
                    string sFileName = this.PlcResource.DeviceName; // 机器名        
                    string sFileNameFormal = sFileName + ".ini";
                    string iniFullname = Path.Combine(sFilePath, sFileNameFormal);

                    //save to [user]/machine.ini
                    using (StreamWriter sw = new StreamWriter(iniFullname, false))
                    {
                        // Builds the whole file text first, with a line break after every entry.
                        string iniContext = string.Empty;
                        foreach (var item in machineDataList)
                            iniContext += item + Environment.NewLine;

                        // WriteLine adds one more line break, so the file ends with an empty line
                        // after the last key.
                        sw.WriteLine(iniContext);//copy string to ini file
                        sw.Close();
                    }

                    // The argument is "DES_" followed by the ini file's full path without its
                    // ".ini" extension. For example, a directory D:\U and a device name M give
                    // "DES_D:\U\M".
                    string desiniFullname = "DES_" + Path.Combine(sFilePath, sFileName);
                    // Starts the program without waiting for it to exit, after the ini file has
                    // been fully written and closed.
                    Process.Start(pathString, desiniFullname);
                    // Returning here keeps the missing-program message below from appearing after
                    // a successful launch.
                    return;
                }

                // Reached only when the executable file does not exist. Both the message and its
                // title come from the language resources.
                string message = UIFrameworkManager.LanguageManager.GetString("BOP_CARD_UTILITY_Miss");
                MessageBoxService.Show(message, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), null, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Set once by the first Dispose call, so later calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        // IDisposable 的实作
        public virtual void Dispose(bool disposing)
        {
            // Only records that disposal happened. This method releases no other state, whether
            // called with true or false.
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        #region IDisposable 成员

        /// <summary>
        /// Calls the public Dispose(bool) overload with true.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        #endregion

        /// <summary>
        /// The finalizer runs the same path with false, and that path only sets the flag.
        /// </summary>
        ~CardUtilityManager()
        {
            this.Dispose(false);
        }

        #endregion

    }
}
