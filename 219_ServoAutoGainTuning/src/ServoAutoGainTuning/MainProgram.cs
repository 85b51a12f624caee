/*
 * Starts the gain tuning tool for an ASDA-A2 EtherCAT servo axis. It first reads project settings
 * and the communication configuration and applies the configured UI language. It then connects and
 * checks, in order: the interface type, the link, controller and firmware support, and the
 * attached drive type. A failed check shows a warning or, after the two information queries, just
 * returns, and the program exits without creating the main window. Only when every check passes
 * are the tuning manager, communication object and tuning method handed to the tuning form, which
 * then runs as the message loop.
 */
using DevExpress.Skins;
using DevExpress.UserSkins;
using ServoAutoGainTuning.Properties;
using Utils;
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Infralution.Localization;
using DevExpress.XtraSplashScreen;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication;
using SolsaVel.Common.CustomUI;
using DevExpress.XtraEditors;

namespace ServoAutoGainTuning
{
    /// <summary>
    /// Holds only the entry point.
    /// </summary>
    static class MainProgram
    {
        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Both calls must run before any window exists; SetCompatibleTextRenderingDefault
            // throws once a window has been created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            // Registers the extra DevExpress skins so they can be selected by name later.
            DevExpress.UserSkins.BonusSkins.Register();

            // The first argument, when given, supplies the project information; otherwise the
            // fallback path is built from ProjectPath as it stands before any parsing here.
            if (args.Length > 0)
            {
                //取出得到之檔案路徑與主檔名
                ProjectInformation.ParseArg(args[0]);
            }
            else
            {
                ProjectInformation.ParseFile(ProjectInformation.ProjectPath + "\\" + "ProjectInfo.ini");
            }

            // Must follow the project parsing, since both path and name come from it; for a path
            // C:\Proj and name Axis1 it loads C:\Proj\Axis1.ini.
            ComManLoader.Load(ProjectInformation.ProjectPath + @"\" + ProjectInformation.ProjectName + ".ini");

            // One culture, chosen from the project's language ID, is applied to the localization
            // manager, the current UI thread and the default for new threads.
            CultureInfo lcid = new CultureInfo(LanguageChange.GetLanguageStr(ProjectInformation.LanguageSysID));
            Infralution.Localization.CultureManager.ApplicationUICulture = lcid;
            Thread.CurrentThread.CurrentUICulture = lcid;
            CultureInfo.DefaultThreadCurrentCulture = lcid;

            // Makes resource strings such as the wait and warning texts resolve in the chosen
            // language.
            Resources.Culture = lcid;

            // Replaces the DevExpress editor localizer so built-in editor texts follow the custom
            // localizer.
            DevExpress.XtraEditors.Controls.Localizer.Active = new LocalizerEx();

            // Formatting (numbers, dates) on this thread also follows the chosen culture.
            Thread.CurrentThread.CurrentCulture = Resources.Culture;
            // Shown before connecting; the early exits below close it again, mostly guarded by a
            // null check on the default manager.
            DevExpress.XtraSplashScreen.SplashScreenManager.ShowDefaultWaitForm(Resources.Wait, Resources.Loading);

            //初始時先判斷目前使用的通訊模式
            if (ComManLoader.ComType == ComManLoader.ComManType.COMMMAN_INTERFACE_NUll)
            {
                // No communication interface is configured, so nothing can be tuned.
                DevExpress.XtraEditors.XtraMessageBox.Show(Resources.CommunicationIsNotConnected, UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (SplashScreenManager.Default != null) SplashScreenManager.CloseDefaultWaitForm();
                return;
            }
            else if (ComManLoader.ComType == ComManLoader.ComManType.COMMMAN_INTERFACE_AH_SIMULATOR
                || ComManLoader.ComType == ComManLoader.ComManType.COMMMAN_INTERFACE_AH5x1_SIMULATOR
                || ComManLoader.ComType == ComManLoader.ComManType.COMMMAN_INTERFACE_AS300_SIMULATOR)
            {//若: 模擬器模式
                // Any of the three simulator interfaces is refused, because tuning needs a real
                // drive.
                DevExpress.XtraEditors.XtraMessageBox.Show(Resources.NotSupportSimulatorMode, UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (SplashScreenManager.Default != null) SplashScreenManager.CloseDefaultWaitForm();
                return;
            }
            // Declared outside the try so the catch, finally and form creation can reach them.
            Communication Communication = null;
            AsdaServoA2TuningManager ServoTuningManager = null;
            ServoParameterA2.GainTuningMethod.AsdaServoA2TuningMethod AsdaServoA2TuningMethod = null;
            try
            {
                // The connector is built entirely from values loaded by ComManLoader.
                COMMGR connector = new COMMGR(ComManLoader.DriverID, ComManLoader.IpAddressNumber, ComManLoader.RemotePort, ComManLoader.ReceiveTimeoutMs);
                Communication = new Communication(connector);
                Communication.Open();

                // Treated as a failure only when both the connector and the wrapper report no
                // connection.
                if (connector.IsConnected == false && !Communication.IsConnected())
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resources.CommunicationIsNotConnected, UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Communication.Close();
                    if (SplashScreenManager.Default != null) SplashScreenManager.CloseDefaultWaitForm();
                    return;
                }

                //初始化 Control
                Control ProgholderTmp = new Control();
                //初始化 Control 結束


                //初始化管理物件 AsdaServoTuningManager
                ServoTuningManager = new AsdaServoA2TuningManager();
                ////初始化管理物件 AsdaServoTuningManager 結束
                AsdaServoA2TuningMethod = new ServoParameterA2.GainTuningMethod.AsdaServoA2TuningMethod(ServoTuningManager, Communication, ProjectInformation.AxisID, ComManLoader.SlaveID);

                //機種資訊獲得
                PLCInformation PLCInformation = new PLCInformation();
                // Fills PLCInformation with controller data; on false this method returns without
                // showing its own message.
                if (!AsdaServoA2TuningMethod.AskSystemInformation(PLCInformation))
                {
                    Communication.Close();
                    if (SplashScreenManager.Default != null) SplashScreenManager.CloseDefaultWaitForm();
                    return;
                }

                // Rejects controller models that have no tuning support.
                if (!PLCInformation.IsPLCSupportTunning())
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resources.DoesNotSupportFunction, UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Communication.Close();
                    if (SplashScreenManager.Default != null) SplashScreenManager.CloseDefaultWaitForm();
                    return;
                }

                // Firmware too old: the VVV placeholder in the message is replaced with the
                // minimum version looked up by the CPU module serial number.
                if (!PLCInformation.IsPLCFirmwareSupportTunning())
                {
                    string MessageStr = Resources.TheMachineTypeDoesNotSupportThisFunctionAndPleaseUpdateToVVV;
                    string Version = PLCInformation.GetPLCFirmwareSupportVersion(PLCInformation.CPUModuleSerialNumber);
                    DevExpress.XtraEditors.XtraMessageBox.Show(MessageStr.Replace("VVV", Version), UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Communication.Close();
                    if (SplashScreenManager.Default != null) SplashScreenManager.CloseDefaultWaitForm();
                    return;
                }

                //判斷與機器間之通訊連線是否建立
                if (!Communication.IsConnected())
                {
                    // Rechecks the link after the information queries, before asking for servo
                    // data.
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resources.CommunicationIsNotConnected, UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    SplashScreenManager.CloseDefaultWaitForm();
                    Communication.Close();
                    return;
                }

                // Reads the servo drive data through the controller into the same PLCInformation
                // object.
                if (!AsdaServoA2TuningMethod.AskServoInformationFromPLC(PLCInformation))
                {
                    Communication.Close();
                    if (SplashScreenManager.Default != null) SplashScreenManager.CloseDefaultWaitForm();
                    return;
                }

                // The drive found must match the device type the tuning manager is built for.
                if(!PLCInformation.IsConnectedServoDeviceTypeAvailable(ServoTuningManager.GetDeviceType()))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resources.ConnectedServoDriveIsNotCorrect, UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Communication.Close();
                    SplashScreenManager.CloseDefaultWaitForm();
                    return;
                }
            }
            catch (Exception exception)
            {
                // Shows the full exception text, including the stack trace.
                DevExpress.XtraEditors.XtraMessageBox.Show(exception.ToString(), UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (Communication != null)
                    Communication.Close();
                return;
            }
            finally
            {
                ////關閉連線
                if (Communication != null)
                    Communication.Close();
            }

            ServoTuningA2Form TuningForm = new ServoTuningA2Form(ServoTuningManager, Communication, AsdaServoA2TuningMethod);
            // Title shows the localized name and the axis, e.g. axis 2 ends with ":
            // 2--ASDA-A2-EtherCAT Driver)".
            TuningForm.Text = Resources.AutoGainTuning + " (" + Resources.AxisID + ": " + ProjectInformation.AxisID.ToString() + "--ASDA-A2-EtherCAT Driver)";
            if (SplashScreenManager.Default != null) SplashScreenManager.CloseDefaultWaitForm();
            // Blocks until the tuning form is closed, then Main ends.
            Application.Run(TuningForm);
        }
    }
}
