using PelreLin.DranoVel.IO;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.Product.Device.General.Communication;
using PelreLin.DranoVel.Product.Device.General.Communication.Spec;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.Device.General
{
    public class GeneralDevice : DeviceBase
    {
        #region Fields

        /// <summary>
        /// new hides the base NODE_NAME; it is also the root element name that Save writes.
        /// </summary>
        public new const string NODE_NAME = "GeneralDevice";
        public const string FILE_EXTENSION = "general";
        public const string ERROR_TITLE_NAME = "[GeneralDevice]";
        /// <summary>
        /// Name of a system-wide named mutex, so Save calls from any process that uses the same
        /// name are serialized.
        /// </summary>
        private static readonly string mutextName = "GeneralDevice";
        /// <summary>
        /// Identity of the current monitor thread; ReadOnlineStatus exits once this field no longer
        /// refers to it, so clearing or replacing it stops an older loop.
        /// </summary>
        private Thread monitorThread;
        /// <summary>
        /// Volatile, so the monitor thread sees the write made by Offline.
        /// </summary>
        private volatile bool isMonitor;
        private bool isCANOpen;

        #endregion

        #region Properties

        public override DownloadItem DownloadItem { get; set; }

        public override UploadItem UploadItem { get; set; }

        public override IFileInfo File => null;
        #endregion

        #region Constructors

        public GeneralDevice(byte stationNumber, string ip, int port, string name = null) : base(true)
        {
            // ip must be non-null, because ip.Equals is called on it below.
            InitialDevice(new GeneralCommunicationSpec(stationNumber, ip, port));
            Name = name == null ? NODE_NAME : name;
            if (ip.Equals("255.255.255.255") || port.Equals(255))
            {
                isCANOpen = true;
            }
        }

        #endregion

        #region IDevice Implementation

        /// <summary>
        /// dispose it
        /// </summary>
        public override void Dispose()
        {
            if (IsOnLine)
            {
                Offline();
            }
            // Dropping the reference also ends a loop that is still running, because its
            // thread-identity check then fails.
            monitorThread = null;
            if (Communication != null && this.Communication != null)
            {
                this.Communication.Dispose();
            }
        }

        #endregion

        #region Device Initial

        private void InitialDevice(GeneralCommunicationSpec communicationSpec)
        {
            this.Communication = new GeneralCommunication(communicationSpec);
        }


        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            return new DeviceTreeNode(this, "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Device.ico");
        }

        #endregion

        #region Read Online Data

        /// <summary>
        /// Loops on the monitor thread until isMonitor is cleared or a newer monitor thread replaces
        /// this one. One cycle runs about every 800
        /// ms, plus the time the reads take.
        /// </summary>
        private void ReadOnlineStatus()
        {
            // Both conditions are checked again each cycle; Online assigns monitorThread before
            // starting the thread, so the check passes on entry.
            while (isMonitor && Volatile.Read(ref monitorThread) == Thread.CurrentThread)
            {
                //--Read Status
                var deviceStatus = DeviceStatus.STOP;
                var ednsStatus = EIPNSLedStatus.None;
                var ednmStatus = EIPMSLedStatus.None;
                bool isDeviceError;
                bool isDeviceWarning;
                bool isSuccess = false;
                long overload, regenerativeload;


                // The status fields are updated only on a successful read, so a failure keeps the
                // last known values.
                isSuccess = Communication.ReadDeviceStatus(out deviceStatus, out isDeviceError, out isDeviceWarning, out overload, out regenerativeload);
                if (isSuccess)
                {
                    DeviceStatus = deviceStatus;
                    HasDeviceError = isDeviceError;
                    HasDeviceWarning = isDeviceWarning;
                }
                else
                {
                    // Offline clears isMonitor, so the loop ends after this cycle's sleep; the
                    // error list shows a localized online-failed message with the device name.
                    Offline();
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, Name + " " +
                            UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " +
                            UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Show);
                }

                // The LED read is skipped when the status read failed, so one failed cycle adds a
                // single error entry.
                if (isSuccess)
                {
                    isSuccess = Communication.ReadEtherNetIPLedStatus(out ednsStatus, out ednmStatus);
                    if (isSuccess)
                    {
                        EIPNSLedStatus = ednsStatus;
                        EIPMSLedStatus = ednmStatus;
                    }
                    else
                    {
                        Offline();
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, Name + " " +
                                UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " +
                                UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Show);
                    }
                }

                Thread.Sleep(800);
            }
        }

        #endregion

        public override void Online()
        {
            try
            {
                // Calling Online again while already online does nothing.
                if (IsOnLine)
                {
                    return;
                }
                // A monitor loop that is still running while the device is offline is stopped, and
                // the device disconnected, before a new loop is created.
                if (monitorThread != null && isMonitor && monitorThread.IsAlive)
                {
                    Offline();
                }
                // Without a communication object that reports it can connect, IsOnLine stays
                // false.
                if (Communication == null || !this.Communication.CanConnect)
                {
                    return;
                }
                if (isCANOpen)
                {
                    // No connection is made and no monitor thread is started; only the flag
                    // changes.
                    IsOnLine = true;
                    return;
                }
                if (!this.Communication.IsConnected)
                {
                    this.Communication.Connect();
                }
                // isMonitor is set before Start, so the new loop sees it as true on its first
                // check.
                monitorThread = new Thread(new ThreadStart(ReadOnlineStatus));
                monitorThread.IsBackground = true;
                isMonitor = true;
                IsOnLine = true;
                monitorThread.Start();
            }
            catch (Exception ex)
            {
                // A throw from Connect leaves IsOnLine false; the exception is logged, not
                // rethrown.
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        public override void Offline()
        {
            try
            {
                // Cleared first, so the monitor loop stops even if Disconnect throws.
                isMonitor = false;
                if (!isCANOpen)
                {
                    // Skipped when isCANOpen is set, because Online never connected in that mode.
                    Communication.Disconnect();
                }
                IsOnLine = false;
            }
            catch (Exception ex)
            {
                // If Disconnect throws, IsOnLine stays true even though monitoring has already
                // stopped.
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }


        public override void StartDownloadToDevice()
        {
        }

        public override void StopDownloadToDevice()
        {
        }

        public override void StartUploadFromDevice()
        {
        }

        public override void StopUploadFromDevice()
        {
        }

        public override void InitialUploadItem()
        {
        }

        public override void InitialDownloadItem()
        {
        }

        #region Save

        public void Save(string fold, string filename)
        {
            // Plain concatenation, so fold must end with a path separator; for example,
            // "C:\\proj\\" and "dev" give "C:\\proj\\dev.general".
            Save(fold + filename);
        }

        public void Save(string fullPath)
        {
            try
            {
                var xDocument = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("General device file"));
                var nodeElement = new XElement(NODE_NAME);
                xDocument.Add(nodeElement);
                // AppendDeviceXml fills the root element before the file is written.
                AppendDeviceXml(nodeElement);

                // The mutex is created unowned and held only around the write; ReleaseMutex in
                // finally frees it even when the write throws.
                using (Mutex mutext = new Mutex(false, mutextName))
                {

                    try
                    {
                        if (mutext.WaitOne())
                        {
                            // The extension is always appended, so fullPath must not already
                            // include it.
                            xDocument.Save(fullPath + "." + FILE_EXTENSION);

                        }
                    }
                    finally
                    {
                        mutext.ReleaseMutex();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }

        #endregion


        /// <summary>
        /// Write the error log message
        /// </summary>
        /// <param name="needWriteToLogFile">need write to log file</param>
        /// <param name="needWriteToDebug">need write to debug</param>
        /// <param name="ownTitle">own title</param>
        /// <param name="otherMessage">other message</param>
        /// <param name="ex">Exception</param>
        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug,
            string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 is the caller, so the message names the calling method; for example, Online
            // logging produces "[GeneralDevice]GeneralDevice/Online ".
            MethodBase sourceMethod = new StackTrace().GetFrame(1).GetMethod();
            string message = ownTitle + sourceMethod.ReflectedType.Name + "/" + sourceMethod.Name + " " + otherMessage;
            // Without an exception only the message is logged; otherwise the overload that takes
            // the exception is used.
            if (ex == null)
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(message);
                }
                return;
            }
            if (needWriteToLogFile)
            {
                LogService.Error(message, ex);
            }
        }

    }
}
