/*
 * Creates and names devices for a project and adds them to it, including paste handling over a
 * shared static event. GetDefaultDeviceName and SetBatchDevNames build unused names, and
 * CheckInvalidDeviceName checks a typed name against them. AddDevice creates each device through
 * the overridable CreateDevice, runs the ExtraOperationOnDevice hook, and adds the device to
 * CurProject, restoring clone data for COPY or CHANGE_TYPE. The paste handler and
 * AddNewDeviceAfterChangedProductType read an XML element, pick names and then call AddDevice. The
 * static LiveManagers list and DeviceCommonFunctionManager.RunDevicePasteEvent are shared by every
 * instance, and Dispose hands the paste handler on to a surviving manager.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.DranoVel.Common.Device;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DIAStudio.DIAStudio.Common.IO;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace PelreLin.DIAStudio.DIAStudio.Common.Device
{
    /// <summary>
    /// DIAStudio Device Operation Management class.
    /// </summary>
    public class DeviceOperationManager : IDisposable
    {
        /// <summary>
        /// The max number of devices can be added in DIAPro.
        /// </summary>
        public const int MAX_DEVICE_COUNT = 64;

        /// <summary>
        /// The title name for exception logic
        /// </summary>
        public const string ERROR_TITLE_NAME = "[DeviceOperationManager]";

        /// <summary>
        /// UNDERSCORE character, [ _ ].
        /// </summary>
        private readonly char UNDERSCORE = Convert.ToChar(95);

        /// <summary>
        /// The managers that have been created and not yet disposed.
        /// </summary>
        private static readonly List<DeviceOperationManager> LiveManagers = new List<DeviceOperationManager>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceOperationManager" /> class
        /// </summary>
        public DeviceOperationManager(IProject project)
        {
            // The project may be null here: GetDefaultDeviceName then returns the first candidate,
            // and AddDevice later falls back to the solution's current project.
            CurProject = project;

            #region Subscribe private event

            // Only the first manager subscribes to the shared static paste event, so a paste is
            // handled by one instance. Dispose removes this instance's handler either way, and
            // hands an emptied event to a manager that is still alive.
            LiveManagers.Add(this);
            if (DeviceCommonFunctionManager.RunDevicePasteEvent == null)
            {
                DeviceCommonFunctionManager.RunDevicePasteEvent += Device_RunDevicePaste;
            }
            #endregion Subscribe private event
        }

        /// <summary>
        /// Gets the current project
        /// </summary>
        public IProject CurProject { get; set; }

        /// <summary>
        /// Gets a device name by the device prefix.
        /// </summary>
        /// <param name="devicePrefix">The device prefix.</param>
        /// <returns>The device name.</returns>
        public string GetDefaultDeviceName(string devicePrefix)
        {
            // Numbering starts at 1 and rises until a name is free, e.g. prefix "Motor" with
            // Motor_1 and Motor_2 in the project yields "Motor_3".
            int number = 1;
            string deviceName = string.Empty;
            while (true)
            {
                // Any prefix containing "Temperature Controller" is replaced, so the first name
                // offered is "TempController_1"; after the first pass the check no longer matches.
                if (devicePrefix?.Contains("Temperature Controller") == true)
                {
                    devicePrefix = "TempController";
                }

                // A null prefix formats as empty text, giving "_1".
                deviceName = string.Format("{0}_{1}", devicePrefix, number.ToString());
                // Without a project there is nothing to compare against, so the first candidate
                // with suffix 1 is returned.
                if (CurProject == null)
                {
                    break;
                }

                // Matching is an exact, case-sensitive comparison against the Name of items that
                // are IDevice; other items yield a null name and never match.
                object existDevice = this.CurProject.Items.FirstOrDefault((item) => string.Equals((item as IDevice)?.Name, deviceName));
                if (existDevice == null)
                {
                    break;
                }

                number++;
            }

            // The loop has no upper bound and ends only when a free number is found.
            return deviceName;
        }

        /// <summary>
        /// Sets the device names of batch device.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="deviceCount">The device count.</param>
        /// <returns>A collection of device names(ObservableCollection<string>).</returns>
        public ObservableCollection<string> SetBatchDevNames(string deviceName, int deviceCount)
        {
            // The first entry is always the given name, unchecked; the others continue from its
            // numeric suffix and skip names already in the project. Example: "Motor_3", count 3,
            // with Motor_5 present gives prefix "Motor" and number 3; Motor_3 is added and the
            // number becomes 4, Motor_4 is free, then Motor_5 is taken so Motor_6 is used.
            ObservableCollection<string> batchDevNames = new ObservableCollection<string>();

            // A count of 0 or less still returns a one-element list holding the given name.
            if (deviceCount <= 1)
            {
                batchDevNames.Add(deviceName);
            }
            else
            {
                // BatchDevices
                int curDeviceNum;
                string devNamePrefix;
                // Without a numeric suffix the whole name becomes the prefix and numbering starts
                // at 0, e.g. "Pump" with count 2 gives "Pump" and "Pump_1".
                this.GetNewDeviceNamePrefix(deviceName, out curDeviceNum, out devNamePrefix);

                for (int i = 0; i < deviceCount; i++)
                {
                    if (i == 0)
                    {
                        batchDevNames.Add(deviceName);
                    }
                    else
                    {
                        string newDeviceName = string.Empty;
                        while (true)
                        {
                            newDeviceName = string.Format("{0}_{1}", devNamePrefix, curDeviceNum.ToString());
                            // With no project the null-conditional yields null, so the first
                            // candidate is accepted without any check.
                            object existDevice = this.CurProject?.Items.FirstOrDefault((item) => string.Equals((item as IDevice)?.Name, newDeviceName));
                            if (existDevice == null)
                            {
                                break;
                            }

                            curDeviceNum++;
                        }

                        // Because the number only rises, the names in one batch never repeat each
                        // other.
                        batchDevNames.Add(newDeviceName);
                    }

                    // Advancing after every entry makes the next candidate start past the one just
                    // used.
                    curDeviceNum++;
                }
            }

            return batchDevNames;
        }

        /// <summary>
        /// Gets the new device name prefix.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="curDeviceNum">The current device number.</param>
        /// <param name="devNamePrefix">The device name prefix.</param>
        private void GetNewDeviceNamePrefix(string deviceName, out int curDeviceNum, out string devNamePrefix)
        {
            // Splits a name into its text before the last underscore and a numeric suffix, e.g.
            // "A_B_2" gives prefix "A_B" and number 2. The name must not be null, as Split is
            // called on it.
            bool success = false;
            curDeviceNum = 0;
            string[] deviceNameArray = deviceName.Split(this.UNDERSCORE);

            // UNDERSCORE character, [ _ ]
            if (deviceName.IndexOf(this.UNDERSCORE) > 0)
            {
                // The underscore must appear after the first character; "_5" gives index 0, so it
                // is not parsed and the whole name becomes the prefix. A failed parse, such as
                // "Motor_A", leaves the number at 0.
                success = int.TryParse(deviceName.Split(this.UNDERSCORE).LastOrDefault(), out curDeviceNum);
            }

            devNamePrefix = string.Empty;

            if (success == true)
            {
                deviceNameArray = deviceNameArray.Where(
                    (w) => w != deviceNameArray.LastOrDefault()).ToArray();

                // The remaining segments are joined with underscores again, so inner underscores
                // of the prefix survive.
                devNamePrefix = string.Join(this.UNDERSCORE.ToString(), deviceNameArray);
            }
            else
            {
                // With no numeric suffix the full name is the prefix, and the caller numbers on
                // from 0.
                devNamePrefix = deviceName;
            }
        }

        /// <summary>
        /// The extra operation on device, it needs to be override in derived class.
        /// </summary>
        /// <param name="device">The device.</param>
        public virtual void ExtraOperationOnDevice(IDevice device)
        {
        }

        /// <summary>
        /// Creates the device.
        /// </summary>
        /// <param name="productClass">The product class.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="ddfVersion">The DDF version.</param>
        /// <returns><see cref="IDevice"/>IDevice.</returns>
        public virtual IDevice CreateDevice(string productClass, string productCode, string ddfVersion)
        {
            // Derived classes may override this method; AddDevice treats a null result as a
            // failure and shows a warning.
            var newDevice = DeviceCommonFunctionManager.CreateDeviceByDDF(productClass, productCode, ddfVersion);
            return newDevice;
        }

        /// <summary>
        /// Add the device.
        ///
        /// This is a aggregated interface for "AddDevice" in derived class.
        /// </summary>
        /// <param name="productClass">The product class.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="ddfVersion">The DDF version.</param>
        /// <param name="batchDevNames">Device names in add-devices procedure.</param>
        /// <param name="cloneType">Clone type. NONE/COPY/CHANGE_TYPE.</param>
        /// <param name="cloneData">Clone data.</param>
        /// <returns>Bool.</returns>
        public bool AddDevice(string productClass, string productCode, string ddfVersion, ObservableCollection<string> batchDevNames, CloneType cloneType = CloneType.NONE, XElement cloneData = null)
        {
            // The first blocking problem returns false at once, and devices already added earlier
            // in the batch stay in the project. Only the memory and missing-process cases skip a
            // name and go on to the next.
            string titleOfWarning = UIFrameworkManager.LanguageManager.GetString("BOP_Warning");

            try
            {
                if (batchDevNames != null)
                {
                    // Names longer than 16 characters stop the whole call before any device is
                    // created; for bad names A and B the message ends with "\nA, \nB".
                    IEnumerable<string> invalidNames = batchDevNames.Where(name => name.Length > 16);
                    if (invalidNames.Any())
                    {
                        string errorMsg = UIFrameworkManager.LanguageManager.GetString("BOP_ADDDEV_NAME_LIMIT");
                        errorMsg += "\n";
                        for (int i = 0; i < invalidNames.Count(); i++)
                        {
                            if (i == invalidNames.Count() - 1)
                            {
                                errorMsg += invalidNames.ElementAt(i);
                            }
                            else
                            {
                                errorMsg = errorMsg + invalidNames.ElementAt(i) + ", \n";
                            }
                        }

                        MessageBoxService.Show(
                            errorMsg,
                            titleOfWarning,
                            string.Empty,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning,
                            ButtonType.OK);

                        return false;
                    }
                }

                // Counts names skipped for memory or for a missing process; the check after the
                // loop compares it with the batch size.
                int deviceCountErrorCount = 0;
                foreach (string devName in batchDevNames)
                {
                    DateTime dtStart = DateTime.Now;

                    if (this.CurProject == null)
                    {
                        // The fallback project is kept in CurProject, so later names and later
                        // calls reuse it.
                        this.CurProject = IoC.Get<ISolutionManager>().Solution.CurrentProject;
                        if (this.CurProject == null)
                        {
                            LogService.Error("Fail to get CurProject, CurProject = null");
                            return false;
                        }
                    }

                    // The limit counts all project items, not only devices, and is checked before
                    // each add. With 63 items and a batch of three, the first is added, then the
                    // limit warning appears and false is returned.
                    if (this.CurProject.Items.Count < MAX_DEVICE_COUNT)
                    {
                        // Any device that is online blocks every addition with a warning.
                        List<IDevice> onlineDevs = this.CurProject.Devices.Where(dev => dev.IsOnLine).ToList();
                        if (onlineDevs.Any() == false)
                        {
                            var p = Process.GetCurrentProcess();
                            if (p != null)
                            {
                                // PrivateMemorySize64 is in bytes; at or above this value the name
                                // goes to the error list and the loop moves on to the next name.
                                if (p.PrivateMemorySize64 < 3000000000)
                                {
                                    var newDevice = this.CreateDevice(productClass, productCode, ddfVersion);
                                    if (newDevice != null)
                                    {
                                        // Programming devices take the directory and file name,
                                        // without extension, of the solution's current project.
                                        // Their state stays None until the device is added and is
                                        // then set to Created.
                                        if (newDevice is IProgrammingProjectInfo && IoC.Get<ISolutionManager>() != null)
                                        {
                                            IProgrammingProjectInfo programmingProjectInfo = newDevice as IProgrammingProjectInfo;
                                            IProject project = IoC.Get<ISolutionManager>().Solution.CurrentProject;
                                            programmingProjectInfo.ProjectDriectory = project.Directory;
                                            programmingProjectInfo.ProjectName = System.IO.Path.GetFileNameWithoutExtension(project.FileName);
                                            programmingProjectInfo.State = StateOfCreateProgrammingProject.None;
                                        }

                                        // To support extra operateion on device for special device, such as Common Programming Device.
                                        this.ExtraOperationOnDevice(newDevice);

                                        // To avoid the new device is damaging.
                                        if (newDevice.DeviceDescription == null)
                                        {
                                            // A device without a description is removed through
                                            // DeviceManager and the whole call returns false, even
                                            // in the middle of a batch.
                                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_CREATEDEV_ERROR_LOSSDDF"), titleOfWarning, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);

                                            DeviceManager.RemoveDevice(newDevice);
                                            return false;
                                        }

                                        // A device whose product function is Unknown is removed
                                        // without any message and the call returns false.
                                        if (((newDevice.DeviceDescription as PelreLin.DranoVel.Product.DDF.DeviceDescription).Product.ProductFunction == PelreLin.DranoVel.ProjectFile.Latest.HWProductFunction.Unknown))
                                        {
                                            DeviceManager.RemoveDevice(newDevice);
                                            return false;
                                        }

                                        // The name is set before the device joins the project. For
                                        // CHANGE_TYPE the add waits until RecoverSpecificData has
                                        // run, while other types are added first and, for COPY,
                                        // recovered afterwards.
                                        newDevice.Name = devName;
                                        if (cloneType != CloneType.CHANGE_TYPE)
                                        {
                                            // Explicitly set the device to CurProject.
                                            this.CurProject.Items.Add(newDevice);
                                        }

                                        if (newDevice is IProgrammingProjectInfo && IoC.Get<ISolutionManager>() != null)
                                        {
                                            (newDevice as IProgrammingProjectInfo).State = StateOfCreateProgrammingProject.Created;
                                        }

                                        // The logged time covers creation up to the add and does
                                        // not include the recovery below.
                                        TimeSpan ts = DateTime.Now - dtStart;
                                        LogService.Info(string.Format("The {0} Adding Time Consuming is: {1} sec.", newDevice.Name, ts));

                                        if (cloneType == CloneType.COPY)
                                        {
                                            // COPY restores the full cloned data, which may be
                                            // null if the caller had no child element.
                                            newDevice.Recover(cloneData);
                                        }
                                        else if (cloneType == CloneType.CHANGE_TYPE)
                                        {
                                            newDevice.RecoverSpecificData(cloneData);
                                            this.CurProject.Items.Add(newDevice);
                                        }
                                    }
                                    else
                                    {
                                        // A null result from CreateDevice stops the batch.
                                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_CREATEDEV_ERROR_NULL"), titleOfWarning, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                                        return false;
                                    }
                                }
                                else
                                {
                                    // The error is recorded in the error list rather than shown in
                                    // a message box, so the remaining names can still be tried.
                                    UIFrameworkManager.ErrorListManager.AddItem(
                                        new ErrorListItem(
                                            ErrorListType.Compiler,
                                            ErrorListItemType.Error,
                                            UIFrameworkManager.LanguageManager.GetString("NWC_ADDDEV_ERROR") + ": " + UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_MEM_EXCEED")));
                                    UIFrameworkManager.ErrorListManager.ShowLayout();
                                    deviceCountErrorCount++;
                                    continue;
                                }
                            }
                            else
                            {
                                LogService.Error("AddDevice(): Process.GetCurrentProcess() is null.");
                                deviceCountErrorCount++;
                                continue;
                            }
                        }
                        else
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_TURN_OFF_ONLINE_RUN"), titleOfWarning, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                            return false;
                        }
                    }
                    else
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_ADDDEV_AMOUNTLIMIT_MSG") + " (" + MAX_DEVICE_COUNT.ToString() + ")", titleOfWarning, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                        return false;
                    }
                }

                // False when every name was skipped; an empty list also gives false, since both
                // counts are 0.
                if (deviceCountErrorCount == batchDevNames.Count)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The error is shown and then rethrown, so callers still receive it, and devices
                // already added remain in the project.
                MessageBoxService.Show(string.Format("{0} : {1}", UIFrameworkManager.LanguageManager.GetString("NWC_ADDDEV_ERROR"), ex.Message), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error, ButtonType.OK);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Device_RunDevicePastes the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void Device_RunDevicePaste(object sender, EventArgs e)
        {
            try
            {
                // The sender carries the copied device as an XElement; all five attributes must be
                // present before anything is added.
                XElement deviceXElement = sender as XElement;
                if (deviceXElement != null)
                {
                    if (deviceXElement.Attribute("Name") != null
                        && deviceXElement.Attribute("isCut") != null
                        && deviceXElement.Attribute("ProductClass") != null
                        && deviceXElement.Attribute("ProductCode") != null
                        && deviceXElement.Attribute("CurrentVersion") != null)
                    {
                        string deviceName = deviceXElement.Attribute("Name").Value.ToString();

                        int num;
                        string namePrefix;
                        // The pasted name is reduced to its prefix, then numbered from 1: pasting
                        // "Motor_3" when only Motor_1 exists gives "Motor_2".
                        GetNewDeviceNamePrefix(deviceName, out num, out namePrefix);

                        var defaultDevName = GetDefaultDeviceName(namePrefix);
                        // With a count of 1 this returns a list holding just that default name.
                        var names = SetBatchDevNames(defaultDevName, 1);
                        // The first descendant element becomes the clone data for Recover; if
                        // there is none it is null.
                        var descendents = deviceXElement?.Descendants();

                        // bool.Parse accepts only "True" or "False" in any letter case; other text
                        // throws and is logged by the catch below.
                        var isCut = bool.Parse(deviceXElement.Attribute("isCut").Value);
                        var newDeviceName = new ObservableCollection<string>();
                        // A cut keeps its original name and a copy takes the fresh default name;
                        // the cut name is not checked for duplicates here.
                        if (isCut)
                        {
                            newDeviceName.Add(deviceXElement.Attribute("Name").Value.ToString());
                        }
                        else
                        {
                            newDeviceName = names;
                        }

                        // The result of AddDevice is not used; an exception it rethrows is logged
                        // by the catch below.
                        AddDevice(
                            deviceXElement.Attribute("ProductClass").Value.ToString(),
                            deviceXElement.Attribute("ProductCode").Value.ToString(),
                            deviceXElement.Attribute("CurrentVersion").Value.ToString(),
                            newDeviceName,
                            CloneType.COPY,
                            descendents.FirstOrDefault());
                    }
                    else if (deviceXElement.Attribute("Name") == null)
                    {
                        // These branches report only the first missing attribute, in the order the
                        // condition checks them.
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceXElement.Attribute_Name is null");
                    }
                    else if (deviceXElement.Attribute("isCut") == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceXElement.Attribute_isCut is null");
                    }
                    else if (deviceXElement.Attribute("ProductClass") == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceXElement.Attribute_ProductClass is null");
                    }
                    else if (deviceXElement.Attribute("ProductCode") == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceXElement.Attribute_ProductCode is null");
                    }
                    else
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceXElement.Attribute_CurrentVersion is null");
                    }
                }
                else
                {
                    // A null sender or one that is not an XElement is only logged.
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceXElement is null");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so whoever raises the paste event does
                // not see them.
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, string.Empty, ex);
            }
        }

        /// <summary>
        /// Checks the invalid device name.
        /// </summary>
        /// <param name="batchDevNames">The batch device names.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="deviceCount">The device count.</param>
        /// <param name="ignoredDevName">Name of the ignored device.</param>
        /// <returns>System.String.</returns>
        public string CheckInvalidDeviceName(ref ObservableCollection<string> batchDevNames, string deviceName, int deviceCount = 1, string ignoredDevName = null)
        {
            // Returns an empty string when the name is usable, otherwise a localized message. The
            // checks run in order: blank, special characters, then duplicates.
            if (string.IsNullOrWhiteSpace(deviceName))
            {
                return IoC.Get<ILanguageManager>().GetString("CMS_ERROR_1_DEVICE_NULL");
            }
            else if (SollaNiaPathChecker.IsInValidNameWithSpecialCharacters(deviceName))
            {
                return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_DEVICE_SPECIAL_CHARACTERS");
            }
            else
            {
                // The generated names are written back through the ref parameter even when a
                // duplicate is found afterwards.
                batchDevNames = this.SetBatchDevNames(deviceName, deviceCount);

                // Without a project the duplicate check is skipped and the name is accepted.
                if (this.CurProject != null)
                {
                    // Working on a copy lets the ignored device be dropped without touching the
                    // project, e.g. when a device keeps its own name while being edited.
                    List<object> existingDevices = new List<object>(this.CurProject.Items.ToList());
                    if (ignoredDevName != null)
                    {
                        object ignoreDev = existingDevices.FirstOrDefault((item) => string.Equals((item as IDevice)?.Name, ignoredDevName));
                        if (ignoreDev != null)
                        {
                            existingDevices.Remove(ignoreDev);
                        }
                    }

                    // SetBatchDevNames already skips names present in the project, so only the
                    // first name, the one typed in, can match here.
                    foreach (string devName in batchDevNames)
                    {
                        object tmpDevice = existingDevices.FirstOrDefault((item) => string.Equals((item as IDevice)?.Name, devName));
                        if (tmpDevice != null)
                        {
                            return IoC.Get<ILanguageManager>().GetString("CMS_ERROR_1_DEVICE_EXIST");
                        }
                    }

                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds the new device after changed product type.
        /// </summary>
        /// <param name="newDevXElement">New dev x element.</param>
        public void AddNewDeviceAfterChangedProductType(XElement newDevXElement)
        {
            // All six attributes must exist, ProductType included, although its value is not read;
            // otherwise nothing happens and nothing is logged.
            if (newDevXElement != null
                && newDevXElement.Attribute("Name") != null
                && newDevXElement.Attribute("ProductClassCode") != null
                && newDevXElement.Attribute("ProductCode") != null
                && newDevXElement.Attribute("LatestVersion") != null
                && newDevXElement.Attribute("ProductType") != null)
            {
                // With a count of 1 the existing device name is returned unchanged as the only
                // entry.
                ObservableCollection<string> names = this.SetBatchDevNames(newDevXElement.Attribute("Name").Value.ToString(), 1);
                IEnumerable<XElement> descendents = newDevXElement?.Descendants();
                // CHANGE_TYPE restores the device-specific data before the add; the result is not
                // used and a rethrown exception reaches the caller.
                this.AddDevice(
                    newDevXElement.Attribute("ProductClassCode").Value.ToString(),
                    newDevXElement.Attribute("ProductCode").Value.ToString(),
                    newDevXElement.Attribute("LatestVersion").Value.ToString(),
                    names,
                    CloneType.CHANGE_TYPE,
                    descendents.FirstOrDefault());
            }
        }

        /// <summary>
        /// Writes the error log message.
        /// </summary>
        /// <param name="needWriteToLogFile">if set to <c>true</c> [need write to log file].</param>
        /// <param name="needWriteToDebug">if set to <c>true</c> [need write to debug].</param>
        /// <param name="ownTitle">The own title.</param>
        /// <param name="otherMessage">The other message.</param>
        /// <param name="ex">The ex.</param>
        private void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 is the caller, so a message reads like
            // "[DeviceOperationManager]DeviceOperationManager/Device_RunDevicePaste deviceXElement
            // is null".
            MethodBase mb = new StackTrace().GetFrame(1).GetMethod();

            var errorMsg = ownTitle + mb.ReflectedType.Name + "/" + mb.Name + " " + otherMessage;

            // Output goes to LogService only when needWriteToLogFile is true; with an exception
            // the exception is passed along too.
            if (ex == null)
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(errorMsg);
                }
            }
            else
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(errorMsg, ex);
                }
            }
        }

        #region IDisposable Support

        /// <summary>
        /// To detect redundant Dispose calls
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes the handler hand-over and the list removal happen at most once per
            // instance.
            if (!this.disposedValue)
            {
                DeviceCommonFunctionManager.RunDevicePasteEvent -= this.Device_RunDevicePaste;
                LiveManagers.Remove(this);
                if (DeviceCommonFunctionManager.RunDevicePasteEvent == null && LiveManagers.Count > 0)
                {
                    // The replacement is the newest manager still alive. With managers A then B,
                    // disposing A moves the handler to B; disposing B first changes nothing,
                    // because A still holds it.
                    DeviceCommonFunctionManager.RunDevicePasteEvent += LiveManagers[LiveManagers.Count - 1].Device_RunDevicePaste;
                }

                // Clearing the project means a later AddDevice call would look up the solution's
                // current project again.
                this.CurProject = null;

                this.disposedValue = true;
            }
        }

        #endregion IDisposable Support

        // Make the device operation mangaer can be disposed.
        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
        }
    }
}
