/*
 * Builds and drives the tree node for downloading parameter backup files to a PLC's target
 * devices. The constructor picks the target count from the product series and subscribes to two
 * completion events of the communication process manager. The handlers re-raise those events on
 * this object's own events, and Dispose removes the subscriptions.
 * GetParameterBackupRestoreItemsList reads each target's parameters into rows, GetExecutedDevice
 * turns the selected rows into a bit mask, and DownloadBackupFile and
 * ExeGetResultDownloadParamBackupFile hand requests to the process manager. AppendTreeNode adds
 * the node and wires its double-click to open one cached view, whose view model takes its
 * ContentId from the stored parent node.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace PelreLin.DranoVel.Plc.Function.DownloadBackupFile
{
    /// <summary>
    /// Expects its resource to expose Communication.ProcessManager and ParameterUnit; the
    /// operations that use them check for null and then log, return a message, or do nothing.
    /// </summary>
    public class PlcDownloadBackupFile : PlcNodeBase, IDisposable
    {
        #region Variables
        /// <summary>
        /// Set in the constructor and cleared by Dispose, after which the operations that use it
        /// send nothing or log an error.
        /// </summary>
        public IPlcResource DeviceReource { get; private set; }

        /// <summary>
        /// Raised once by CleanBeforeRemoveToolNode, which then drops every subscriber.
        /// </summary>
        public event EventHandler OnRemoveToolNode;
        /// <summary>
        /// Re-raised from the process manager event of the same name with the same three arguments.
        /// </summary>
        public event Action<string, string, ResultStatus> OnFinishDownloadParamBackupFile;
        /// <summary>
        /// Same pattern for the result query: the five arguments are passed through unchanged.
        /// </summary>
        public event Action<Int16, Int16, Int16, string, ResultStatus> OnFinishGetResultDownloadParamBackupFile;

        /// <summary>
        /// Used both as this object's Name and as the text of the tree node created in
        /// AppendTreeNode.
        /// </summary>
        public const string NODE_NAME = "DownloadBackupFile";

        /// <summary>
        /// Compared against the upper-cased product series in the constructor; any other series
        /// leaves DeviceNumber at 0.
        /// </summary>
        public const string ProductSeries_AS100 = "AS100";
        public const string ProductSeries_AS200 = "AS200";
        public const string ProductSeries_AS300 = "AS300";

        private ITreeNodeItem treeNode;
        private PlcDownloadBackupFileView downloadBackupFileView;

        /// <summary>
        /// Ignore-check parameters are found by ID rather than address: target i uses ID 736 + 5 *
        /// i, so target 2 uses 746.
        /// </summary>
        private const int BACKUP_RESTORE_IGNORE_COMATIPBILITY_RULE_PARAM_BEGIN_ID = 736;
        private const int BACKUP_RESTORE_IGNORE_COMATIPBILITY_RULE_PARAM_OFFSET_ID = 5;

        /// <summary>
        /// Target i's block starts at 0x8802 + 14 * i; the four fields take 2 + 2 + 8 + 1 = 13 of
        /// those 14 addresses.
        /// </summary>
        public int BACKUP_RESTORE_PARAM_BEGIN_ADDRESS = 0x8802;
        public int BACKUP_RESTORE_PARAM_ADDRESS_LENGTH = 14;

        /// <summary>
        /// Field widths in addresses, added in the order IP, ID, password, compatibility check to
        /// find where each field starts.
        /// </summary>
        public const int Param_Length_IP = 2;
        public const int Param_Length_ID = 2;
        public const int Param_Length_Password = 8;
        public const int Param_Length_Compatible_Check = 1;

        /// <summary>
        /// Copied into DeviceNumber once in the constructor, so changing these fields later does
        /// not change the row count.
        /// </summary>
        public int BACKUP_RESTORE_PARAM_DEVICE_NUM_AS300 = 16;
        public int BACKUP_RESTORE_PARAM_DEVICE_NUM_AS200 = 8;
        public int BACKUP_RESTORE_PARAM_DEVICE_NUM_AS100 = 8;
        /// <summary>
        /// Number of backup targets; bounds the row loop and sizes the BitArray in
        /// GetExecutedDevice.
        /// </summary>
        private int DeviceNumber;

        public const string ERROR_TITLE_NAME = "[PlcDownloadBackupFile]";

        #endregion

        #region IDispose
        /// <summary>
        /// Set by the first Dispose call so later calls skip the unsubscribe and clearing.
        /// </summary>
        private bool disposedValue;

        public PlcDownloadBackupFile(IPlcResource resource) : base(resource)
        {
            DeviceReource = resource;
            // Registered and looked up under NODE_NAME (PlcDeviceBase.DownloadBackupParameter).
            this.Name = NODE_NAME;
            // Subscribes only when the whole chain exists; Dispose checks the same chain before
            // unsubscribing.
            if (DeviceReource != null && DeviceReource.Communication != null && DeviceReource.Communication.ProcessManager != null)
            {
                DeviceReource.Communication.ProcessManager.OnFinishDownloadParamBackupFile += ProcessManager_OnFinishDownloadParamBackupFile;
                DeviceReource.Communication.ProcessManager.OnFinishGetResultDownloadParamBackupFile += ProcessManager_OnFinishGetResultDownloadParamBackupFile;
            }

            // ToUpper makes the match case-insensitive, so "as300" selects 16 targets.
            string productSeries = this.Device.DeviceDescription.Product.ProdSeries.ToUpper();
            if (productSeries == ProductSeries_AS200)
                DeviceNumber = BACKUP_RESTORE_PARAM_DEVICE_NUM_AS200;
            else if (productSeries == ProductSeries_AS300)
                DeviceNumber = BACKUP_RESTORE_PARAM_DEVICE_NUM_AS300;
            else if (productSeries == ProductSeries_AS100)
                DeviceNumber = BACKUP_RESTORE_PARAM_DEVICE_NUM_AS100;
        }

        /// <summary>
        /// The disposing flag is not consulted, so the finalizer's Dispose(false) also unsubscribes
        /// and clears the references.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (DeviceReource != null && DeviceReource.Communication != null && DeviceReource.Communication.ProcessManager != null)
                {
                    DeviceReource.Communication.ProcessManager.OnFinishDownloadParamBackupFile -= ProcessManager_OnFinishDownloadParamBackupFile;
                    DeviceReource.Communication.ProcessManager.OnFinishGetResultDownloadParamBackupFile -= ProcessManager_OnFinishGetResultDownloadParamBackupFile;
                }
                treeNode = null;
                DeviceReource = null;
                downloadBackupFileView = null;
                disposedValue = true;
            }
        }

        ~PlcDownloadBackupFile()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Raises OnRemoveToolNode before nulling it, so current listeners hear of the removal once
        /// and no later raise reaches them; base cleanup runs last.
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            OnRemoveToolNode?.Invoke(this, EventArgs.Empty);
            OnRemoveToolNode = null;
            base.CleanBeforeRemoveToolNode();
        }

        /// <summary>
        /// Sends each non-null request to the process manager in list order; a null or empty list,
        /// or a missing process manager, sends nothing. An exception stops the remaining requests
        /// and is logged. Completion arrives later through OnFinishDownloadParamBackupFile.
        /// </summary>
        public void DownloadBackupFile(ObservableCollection<DownloadParameterBackupFileRequest> selectedBackupRestoreItemsList)
        {
            try
            {
                if (selectedBackupRestoreItemsList != null && selectedBackupRestoreItemsList.Count > 0 &&
                    DeviceReource != null && DeviceReource.Communication != null && DeviceReource.Communication.ProcessManager != null)
                {
                    foreach (var item in selectedBackupRestoreItemsList)
                    {
                        if (item != null)
                            DeviceReource.Communication.ProcessManager.ExeDownloadParameterBackup(item);
                    }
                }
            }
            catch (Exception ex)
            { WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex); }
        }

        /// <summary>
        /// Builds one row per target, from 0 to DeviceNumber - 1, with parameter items looked up by
        /// address and the ignore-check bits packed into a number. Rows start unselected. On an
        /// exception the rows built so far are returned and the error is logged.
        /// </summary>
        public ObservableCollection<ParameterBackupRestoreItem> GetParameterBackupRestoreItemsList()
        {
            ObservableCollection<ParameterBackupRestoreItem> parameterBackupRestoreItemsList = new ObservableCollection<ParameterBackupRestoreItem>();
            try
            {
                if (DeviceReource != null && DeviceReource.ParameterUnit != null)
                {
                    for (int i = 0; i < DeviceNumber; i++)
                    {
                        // For i = 1: IP at 0x8810, ID at 0x8812, password at 0x8814, compatibility
                        // mode at 0x881C.
                        int ipBeginDriver = i * BACKUP_RESTORE_PARAM_ADDRESS_LENGTH + BACKUP_RESTORE_PARAM_BEGIN_ADDRESS;
                        IParameterItem ipAddressParameter = DeviceReource.ParameterUnit.GetParameterByAddress(ipBeginDriver);

                        int idBeginDriver = ipBeginDriver + Param_Length_IP;
                        IParameterItem idParameter = DeviceReource.ParameterUnit.GetParameterByAddress(idBeginDriver);

                        int passwordBeginDriver = idBeginDriver + Param_Length_ID;
                        IParameterItem passwordParameter = DeviceReource.ParameterUnit.GetParameterByAddress(passwordBeginDriver);

                        int compatibilityModeBeginDriver = passwordBeginDriver + Param_Length_Password;
                        IParameterItem compatibilityModeParameter = DeviceReource.ParameterUnit.GetParameterByAddress(compatibilityModeBeginDriver);

                        compatibilityModeBeginDriver += Param_Length_Compatible_Check;

                        // Four parameters share this ID and are told apart by index 0 to 3, one
                        // per bit.
                        int ignoreCheckSettingIDBeginDriver = BACKUP_RESTORE_IGNORE_COMATIPBILITY_RULE_PARAM_BEGIN_ID + (i * BACKUP_RESTORE_IGNORE_COMATIPBILITY_RULE_PARAM_OFFSET_ID);
                        // The as cast yields null for a missing or non-PlcParameter item, so
                        // reading BufferValue throws and the catch ends the loop.
                        double bit0 = (DeviceReource.ParameterUnit.GetParameter(ignoreCheckSettingIDBeginDriver, 0) as PlcParameter).BufferValue;
                        double bit1 = (DeviceReource.ParameterUnit.GetParameter(ignoreCheckSettingIDBeginDriver, 1) as PlcParameter).BufferValue;
                        double bit2 = (DeviceReource.ParameterUnit.GetParameter(ignoreCheckSettingIDBeginDriver, 2) as PlcParameter).BufferValue;
                        double bit3 = (DeviceReource.ParameterUnit.GetParameter(ignoreCheckSettingIDBeginDriver, 3) as PlcParameter).BufferValue;

                        // Weights 1, 2, 4, 8: bits 1, 0, 1, 1 give 1 + 0 + 4 + 8 = 13.
                        double ignoreCheckSettingParameter = bit0 + (bit1 * 2) + (bit2 * 4) + (bit3 * 8);

                        ParameterBackupRestoreItem parameterBackupRestoreItem = new ParameterBackupRestoreItem();
                        // Localized CMS_DOWNLOAD_BACKUP_TargetDevice text plus i + 1, so the first
                        // row ends in 1.
                        parameterBackupRestoreItem.Name = UIFrameworkManager.LanguageManager.GetString("CMS_DOWNLOAD_BACKUP_TargetDevice") + (i + 1).ToString();
                        parameterBackupRestoreItem.IsSelected = false;
                        parameterBackupRestoreItem.IPAddressParameter = ipAddressParameter;
                        parameterBackupRestoreItem.IDParameter = idParameter;
                        parameterBackupRestoreItem.IPasswordParameter = passwordParameter;
                        parameterBackupRestoreItem.ICompatibilityModeParameter = compatibilityModeParameter;
                        parameterBackupRestoreItem.IIgnoreCheckSettingParameter = ignoreCheckSettingParameter;

                        parameterBackupRestoreItemsList.Add(parameterBackupRestoreItem);
                    }
                }
                else
                {
                    // Logs which link was missing; an empty list is still returned.
                    if (DeviceReource == null)
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    else
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.ParameterUnit is null");
                }
            }
            catch (Exception ex)
            { WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex); }

            return parameterBackupRestoreItemsList;
        }

        /// <summary>
        /// Sets bit i when row i is selected, so rows 0 and 2 selected among 8 give 0b101 = 5.
        /// Returns 0 for a null or empty list. A row past DeviceNumber makes the BitArray index
        /// throw, which is logged and leaves 0.
        /// </summary>
        public uint GetExecutedDevice(ObservableCollection<ParameterBackupRestoreItem> parameterBackupRestoreItemsList)
        {
            uint result = 0x00;
            try
            {
                if (parameterBackupRestoreItemsList != null && parameterBackupRestoreItemsList.Count > 0)
                {
                    BitArray bits = new BitArray(DeviceNumber);
                    // One int holds all bits, since DeviceNumber is at most 16 for the known
                    // series; CopyTo puts bit 0 in the least significant bit.
                    int[] integers = new int[1];
                    int i = 0;
                    foreach (var item in parameterBackupRestoreItemsList)
                    {
                        if (item != null && item.IsSelected == true)
                            bits[i] = true;
                        else
                            bits[i] = false;
                        i++;
                    }

                    bits.CopyTo(integers, 0);
                    // With at most 16 bits the int stays non-negative, so the parse returns it
                    // unchanged.
                    uint.TryParse(integers[0].ToString(), out result);
                }
            }
            catch (Exception ex)
            { WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex); }

            return result;
        }

        /// <summary>
        /// Returns true once the query is handed to the process manager; the outcome arrives later
        /// through OnFinishGetResultDownloadParamBackupFile. Without a process manager it returns
        /// false, with the localized BOP_UPDATE_FAILED text in message.
        /// </summary>
        public bool ExeGetResultDownloadParamBackupFile(out string message)
        {
            bool result = false;
            message = string.Empty;

            try
            {
                if (DeviceReource != null && DeviceReource.Communication != null &&
                    DeviceReource.Communication.ProcessManager != null)
                {
                    result = true;
                    DeviceReource.Communication.ProcessManager.ExeGetResultDownloadParamBackupFile();
                }
                else
                {
                    message = UIFrameworkManager.LanguageManager.GetString("BOP_UPDATE_FAILED");

                }

            }
            catch (Exception ex)
            { WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex); }

            return result;
        }

        /// <summary>
        /// Adds a child under sourceNode whose double-click opens the view and whose Key picks its
        /// display text. It then stores sourceNode itself, whose ContentId the view model copies. A
        /// null sourceNode is only logged.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            try
            {
                if (sourceNode != null)
                {
                    var downloadBackupFileNode = TreeNodeItem.Create(NODE_NAME, "/PelreLin.DranoVel.PI;component/Resources/Images/Commission/ParameterBackupRestore/CMS_PARAMETER_BACKUP_RESTORE.ico");

                    //Registrar condition for this node in command manager
                    var cmdDownload = UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand));

                    if (downloadBackupFileNode != null)
                    {
                        //register tree node double click event
                        downloadBackupFileNode.DoubleClick = OnShowParameterBackupRestoreView;

                        //Set the language key,the Tmp node will display
                        downloadBackupFileNode.Key = "CMS_DOWNLOAD_BACKUP_FILE";
                    }

                    if (sourceNode.Nodes != null)
                    {
                        sourceNode.Nodes.Add(downloadBackupFileNode);
                    }

                    treeNode = sourceNode;
                }
                else
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "sourceNode is null", null);
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// Show download backup file view
        /// </summary>
        private void OnShowParameterBackupRestoreView()
        {
            try
            {
                PlcDownloadBackupFileView view;
                PlcDownloadBackupFileViewModel viewModel;
                // One view is reused while it is open; the Closed handler clears the cache so the
                // next call builds a fresh view and view model.
                if (downloadBackupFileView == null)
                {
                    //new View
                    view = new PlcDownloadBackupFileView();

                    //new ViewModel
                    viewModel = new PlcDownloadBackupFileViewModel(this);

                    //Bind View with ViewModel
                    view.DataContext = viewModel;
                    downloadBackupFileView = view;

                    if (treeNode != null)
                        viewModel.ContentId = treeNode.ContentId;

                    // Disposes the view model and forgets the view, so reopening after a close
                    // never reuses a disposed view model.
                    viewModel.Closed += new EventHandler(delegate (object sender, EventArgs e)
                    {
                        downloadBackupFileView = null;
                        viewModel.Dispose();
                        view = null;
                        viewModel = null;
                    });
                }

                // The view model is the layout entry, so presence is checked by it rather than by
                // the view.
                var downloadBackupFileViewDataSourceObject = downloadBackupFileView.DataContext as PlcDownloadBackupFileViewModel;

                // A panel that is already open is activated instead of being added a second time.
                if (!UIFrameworkManager.LayoutManager.Layouts.Contains(downloadBackupFileViewDataSourceObject))
                {
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(downloadBackupFileView);
                }
                else
                {
                    downloadBackupFileViewDataSourceObject.IsActive = true;
                }
            }
            catch (Exception ex)
            { WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex); }
        }

        /// <summary>
        /// Opens or activates the panel through the layout manager itself and returns null, so
        /// callers get no element back.
        /// </summary>
        public override FrameworkElement GetView()
        {
            try
            {
                OnShowParameterBackupRestoreView();
            }
            catch (Exception ex)
            { WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex); }

            return null;
        }

        private void ProcessManager_OnFinishDownloadParamBackupFile(string arg1, string arg2, ResultStatus arg3)
        {
            if (OnFinishDownloadParamBackupFile != null)
                OnFinishDownloadParamBackupFile?.Invoke(arg1, arg2, arg3);
        }

        private void ProcessManager_OnFinishGetResultDownloadParamBackupFile(Int16 arg1, Int16 arg2, Int16 arg3, string arg4, ResultStatus arg5)
        {
            if (OnFinishGetResultDownloadParamBackupFile != null)
                OnFinishGetResultDownloadParamBackupFile?.Invoke(arg1, arg2, arg3, arg4, arg5);
        }

        #region Log相关
        /// <summary>
        /// Builds title + calling class + "/" + method + " " + text, such as
        /// "[PlcDownloadBackupFile]PlcDownloadBackupFile/GetExecutedDevice " from that method's
        /// catch. It logs the exception with the message when one is given.
        /// </summary>
        public void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            // Frame 0 is this method and frame 1 its direct caller; a call made through another
            // helper would name that helper instead.
            MethodBase method = st.GetFrame(1).GetMethod();
            string message = ownTitle + method.ReflectedType.Name + "/" + method.Name + " " + otherMessage;
            if (ex == null)
            {
                if (needWriteToLogFile == true)
                    LogService.Error(message);
            }
            else
            {
                if (needWriteToLogFile == true)
                    LogService.Error(message, ex);
            }
        }
        #endregion
    }
}
