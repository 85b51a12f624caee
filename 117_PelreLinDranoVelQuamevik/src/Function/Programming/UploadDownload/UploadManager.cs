/*
 * Drives uploading a program from a connected controller and reflects progress and errors on a
 * tree of UploadItem nodes shown to the user. GetUploadItem lazily builds the tree, a root node
 * with one object-code child, and records each node under its resource key so a language change
 * can relabel it. InitialUploadItem decides whether the child is enabled and then derives the
 * root's check status from its children. StartUploadFromDevice verifies communication, requests
 * controller information and, once that completes, walks the tree. Finish and progress events from
 * the communication manager update the object-code node, which they find by its localized name;
 * Dispose detaches handlers and releases the tree.
 */
namespace PelreLin.DranoVel.Quamevik.Function.Programming.UploadDownload
{
    #region using directives

    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.UIFramework;
    using System;
    using System.Collections.Generic;
    using System.Linq;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;

    #endregion

    /// <summary>
    /// Upload Manager Class
    /// </summary>
    public class UploadManager : IDisposable
    {
        /// <summary>
        /// Root of the item tree; null until GetUploadItem runs and reset to null by Dispose.
        /// StartUploadFromDevice and the event handlers dereference it without a check, so
        /// GetUploadItem has to be called first.
        /// </summary>
        private UploadItem uploadItem;
        /// <summary>
        /// Maps each resource key to its node so LanguageManager_LanguageChanged can fetch the
        /// label again in the new language. Keys are added only while the tree is built, and
        /// Dictionary.Add throws if a key is already present.
        /// </summary>
        private Dictionary<string, UploadItem> uploadItemDic = new Dictionary<string, UploadItem>();
        /// <summary>
        /// Source of every device operation here: communication verification, controller
        /// information, stopping communication and the upload events.
        /// </summary>
        private CommProcessManager communicationProcessMgr;
        private IQuamevikControllerResource quamevikResource;
        /// <summary>
        /// Supplies a temporary directory path on demand; cleared in Dispose.
        /// </summary>
        private Func<string> getTempFileDirPath;
        private PelreLin.DranoVel.Programming.Project.UI.Function.ProgrammingProjectFunction programmingProjectFunction;

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadManager" /> class.
        /// </summary>
        public UploadManager(CommProcessManager communicationProcessMgr, IQuamevikControllerResource quamevikResource, Func<string> getTempFileDirPath, PelreLin.DranoVel.Programming.Project.UI.Function.ProgrammingProjectFunction programmingProjectFunction)
        {
            this.communicationProcessMgr = communicationProcessMgr;
            this.quamevikResource = quamevikResource;
            this.getTempFileDirPath = getTempFileDirPath;
            this.programmingProjectFunction = programmingProjectFunction;
            // The language manager is global, so this subscription keeps the instance reachable
            // until Dispose removes it.
            UIFrameworkManager.LanguageManager.LanguageChanged += this.LanguageManager_LanguageChanged;
        }

        /// <summary>
        /// Handles the LanguageChanged event of the LanguageManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Nothing to relabel before GetUploadItem has built the tree.
            if (this.uploadItem != null)
            {
                foreach (KeyValuePair<string, UploadItem> item in this.uploadItemDic)
                {
                    // For example, the "BOP_OBJECT_CODE" entry gets that key's text in the new
                    // language. This matters beyond display: InitialUploadItem, DoUploadItem and
                    // both upload handlers find the object-code node by comparing Name with the
                    // current language text, so a stale label would make those lookups miss.
                    item.Value.Name = UIFrameworkManager.LanguageManager.GetString(item.Key);
                }
            }
        }

        /// <summary>
        /// Register upload function event
        /// </summary>
        private void RegisterUploadFunctionEvent()
        {
            // Pairs the byte-code progress event and the finish event with their handlers;
            // DisposeUploadEvent removes exactly this pair.
            this.communicationProcessMgr.OnProgressUploadProgramByteCodeEvent += this.OnProgressUploadProgramByteCodeEvent;
            this.communicationProcessMgr.OnFinishUploadProgramEvent += this.UploadProgramEventHandler;
        }

        /// <summary>
        /// Dispose upload event
        /// </summary>
        private void DisposeUploadEvent()
        {
            // Mirror of RegisterUploadFunctionEvent, called from Dispose.
            this.communicationProcessMgr.OnProgressUploadProgramByteCodeEvent -= this.OnProgressUploadProgramByteCodeEvent;
            this.communicationProcessMgr.OnFinishUploadProgramEvent -= this.UploadProgramEventHandler;
        }

        /// <summary>
        /// Gets the upload item.
        /// </summary>
        /// <returns>return the UploadItem</returns>
        public UploadItem GetUploadItem()
        {
            //// Create Root Node
            if (this.uploadItem == null)
            {
                // Runs only on the first call; later calls return the same root with its existing
                // child.
                this.uploadItem = new UploadItem(UIFrameworkManager.LanguageManager.GetString("PRG_Programming"), string.Empty, true);
                this.uploadItem.PasswordPageType = PasswordPageType.None;
                this.uploadItem.DeviceSettingVisible = true;
                // Registered under the resource key, not the label, so relabeling can look the
                // text up again.
                this.uploadItemDic.Add("PRG_Programming", this.uploadItem);

                //// Create Object Code Node
                UploadItem objCodePageItem = new UploadItem(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"), string.Empty, false) { ParentNode = this.uploadItem };
                // The child is linked both ways: ParentNode is set on the child, and SetChildItem
                // adds it to the root.
                this.uploadItem.SetChildItem(objCodePageItem);
                // Handlers find this node through its localized name, so the entry keeps its Name
                // in step with this key.
                this.uploadItemDic.Add("BOP_OBJECT_CODE", objCodePageItem);
            }

            // Same instance each time until Dispose clears it.
            return this.uploadItem;
        }

        /// <summary>
        /// Plcs the start upload from device.
        /// </summary>
        public void StartUploadFromDevice()
        {
            // An Invalid root stops here, before any status change or communication check;
            // SetUploadFailure leaves the root in this state.
            if (this.uploadItem.CheckStatus == CheckStatus.Invalid)
            {
                return;
            }
            else if (this.uploadItem.ChildItems.Where(item => item.CheckStatus != CheckStatus.Invalid && item.IsSelected != false).Any())
            {
                // The root is marked as uploading only when at least one child is selected and not
                // Invalid. Otherwise its status stays as it was, but verification below still
                // runs.
                this.uploadItem.SetStatus(UploadStatus.Uploading);
            }

            // Checks the communication service before anything is requested from the controller.
            var verifyResult = this.communicationProcessMgr.VerifyCommgrCommunication();

            // Each listed failure marks the root as wrong and failed with a localized reason, then
            // returns. Any other result, success included, falls through to the controller
            // information request.
            switch (verifyResult)
            {
                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.Commgr_Not_Started:
                    uploadItem.IsWrongStatus = true;
                    this.uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START");
                    this.uploadItem.SetStatus(UploadStatus.Failure);
                    return;

                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.Without_ConnectVM:
                    uploadItem.IsWrongStatus = true;
                    this.uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED");
                    this.uploadItem.SetStatus(UploadStatus.Failure);
                    return;

                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.Comm_Setup_Error:
                    uploadItem.IsWrongStatus = true;
                    this.uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                    this.uploadItem.SetStatus(UploadStatus.Failure);
                    return;

                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.Find_Device_Fail:
                    uploadItem.IsWrongStatus = true;
                    this.uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
                    this.uploadItem.SetStatus(UploadStatus.Failure);
                    return;

                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.Find_Another_Device:
                    uploadItem.IsWrongStatus = true;
                    this.uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED");
                    this.uploadItem.SetStatus(UploadStatus.Failure);
                    return;
            }

            // Subscribes before starting the request, so a completion raised during the call is
            // still handled. The handler removes itself, and the next call subscribes again.
            this.communicationProcessMgr.OnFinishGetControllerInformation += this.OnUploadFinishGetControllerInformation;
            // The result arrives through OnUploadFinishGetControllerInformation, not as a return
            // value.
            this.communicationProcessMgr.ExeControllerInformation();
        }

        /// <summary>
        /// Handles the UnpredictedFailOccurred event of the Communication control.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void Communication_UnpredictedFailOccurred(PelreLin.DranoVel.Product.Function.Communication.IDeviceCommunication obj)
        {
            // Stops all communication first, then marks the whole tree as failed.
            this.communicationProcessMgr.ExeStopAllCommunicationFunction();
            this.SetUploadFailure(this.uploadItem);
        }

        /// <summary>
        /// Sets the upload failure.
        /// </summary>
        /// <param name="item">The item.</param>
        private void SetUploadFailure(UploadItem item)
        {
            // Recurses depth-first, so every descendant is handled before the node itself.
            if (item.ChildItems.Count() > 0)
            {
                //// if this item have child then restore child item.
                foreach (var childItem in item.ChildItems)
                {
                    this.SetUploadFailure(childItem);
                }
            }

            // Only nodes that are selected and not yet Invalid get the failure message and status;
            // unselected nodes keep their description.
            if (item.IsSelected != false && (item.CheckStatus != CheckStatus.Invalid))
            {
                item.Description = UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE");
                item.SetStatus(UploadStatus.Failure);
            }

            // Every visited node ends Invalid, selected or not. A later StartUploadFromDevice
            // therefore returns at its first check.
            item.CheckStatus = CheckStatus.Invalid;
        }

        /// <summary>
        /// Called when [upload finish get control information].
        /// </summary>
        /// <param name="deviceInfo">The device information.</param>
        /// <param name="error">The error.</param>
        /// <param name="result">The result.</param>
        private void OnUploadFinishGetControllerInformation(DeviceInfomation deviceInfo, string error, ResultStatus result)
        {
            // Controller information was obtained, so the tree is walked and selected items are
            // uploaded.
            if (result == ResultStatus.Complete)
            {
                this.DoUploadItem(this.uploadItem);
            }
            else
            {
                // This one error code is replaced by a localized communication-failure message;
                // any other error text is shown and stored as received.
                if (error == "0200.0007")
                {
                    error = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                }

                // The same text is shown in an error dialog and then stored as the root's
                // description.
                PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(
                    error,
                    UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Error_Message"),
                    string.Empty,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Asterisk,
                    PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.ForceSetEN);

                // The root records the failure; its children are left unchanged on this path.
                this.uploadItem.Description = error;
                this.uploadItem.SetStatus(UploadStatus.Failure);
            }

            // Removed on both paths, so one request is handled exactly once.
            this.communicationProcessMgr.OnFinishGetControllerInformation -= this.OnUploadFinishGetControllerInformation;
        }

        /// <summary>
        /// Plcs the stop upload from device.
        /// </summary>
        public void StopUploadFromDevice()
        {
            // Stops every communication function, not only the upload.
            this.communicationProcessMgr.ExeStopAllCommunicationFunction();
        }

        /// <summary>
        /// Initial UploadItem
        /// </summary>
        public void InitialUploadItem()
        {
            // Does nothing if GetUploadItem has not built the tree yet.
            UploadItem rootUploadItem = this.uploadItem;
            if (rootUploadItem != null)
            {
                // 初始化Item內容
                UploadItem item = rootUploadItem.ChildItems.FirstOrDefault(childItem => childItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE")));
                // The child starts disabled and Invalid, and only passing all checks below enables
                // it. It is found by its current localized name, so FirstOrDefault finds it only
                // while Name matches the current language text.
                item.CheckStatus = CheckStatus.Invalid;
                item.IsEnabled = false;

                // Check 是否支援 Plc Function
                if (!this.CheckPlcFunctionEnable(rootUploadItem))
                {
                    // Any early return leaves the child disabled and Invalid and skips
                    // SetUploadItemStatus, so the root's status is not recomputed.
                    return;
                }

                // Check 是否有與 Controller Communication Pass (Ki Setting)
                if (!this.CheckCommunicationIsConnected(rootUploadItem))
                {
                    return;
                }

                // Check 是否有建立 Oscilloscope 連線 (Oscilloscope Capture)
                if (this.CheckOscilloscopeIsCapturing(rootUploadItem))
                {
                    return;
                }

                // Check 是否有與 Plc Communication Pass ( EtherCat Setting )
                if (!this.CheckPlcCommunicationIsConnected(rootUploadItem))
                {
                    return;
                }

                item.CheckStatus = CheckStatus.Normal;
                item.IsEnabled = true;

                this.SetUploadItemStatus();
            }
        }

        /// <summary>
        /// Checks the plc function enable.
        /// </summary>
        /// <param name="uploadItem">The upload item.</param>
        /// <returns>true is pass</returns>
        private bool CheckPlcFunctionEnable(UploadItem uploadItem)
        {
            return true;
        }

        /// <summary>
        /// Checks the communication is connected.
        /// </summary>
        /// <param name="uploadItem">The upload item.</param>
        /// <returns>true is pass</returns>
        private bool CheckCommunicationIsConnected(UploadItem uploadItem)
        {
            return true;
        }

        /// <summary>
        /// Checks the oscilloscope is capturing.
        /// </summary>
        /// <param name="uploadItem">The upload item.</param>
        /// <returns>true is pass</returns>
        private bool CheckOscilloscopeIsCapturing(UploadItem uploadItem)
        {
            return true;
        }

        /// <summary>
        /// Checks the plc communication is connected.
        /// </summary>
        /// <param name="uploadItem">The upload item.</param>
        /// <returns>true is pass</returns>
        private bool CheckPlcCommunicationIsConnected(UploadItem uploadItem)
        {
            return true;
        }

        /// <summary>
        /// Sets the upload item status.
        /// </summary>
        private void SetUploadItemStatus()
        {
            // Normal and Correcting both count as usable children.
            IEnumerable<UploadItem> nomalChildItem = this.uploadItem.ChildItems.Where(item => item.CheckStatus == CheckStatus.Normal || item.CheckStatus == CheckStatus.Correcting);
            IEnumerable<UploadItem> wrongChildItem = this.uploadItem.ChildItems.Where(item => item.CheckStatus == CheckStatus.Invalid);

            // The root is Normal only if every child is usable, Invalid if every child is Invalid,
            // and None for a mix. With ChildItemCount 1 and the one child Normal, 1 == 1 gives
            // Normal. With no children both counts are 0, which also yields Normal.
            if (nomalChildItem.Count() == this.uploadItem.ChildItemCount)
            {
                uploadItem.CheckStatus = CheckStatus.Normal;
            }
            else if (wrongChildItem.Count() == this.uploadItem.ChildItemCount)
            {
                uploadItem.CheckStatus = CheckStatus.Invalid;
            }
            else
            {
                uploadItem.CheckStatus = CheckStatus.None;
            }
        }

        /// <summary>
        /// Does the upload item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void DoUploadItem(UploadItem item)
        {
            // Descendants are processed before the parent's own upload check, so nested nodes go
            // first.
            foreach (UploadItem subItem in item.ChildItems)
            {
                // 如果subItem有子Item則先呼叫DoUploadItem
                if (subItem.ChildItemCount > 0)
                {
                    // Recursion depth follows the depth of the tree.
                    this.DoUploadItem(subItem);
                }

                // 最後才上傳subItem相關檔案
                if (subItem.IsSelected == true && subItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE")) && subItem.CheckStatus != CheckStatus.Invalid)
                {
                    // Only triggered by a child that is selected, not Invalid, and whose name
                    // equals the localized object-code label.
                    this.DoUploadObjectCode();
                }
            }
        }

        /// <summary>
        /// Does the upload Object Code.
        /// </summary>
        private void DoUploadObjectCode()
        {
        }

        /// <summary>
        /// Handles the upload program result.
        /// </summary>
        /// <param name="result">Upload plc object</param>
        /// <param name="resultStatus">Operation result status</param>
        private void UploadProgramEventHandler(PelreLin.DranoVel.Communication.CommProcessUtility.UploadResult result, ResultStatus resultStatus)
        {
            // Looks the node up by its current localized label. If nothing matches, the result is
            // ignored.
            UploadItem uploadItem = this.uploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"));
            if (uploadItem == null)
            {
                return;
            }

            // Complete is the only success value; every other status goes to the error mapping
            // below.
            switch (resultStatus)
            {
                case ResultStatus.Complete:
                    // On success the subroutine password is handled first, then the byte code is
                    // restored using the same password.
                    this.UploadSubroutinePassword(result.PLCSubPassword);
                    this.UploadObjectCode(result.UploadByteCode, result.PLCSubPassword);
                    break;
                default:
                    // Known error codes map to specific localized descriptions, and any other code
                    // falls back to the generic upload-failure text. Every branch ends with the
                    // node in Failure.
                    if (result.UploadLastErrorMsg == "0202.0011")
                    {
                        uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_UPLOAD_PRG_NO_SOURCE_CODE");
                        uploadItem.SetStatus(UploadStatus.Failure);
                    }
                    else if (result.UploadLastErrorMsg == "0200.0004")
                    {
                        uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_ID_INCONSISTENT");
                        uploadItem.SetStatus(UploadStatus.Failure);
                    }
                    else if (result.UploadLastErrorMsg == "0200.0005")
                    {
                        uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT");
                        uploadItem.SetStatus(UploadStatus.Failure);
                    }
                    else if (result.UploadLastErrorMsg == "0200.0006")
                    {
                        uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                        uploadItem.SetStatus(UploadStatus.Failure);
                    }
                    else if (result.UploadLastErrorMsg == "0202.0004")
                    {
                        uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID");
                        uploadItem.SetStatus(UploadStatus.Failure);
                    }
                    else if (result.UploadLastErrorMsg == "0202.0005")
                    {
                        uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                        uploadItem.SetStatus(UploadStatus.Failure);
                    }
                    else
                    {
                        uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE");
                        uploadItem.SetStatus(UploadStatus.Failure);
                    }

                    break;
            }
        }

        /// <summary>
        /// Restores the project form exe code.
        /// </summary>
        /// <param name="uploadExeCode">The upload exe code.</param>
        /// <param name="subPassword">The sub password.</param>
        private void RestoreProjectFormExeCode(byte[] uploadExeCode, string subPassword)
        {
        }

        /// <summary>
        /// Project Restore object code and open subroutine and function password
        /// </summary>
        /// <param name="uploadExeCode">ExeCode contain subroutine and function.</param>
        /// <param name="subPassword">Subroutine and function password</param>
        private void UploadObjectCode(byte[] uploadExeCode, string subPassword)
        {
            // Dispatcher.Invoke runs the restore on the application's UI thread and blocks the
            // caller until it finishes.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.RestoreProjectFormExeCode(uploadExeCode, subPassword);
            }));
        }

        /// <summary>
        /// Upload Subroutine Password
        /// </summary>
        /// <param name="subroutinePwdFromDevice">subroutine password</param>
        private void UploadSubroutinePassword(string subroutinePwdFromDevice)
        {
        }

        /// <summary>
        /// Handles the ProgressUploadProgramByteCodeEvent event of the CommProcessMgr control.
        /// </summary>
        /// <param name="arg1">The arg1.</param>
        /// <param name="count">The count.</param>
        /// <param name="total">The total.</param>
        private void OnProgressUploadProgramByteCodeEvent(ProgressStatus arg1, int count, int total)
        {
            // Same lookup as the finish handler; if no node matches the current label, the
            // progress report is dropped.
            UploadItem uploadItem = this.uploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"));
            if (uploadItem == null)
            {
                return;
            }

            // Example: count 30 of total 120 gives 25.0, which becomes 25. Convert.ToInt32 rounds
            // half to even, so 2.5 becomes 2. A total of 0 yields infinity or NaN, which makes
            // Convert.ToInt32 throw OverflowException.
            double percent = (Convert.ToDouble(count) / Convert.ToDouble(total)) * 100;
            // Passes a whole-number percentage to the node.
            uploadItem.SetStatus(Convert.ToInt32(percent));
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="UploadManager"/> is reclaimed by garbage collection
        /// </summary>
        public void Dispose()
        {
            // Removes the language handler first, so relabeling cannot run against a tree that is
            // being disposed.
            UIFrameworkManager.LanguageManager.LanguageChanged -= this.LanguageManager_LanguageChanged;
            // Detaches the byte-code progress and finish handlers from the communication manager.
            this.DisposeUploadEvent();
            // Drops the directory-path delegate along with anything it holds.
            this.getTempFileDirPath = null;

            // Nothing to release if GetUploadItem was never called.
            if (this.uploadItem != null)
            {
                this.uploadItem.Dispose();
                // With the root null, the language handler and InitialUploadItem treat the tree as
                // not built.
                this.uploadItem = null;
            }
        }
    }
}
