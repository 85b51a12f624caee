/*
 * Runs online editing of a program in a running controller. When editing starts it snapshots the
 * compiled code, the project XML, the function block instances and the bookmarks, then tracks
 * edits through the project's modification event. On request it compiles, diffs the new byte code
 * against the snapshot and sends only the changed range to the device. The diff has two parts: a
 * hex line diff that counts change groups to pick the download method, and a two-byte scan from
 * both ends that finds the start offset, the inserted bytes and the delete size. Device replies
 * arrive through communication manager events, and the controller information and password
 * requests are made blocking with AutoResetEvents. The constructor subscribes to those events and
 * Dispose unsubscribes, so instances must be disposed.
 */
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.IO;
using Directory = System.IO.Directory;
using File = System.IO.File;
using PelreLin.DIAStudio.Programming.Compilation.View;
using PelreLin.DIAStudio.Programming.Compilation.ViewModel;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.OnlineEdit;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Security.UI.Utility;
using PelreLin.DranoVel.Security.Zip;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using DiffMatchPatch;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    /// <summary>
    /// Implements IOnlineEditManager. Each Can... property and its Is... method return the same
    /// value, so callers can use either form. Subscriptions to the communication manager and
    /// project events last from construction until Dispose.
    /// </summary>
    public class OnlineEditFunction : IDisposable, IOnlineEditManager
    {
        /// <summary>
        /// Shared device state that is read or written throughout: run, online and edit flags, the
        /// recorded edit target, and the program and source-code size limits. Dispose sets it to
        /// null.
        /// </summary>
        private DeviceInfoObject deviceInfoObject = null;
        private ICompilationManager compiler = null;
        private ProgrammingProject project = null;
        private ProgrammingProjectFileReader projectFileReader = null;
        private PouTreeNodeManager pouTreeNodeManager = null;
        /// <summary>
        /// XML snapshot under a Backup root holding POUs, FB instances and, when any exist,
        /// bookmarks. It is null until StartBackup runs and again after ClearBackup.
        /// </summary>
        private XElement backUpProject = null;
        /// <summary>
        /// Compiler output captured by StartBackup and treated as the code the device runs. It is
        /// the left side of every diff and is replaced after each successful online change.
        /// </summary>
        private byte[] codeInDevice = null;
        /// <summary>
        /// Set only by ProjectModified while edit mode is on, and reset by ClearBackup. It gates
        /// StartOnlineChanged and decides whether leaving the mode asks the user anything.
        /// </summary>
        private bool isModified = false;
        /// <summary>
        /// Source of the device result events subscribed in the constructor, and the channel for
        /// controller information, password comparison and the final send.
        /// </summary>
        private CommProcessManager commProcessMgr = null;
        /// <summary>
        /// Serialized into the project XML when source code is packed for download, and passed to
        /// the header generator.
        /// </summary>
        private PlcSecurityData plcSecurityData = null;
        private FbInstanceViewManager fbInstanceViewManager = null;

        /// <summary>
        /// Each of these events is created fresh before a controller request and closed after the
        /// wait; the matching handler sets it, turning an asynchronous callback into a blocking
        /// call.
        /// </summary>
        private AutoResetEvent _finishPasswordAutoResetEvent;
        private AutoResetEvent _finishGetControlInfoAutoResetEvent;
        /// <summary>
        /// Starts as Failure and is set back to Failure after every comparison, so a stale Success
        /// from an earlier attempt cannot be reused.
        /// </summary>
        private ResultStatus _comparePasswordResult = ResultStatus.Failure;
        /// <summary>
        /// True when the latest controller information reply had a nonzero PasswdLock.
        /// </summary>
        private bool _isPlcLock;

        /// <summary>
        /// Optional; every bookmark backup and restore step is skipped when it is null.
        /// </summary>
        private IBookMarkManager bookmarkmanager;

        /// <summary>
        /// Password callbacks supplied by the host. The two getters are invoked without a null
        /// check when the controller reports a lock, so they must be assigned before a send reaches
        /// a locked device; the setters are called null-safely.
        /// </summary>
        public Func<string> GetPLCPassword;
        public Action<string> SetPLCPassword;
        public Func<bool> GetPLCPasswordRememberFlag;
        public Action<bool> SetPLCPasswordRememberFlag;

        public DownloadProgOption DownloadProgrammingOption { get; set; }

        /// <summary>
        /// Message-showing methods dereference this without a check, and Dispose sets it to null,
        /// so they cannot run after disposal.
        /// </summary>
        private ILanguageManager language = UIFrameworkManager.LanguageManager;

        /// <summary>
        /// Stores the collaborators and subscribes to device result events and to project
        /// modifications. commProcessMgr and project may be null, in which case the matching
        /// subscription is skipped.
        /// </summary>
        public OnlineEditFunction(DeviceInfoObject deviceInfoObject,
            ICompilationManager compiler,
            ProgrammingProject project,
            ProgrammingProjectFileReader projectFileReader,
            PouTreeNodeManager pouTreeNodeManager,
            PlcSecurityData plcSecurityData,
            CommProcessManager commProcessMgr,
            FbInstanceViewManager fbInstanceViewManager,
            IBookMarkManager bookmarkmanager = null)
        {
            this.deviceInfoObject = deviceInfoObject;
            this.compiler = compiler;
            this.project = project;
            this.projectFileReader = projectFileReader;
            this.pouTreeNodeManager = pouTreeNodeManager;
            this.commProcessMgr = commProcessMgr;
            this.plcSecurityData = plcSecurityData;
            this.fbInstanceViewManager = fbInstanceViewManager;
            this.bookmarkmanager = bookmarkmanager;

            if (commProcessMgr != null)
            {
                // The final result of a send arrives here. On the normal path this handler is what
                // stops the loading overlay started by SendOnlineChangedCodeToDevice.
                commProcessMgr.OnFinishOnlineEditSendChangeEvent += new Action<string, ResultStatus>(OnFinishOnlineEditEventHandler);
                commProcessMgr.OnWriteOnlineChangeCodeToFlashEvent += new Action<ushort, ResultOnlineEditStatus>(OnWriteOnlineChangeCodeToFlashEventHandler);
            }

            if (this.project != null)
            {
                // Every project edit reaches ProjectModified, which ignores it unless edit mode is
                // on.
                this.project.ProjectModified += new EventHandler<ProjectModifiedEventArgs>(ProjectModified);
            }
        }

        #region Public Methods
        /// <summary>
        /// Only a running device may be edited; otherwise a message is shown and no state changes.
        /// </summary>
        public void TryEnterOnlineEditMode()
        {
            if (deviceInfoObject.IsRun == false)
            {
                MessageBoxService.Show(
                    language.GetString("PRG_OnlineEdit_DeviceMustRun"),
                    language.GetString("EPT_INFO"),
                    "",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand,
                    ButtonType.OK
                    );
                return;
            }
            // The snapshot is taken before the mode flag is set, so it holds the project as it was
            // before any edit that ProjectModified records.
            StartBackup();
            StartOnlineEditMode();
        }

        /// <summary>
        /// True only when the device is online, monitorable, not in debug mode and not already in
        /// edit mode.
        /// </summary>
        public bool CanEnterOnlineEditMode
        {
            get
            {
                if (deviceInfoObject.IsOnline && deviceInfoObject.IsMonitorable && !deviceInfoObject.IsDebugMode && !deviceInfoObject.IsOnlineEditMode)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsCanEnterOnlineEditMode()
        {
            return CanEnterOnlineEditMode;
        }

        /// <summary>
        /// Entry point for sending edits. With no recorded edit it only informs the user. If the
        /// compile result is stale it compiles first, with TryUpdateProgramOnline as the
        /// continuation; otherwise it continues directly.
        /// </summary>
        public void StartOnlineChanged()
        {
            //Check it can be changed
            if (isModified == false)
            {
                MessageBoxService.Show(
                    language.GetString("PRG_PEG_OnlineEdit_NothingToChange"),
                    language.GetString("EPT_INFO"),
                    "",
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk,
                    ButtonType.OK
                    );
                return;
            }

            if (compiler.IsCompiled == false)
            {
                StartCompilationAndTryUpdateProgramOnline();
                return;
            }

            TryUpdateProgramOnline();
        }

        public bool CanStartOnlineChanged
        {
            get
            {
                // Null-safe, so it returns false after Dispose has cleared the device object.
                return deviceInfoObject?.IsOnlineEditMode ?? false;
            }
        }

        public bool IsCanStartOnlineChanged()
        {
            return CanStartOnlineChanged;
        }

        /// <summary>
        /// With unsent edits the user picks Yes, No or Cancel, with No as the default button;
        /// without edits the result stays No and no prompt appears.
        /// </summary>
        public void LeaveOnlineEditModeAndOffline()
        {
            var result = MessageBoxResult.No;
            if (isModified == true)
            {
                result = MessageBoxService.Show(
                    language.GetString("PRG_OnlineEdit_ModifiedAndNotUpdate"),
                    language.GetString("EPT_INFO"),
                    "",
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question,
                    ButtonType.No);
            }

            // Cancel leaves edit mode, the connection and the backup untouched.
            if (result == MessageBoxResult.Cancel)
            {
                return;
            }

            // For Yes and No the device is taken offline. Yes then restores the snapshot and
            // reconnects, while No keeps the edited project and stays offline.
            this.StopOnlineEditMode();
            this.Offline();

            if (result == MessageBoxResult.Yes)
            {
                // Must run before ClearBackup, which nulls backUpProject and empties
                // OnlineEditTarget; the restore reads both.
                this.RestoreBackup();
            }

            this.ClearBackup();

            if (result == MessageBoxResult.Yes)
            {
                // The reconnect comes after the restore, so the device is rejoined with the
                // pre-edit project and compile result.
                this.Online();
            }
        }

        /// <summary>
        /// With edits this goes through the prompt and offline path; without edits it only drops
        /// the mode and the snapshot and stays online.
        /// </summary>
        public void LeaveOnlineEditMode()
        {
            if (isModified)
            {
                LeaveOnlineEditModeAndOffline();
            }
            else
            {
                LeaveOnlineEditModeWhenDisconnected();
            }
        }

        /// <summary>
        /// Drops the mode and the snapshot with no prompt and no device call; the project stays as
        /// edited.
        /// </summary>
        public void LeaveOnlineEditModeWhenDisconnected()
        {
            StopOnlineEditMode();
            ClearBackup();
        }

        public bool CanLeaveOnlineEditMode
        {
            get
            {
                return deviceInfoObject.IsOnlineEditMode;
            }
        }

        public bool IsCanLeaveOnlineEditMode()
        {
            return CanLeaveOnlineEditMode;
        }

        /// <summary>
        /// Removing handlers with new delegate instances works because delegates compare equal when
        /// they share target and method. The fields are nulled afterwards, so any later call that
        /// uses them throws.
        /// </summary>
        public void Dispose()
        {
            if (commProcessMgr != null)
            {
                commProcessMgr.OnFinishOnlineEditSendChangeEvent -= new Action<string, ResultStatus>(OnFinishOnlineEditEventHandler);
                commProcessMgr.OnWriteOnlineChangeCodeToFlashEvent -= new Action<ushort, ResultOnlineEditStatus>(OnWriteOnlineChangeCodeToFlashEventHandler);
            }

            if (project != null)
            {
                project.ProjectModified -= new EventHandler<ProjectModifiedEventArgs>(ProjectModified);
            }

            deviceInfoObject = null;
            language = null;
            compiler = null;
            project = null;
            projectFileReader = null;
            commProcessMgr = null;
        }

        #endregion Public Methods

        #region Private Methods
        private void TryUpdateProgramOnline()
        {
            // Shows a notice when errors exist but the error list is hidden. The flow itself is
            // stopped by the IsCompiled check below, not by this one.
            if (!UIFrameworkManager.ErrorListManager.IsShowErrors && compiler.ErrorCount > 0)
            {
                MessageBoxService.Show(
                    language.GetString("PRG_PEG_OnlineEdit_CompilerError"),
                    language.GetString("EPT_INFO"),
                    "",
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk,
                    ButtonType.OK);
            }

            //check compile result
            if (compiler.IsCompiled == false)
            {
                return;
            }

            OnlineEditFunction.DownloadOption option;
            // Cancel in the dialog stops here; the chosen object-code or source-code option is
            // passed on to the send.
            if (this.OnPopupOnlineDownloadDialog(out option) == false)
            {
                return;
            }

            OnlineCodeChangeInfo changeInfo;

            // Diffs the snapshot baseline against the newly compiled code. Only NoError leads to a
            // send; the other statuses only inform the user.
            switch (this.TryGetOnlineCodeChangeInfo(codeInDevice, compiler.ExecutionCode, out changeInfo))
            {
                case CodeCheckStatus.Error:
                    MessageBoxService.Show(
                        language.GetString("PRG_OnlineEdit_CodeVerificationError"),
                        language.GetString("EPT_INFO"),
                        "",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand,
                        ButtonType.OK
                        );
                    break;
                case CodeCheckStatus.ExceedSize:
                    MessageBoxService.Show(
                        language.GetString("PRG_Compile_ExceedCodeSize"),
                        language.GetString("EPT_INFO"),
                        "",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand,
                        ButtonType.OK
                        );
                    break;
                case CodeCheckStatus.NoChange:
                    MessageBoxService.Show(
                        language.GetString("PRG_PEG_OnlineEdit_NothingToChange"),
                        language.GetString("EPT_INFO"),
                        "",
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk,
                        ButtonType.OK
                        );
                    break;
                case CodeCheckStatus.NoError:
                    this.SendOnlineChangedCodeToDevice(changeInfo, option);
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Only edits that need recompiling count. The call stack names the edited element
        /// innermost first: with two entries such as Act1 and Main the target becomes Main.Act1;
        /// with one entry it is that name; other counts leave the target as it was. Later edits
        /// overwrite the value.
        /// </summary>
        private void ProjectModified(object sender, ProjectModifiedEventArgs e)
        {
            if (deviceInfoObject.IsOnlineEditMode && e.IsNeedToReCompile)
            {
                if (e.CallStack.Count == 2)
                {
                    deviceInfoObject.OnlineEditTarget = e.CallStack[1] + "." + e.CallStack[0];
                }
                else if (e.CallStack.Count == 1)
                {
                    deviceInfoObject.OnlineEditTarget = e.CallStack[0];
                }

                // Open FB instance views are closed whenever an edit is recorded, and the change
                // is marked as unsent.
                fbInstanceViewManager.CloseAllView();
                isModified = true;
            }
        }

        /// <summary>
        /// Leaves codeInDevice and the compiler's own backup alone; the next StartBackup replaces
        /// those.
        /// </summary>
        private void ClearBackup()
        {
            backUpProject = null;
            isModified = false;
            deviceInfoObject.OnlineEditTarget = string.Empty;
        }

        /// <summary>
        /// Restores the project worksheet first, then the FB instance values, then the compiler's
        /// saved result, all from the snapshot StartBackup took.
        /// </summary>
        private void RestoreBackup()
        {
            RestoreProjectFromBackup();
            RestoreFbInstancesFromBackup();
            RestoreCompileationResultFromBackup();
        }

        /// <summary>
        /// Called on entering edit mode and after a successful send. Each time, the current
        /// compiler output becomes the new baseline for diffing and a fresh project snapshot is
        /// taken.
        /// </summary>
        private void StartBackup()
        {
            ClearBackup();
            this.codeInDevice = compiler.ExecutionCode;
            BackupCompileationResultBeforeOnlineEdit();
            BackupProjectAndFbInstancesBeforeOnlineEdit();
        }

        private void StartCompilationAndTryUpdateProgramOnline()
        {
            // Compilation runs on a worker thread with TryUpdateProgramOnline as its completion
            // callback, so this returns before any send starts.
            compiler.UsingThread = true;
            compiler.Compile(TryUpdateProgramOnline);
        }

        private void StartOnlineEditMode()
        {
            deviceInfoObject.IsOnlineEditMode = true;
        }

        private void BackupCompileationResultBeforeOnlineEdit()
        {
            compiler.BackUpCompilationResult();
        }

        private void BackupProjectAndFbInstancesBeforeOnlineEdit()
        {
            // The root name is only a container; the restore code finds its children by the POUs,
            // FbInstances and BookMarkManager tags.
            backUpProject = new XElement("Backup");

            //POUs
            project.PouManager.AppendXml(backUpProject);
            //FbInstances
            project.FbInstanceManager.AppendXml(backUpProject);
            BackupBookmarkBeforeOnlineEdit(backUpProject);
        }

        private void BackupBookmarkBeforeOnlineEdit(XElement source)
        {
            // Bookmarks are stored only when the manager exists and has items. Otherwise the
            // snapshot has no BookMarkManager element and bookmark restore finds nothing to load.
            if (this.bookmarkmanager != null)
            {
                XElement bookmarkele = null;
                if (this.bookmarkmanager?.items.Any() == true)
                {
                    bookmarkele = new XElement("BookMarkManager");
                    bookmarkmanager.AppendXml(bookmarkele);
                    source.Add(bookmarkele);
                }
            }
        }

        private void RestoreCompileationResultFromBackup()
        {
            compiler.RestoreCompilationResult();
        }

        /// <summary>
        /// Copies the text into the live sheet instead of replacing it, so the existing sheet
        /// instance stays in place.
        /// </summary>
        private void RestoreTextWorkSheet(TextWorkSheet newText, TextWorkSheet oldText)
        {
            newText.Text = oldText.Text;
        }

        /// <summary>
        /// Returns early when there is no snapshot or it holds no FB instance entries. Otherwise it
        /// regenerates the instance set, then looks up each backed-up entry's live instance by its
        /// Path attribute and reads the saved values into it.
        /// </summary>
        private void RestoreFbInstancesFromBackup()
        {
            if (backUpProject == null || backUpProject.Element(PLCopenXMLTag.FbInstances) == null) return;
            var fbinsEles = backUpProject.Element(PLCopenXMLTag.FbInstances).Elements(PLCopenXMLTag.FbInstance);
            if (fbinsEles.Count() == 0) return;
            project.FbInstanceManager.GenerateFbInstances();
            foreach (var fbins in fbinsEles)
            {
                var path = fbins.Attribute(PLCopenXMLTag.Path).Value;
                FbInstance fbInstance;
                project.FbInstanceManager.TryGetFbInstanceByPath(path, out fbInstance);
                projectFileReader.FbInstanceReader.ReadFbInstance(fbins, fbInstance);
            }
        }

        /// <summary>
        /// Restores only the element named by OnlineEditTarget. The backed-up POU is read into a
        /// separate object; then either its text is copied into the live sheet or its worksheet
        /// object replaces the live one.
        /// </summary>
        private void RestoreProjectFromBackup()
        {
            if (backUpProject == null) return;
            var podeEle = backUpProject.Element(PLCopenXMLTag.POUs);
            string targetName = string.Empty;
            string actionsName = string.Empty;
            // Main.Act1 gives target POU Main and sub-element name Act1; a plain Main restores the
            // POU body itself.
            if (deviceInfoObject.OnlineEditTarget.Contains("."))
            {
                var items = deviceInfoObject.OnlineEditTarget.Split('.');
                targetName = items[0];
                actionsName = items[1];
            }
            else
            {
                targetName = deviceInfoObject.OnlineEditTarget;
            }

            POU pou = null;
            POU bpou = null;
            // Scans the backed-up POUs by Name attribute and fully reads the match, with its
            // actions and transitions, into bpou.
            foreach (var pouEle in podeEle.Elements())
            {
                var name = pouEle.Attribute(PLCopenXMLTag.Name).Value;
                if (targetName != name)
                {
                    continue;
                }
                else
                {
                    bpou = projectFileReader.PouReader.ReadPouElement(pouEle);
                    projectFileReader.ReadActions(bpou, pouEle);
                    projectFileReader.ReadTransitions(bpou, pouEle);
                    // If the POU no longer exists in the live project, nothing is restored.
                    // Bookmarks for the POU are reloaded before any worksheet is swapped.
                    if (project.PouManager.TryGetPouByName(name, out pou))
                    {
                        RestoryBookmarkFromBackup(pou as POU);
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            // Nothing is restored when the target name is not found among the backed-up POUs.
            if (pou == null || bpou == null) return;
            //reset worksheet
            if (actionsName != string.Empty)
            {
                SfcAction action1, action2;
                if (pou.ActionManager == null) return;
                if (pou.ActionManager.TryGetActionByName(actionsName, out action1) && bpou.ActionManager.TryGetActionByName(actionsName, out action2) && action1.CodeWorkSheet != null)
                {
                    // Text sheets keep their live object and receive the backup text. Graphic
                    // sheets are replaced by the backup object, with the action's bookmarks
                    // reloaded first.
                    if (action1.CodeWorkSheet is TextWorkSheet)
                    {
                        if (action2.CodeWorkSheet is TextWorkSheet)
                        {
                            action2.CodeWorkSheet.CleanProjectModifiedEvent();
                        }
                        RestoreTextWorkSheet(action1.CodeWorkSheet as TextWorkSheet, action2.CodeWorkSheet as TextWorkSheet);
                    }
                    else
                    {
                        action2.CodeWorkSheet.CleanProjectModifiedEvent();
                        RestoryBookmarkFromBackup(action1 as SfcAction);
                        action1.CodeWorkSheet = action2.CodeWorkSheet;
                    }
                }
                if (pou.TransitionManager == null) return;
                Transition tran1, tran2;
                if (pou.TransitionManager.TryGetTransitionByName(actionsName, out tran1) && bpou.TransitionManager.TryGetTransitionByName(actionsName, out tran2) && tran1.CodeWorkSheet != null)
                {
                    if (tran1.CodeWorkSheet is TextWorkSheet)
                    {
                        if (tran2.CodeWorkSheet is TextWorkSheet)
                        {
                            tran2.CodeWorkSheet.CleanProjectModifiedEvent();
                        }
                        RestoreTextWorkSheet(tran1.CodeWorkSheet as TextWorkSheet, tran2.CodeWorkSheet as TextWorkSheet);
                    }
                    else
                    {
                        tran2.CodeWorkSheet.CleanProjectModifiedEvent();
                        RestoryBookmarkFromBackup(tran1 as Transition);
                        tran1.CodeWorkSheet = tran2.CodeWorkSheet;
                    }
                }
            }
            else
            {
                // With no sub-element name the POU body is restored, following the same text-copy
                // or object-swap rule as actions.
                if (pou.CodeWorkSheet is TextWorkSheet)
                {
                    if (bpou.CodeWorkSheet is TextWorkSheet)
                    {
                        bpou.CodeWorkSheet.CleanProjectModifiedEvent();
                    }

                    RestoreTextWorkSheet(pou.CodeWorkSheet as TextWorkSheet, bpou.CodeWorkSheet as TextWorkSheet);
                }
                else
                {
                    // A CFC sheet read from XML is hooked to the project's block information
                    // lookup before it replaces the live body sheet.
                    if (bpou.CodeWorkSheet is CFCWorkSheetEx)
                    {
                        bpou.CodeWorkSheet.CleanProjectModifiedEvent();
                        var worksheetex = bpou.CodeWorkSheet as CFCWorkSheetEx;
                        var appImpfunc = worksheetex.AppImpFuncObj as CfcAppImpFuncObject;
                        if (appImpfunc != null)
                        {
                            appImpfunc.GetBlockInfoEvt += project.CfcGetBlockInformation;
                        }
                        pou.CodeBody.CodeWorkSheet = bpou.CodeWorkSheet;
                    }
                    else
                    {
                        bpou.CodeWorkSheet.CleanProjectModifiedEvent();
                        pou.CodeBody.CodeWorkSheet = bpou.CodeWorkSheet;
                    }

                }
            }
        }

        /// <summary>
        /// Clears the children of the live bookmark item that has this POU's GlobalId, then loads
        /// the saved BookMarkItem whose ContentId equals that id. LINQ to XML clones an element
        /// that already has a parent when it is added, so the snapshot stays intact for later
        /// restores.
        /// </summary>
        private void RestoryBookmarkFromBackup(POU pou)
        {
            if (backUpProject == null || this.bookmarkmanager == null) return;

            (this.bookmarkmanager.GetItemsByID(pou.GlobalId)?.FirstOrDefault() as BookMarkItem)?.ChildItemClear();

            var bookmarkele = backUpProject?.Descendants("BookMarkManager")?.FirstOrDefault();

            if (bookmarkele != null)
            {
                var bookmanageItem = bookmarkele?.Descendants("BookMarkItem")?.Where(x => x.Attribute("ContentId").Value == pou.GlobalId.ToString())?.FirstOrDefault();
                if (bookmanageItem != null)
                {
                    XElement bookmarkMangerEle = new XElement("BookMarkManager");

                    bookmarkMangerEle.Add(bookmanageItem);
                    this.bookmarkmanager.Load(bookmarkMangerEle);
                }

            }
        }
        /// <summary>
        /// Same steps as the POU overload, keyed by the action's GlobalId.
        /// </summary>
        private void RestoryBookmarkFromBackup(SfcAction action)
        {
            if (backUpProject == null || this.bookmarkmanager == null) return;

            (this.bookmarkmanager.GetItemsByID(action.GlobalId)?.FirstOrDefault() as BookMarkItem)?.ChildItemClear();

            var bookmarkele = backUpProject?.Descendants("BookMarkManager")?.FirstOrDefault();

            if (bookmarkele != null)
            {
                var bookmanageItem = bookmarkele?.Descendants("BookMarkItem")?.Where(x => x.Attribute("ContentId").Value == action.GlobalId.ToString())?.FirstOrDefault();
                if (bookmanageItem != null)
                {
                    XElement bookmarkMangerEle = new XElement("BookMarkManager");

                    bookmarkMangerEle.Add(bookmanageItem);
                    this.bookmarkmanager.Load(bookmarkMangerEle);
                }

            }
        }
        /// <summary>
        /// Same steps as the POU overload, keyed by the transition's GlobalId.
        /// </summary>
        private void RestoryBookmarkFromBackup(Transition tran)
        {
            if (backUpProject == null || this.bookmarkmanager == null) return;

            (this.bookmarkmanager.GetItemsByID(tran.GlobalId)?.FirstOrDefault() as BookMarkItem)?.ChildItemClear();

            var bookmarkele = backUpProject?.Descendants("BookMarkManager")?.FirstOrDefault();

            if (bookmarkele != null)
            {
                var bookmanageItem = bookmarkele?.Descendants("BookMarkItem")?.Where(x => x.Attribute("ContentId").Value == tran.GlobalId.ToString())?.FirstOrDefault();
                if (bookmanageItem != null)
                {
                    XElement bookmarkMangerEle = new XElement("BookMarkManager");

                    bookmarkMangerEle.Add(bookmanageItem);
                    this.bookmarkmanager.Load(bookmarkMangerEle);
                }

            }
        }

        private void StopOnlineEditMode()
        {
            deviceInfoObject.IsOnlineEditMode = false;
        }

        #region Device Connection
        /// <summary>
        /// Runs the device holder's offline operation, and the next method its online operation,
        /// each with a null argument.
        /// </summary>
        private void Offline()
        {
            deviceInfoObject.DeviceOperationHolder.OfflineOperation.Run(null);
        }

        private void Online()
        {
            deviceInfoObject.DeviceOperationHolder.OnlineOperation.Run(null);
        }
        #endregion

        #region Popup "Online download" Dialog
        /// <summary>
        /// Shows a modal OK/Cancel dialog centred on the main window. The option is read from the
        /// view model even after Cancel, so the out value is always assigned. The method returns
        /// true only when ShowDialog returns true.
        /// </summary>
        private bool OnPopupOnlineDownloadDialog(out OnlineEditFunction.DownloadOption option)
        {
            var view = new OnlineEditDownloadView();
            var dialog = new PopupDialogView(UIFrameworkManager.LanguageManager.GetString("PRG_OnlineEdit_UpdateCodeOnline"), DevExpress.Xpf.Core.DialogButtons.OkCancel);
            dialog.Content = view;
            dialog.SizeToContent = SizeToContent.WidthAndHeight;
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            dialog.ShowIcon = false;
            dialog.ResizeMode = ResizeMode.NoResize;
            var vm = view.DataContext as OnlineEditDownloadViewModel;
            var dialogResult = dialog.ShowDialog();
            if (vm.ObjectCode)
            {
                option = OnlineEditFunction.DownloadOption.ObjectCode;
            }
            else
            {
                option = OnlineEditFunction.DownloadOption.SourceCode;
            }

            if (dialogResult == true)
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Unsubscribes itself so each request gets one handler call. It then records whether
        /// PasswdLock is nonzero and releases the thread waiting in SendOnlineChangedCodeToDevice.
        /// </summary>
        private void FinishGetControllerInformation(DeviceInfomation arg1, string arg2, ResultStatus arg3)
        {
            commProcessMgr.OnFinishGetControllerInformation -= FinishGetControllerInformation;

            if (arg1.PasswdLock == 0)
            {
                this._isPlcLock = false;
            }
            else
            {
                this._isPlcLock = true;
            }

            _finishGetControlInfoAutoResetEvent.Set();
        }

        /// <summary>
        /// Builds the download option from the change info, optionally packs the whole project as
        /// source, checks whether the controller is password-locked and asks for the password, then
        /// starts the send. The loading overlay started here is stopped either by an exit path that
        /// calls Stop or by OnFinishOnlineEditEventHandler when the device answers.
        /// </summary>
        private void SendOnlineChangedCodeToDevice(OnlineCodeChangeInfo changeInfo, DownloadOption downloadOption)
        {
            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading") { IsLockFull = true });
            bool isError = false;
            DownloadProgOption option = new DownloadProgOption();
            // Source code is switched on later, and only when the packed project fits the device.
            option.IsDownloadSC = false;
            option.IsDownloadPouCmt = true;
            option.IsDownloadSectionCmt = true;
            option.IsDownloadVarCmt = true;
            option.IsDownloadRegCmt = true;
            // The change range from the diff: start offset, new and old total code sizes, inserted
            // bytes and deleted byte count.
            option.OnlineChangeUpdateStart = changeInfo.StartLocation;
            option.OnlineChange_PrjByteCodeSizeAfter = compiler.ExecutionCode.Count();
            option.OnlineChange_PrjByteCodeSizeBefore = codeInDevice.Count();
            byte[] onlineEditChangeCode = changeInfo.InsertCode;
            option.SetOnlineEditChangeCode(ref onlineEditChangeCode);
            option.OnlineChange_DelSize = changeInfo.DeleteSize;
            byte[] programCode = compiler.ExecutionCode;
            option.SetProgramByteCode(ref codeInDevice);
            option.CheckPLCLabel = false;
            // The checksum covers the whole newly compiled program.
            option.OnlineEditChangeCodeChkSum = CommProcessUtilies.NewCheckSum(ref programCode, programCode.Length, 2, true);
            var actionGourps = changeInfo.ActionGroups;
            option.SetActionGroups(ref actionGourps);
            // The method choice comes from the change group counts in TryGetOnlineCodeChangeInfo.
            option.OnlineChange_UseNewMethodToDownload = changeInfo.UseNewMethodToDownload;
            if (downloadOption == DownloadOption.SourceCode)
            {
                try
                {
                    // The source package holds the project XML plus the POU tree, security data,
                    // address comments and compiler options. Global IDs and ignored CFC attributes
                    // are stripped before packing.
                    XElement tempProjectElement = project.GetXml();
                    pouTreeNodeManager.AppendXml(tempProjectElement, project.ContentHeader.Name);
                    project.CheckAndRemoveGlobalID(PLCopenXMLTag.KeyObjNames, tempProjectElement);
                    project.CheckAndRemoveGlobalID(PLCopenXMLTag.DownloadKeyObjNames, tempProjectElement);
                    project.CheckAndRemoveXMLAttribute(PLCopenXMLTag.CFC_IgnoreXMLAttributes, tempProjectElement, PLCopenXMLTag.CFC);

                    XElement sec = plcSecurityData.ToXElement<PlcSecurityData>();
                    tempProjectElement.Add(sec);

                    XElement addressCommentEl = project.AddressCommentManager.GetXml();
                    tempProjectElement.Add(addressCommentEl);

                    XElement xml_compilerOption = new XElement(PLCopenXMLTag.CompilerOption);
                    XElement xml_en_DataTypeInconsistencyCheck = new XElement("EnableDataTypeInconsistencyCheck", this.deviceInfoObject.EnableDataTypeInconsistencyCheck.ToString());
                    XElement xml_en_STCopyAllArrayElements = new XElement("EnableSTCopyAllArrayElements", this.deviceInfoObject.EnableSTCopyAllArrayElements.ToString());
                    xml_compilerOption.Add(xml_en_DataTypeInconsistencyCheck);
                    xml_compilerOption.Add(xml_en_STCopyAllArrayElements);
                    tempProjectElement.Add(xml_compilerOption);

                    if (option != null)
                    {
                        RemoveXmlByDownloadProgOption(tempProjectElement, option);
                    }

                    XDocument xd = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
                    xd.Add(tempProjectElement);

                    // A per-device temporary folder under the user file directory; it is deleted
                    // after the size check.
                    string projDownloadTempDiectory = Path.Combine(FileUtility.GetUserFileDirPath(), "ProgDownload", deviceInfoObject.ID.ToString());
                    var directory = Directory.CreateDirectory(projDownloadTempDiectory);
                    if (!directory.Exists)
                    {
                        LogService.Warn($"[OnlineEditFunction][SendOnlineChangedCodeToDevice] Create directory: {projDownloadTempDiectory} is not exist");
                        // This return and the one after saving leave the loading overlay
                        // running, because only the isError path, the catch block and later paths stop it.
                        return;
                    }

                    string projSaveFilePath = Path.Combine(projDownloadTempDiectory, "downloadSourceCode.xml");
                    xd.Save(projSaveFilePath, SaveOptions.DisableFormatting);

                    if (!File.Exists(projSaveFilePath))
                    {
                        LogService.Warn($"[OnlineEditFunction][SendOnlineChangedCodeToDevice] Save file: {projSaveFilePath} is not exist");
                        return;
                    }

                    string zipFilePath = Path.Combine(projDownloadTempDiectory, "downloadSourceCode.zip");
                    // An encrypted zip of the single XML file. Its bytes, passed through
                    // ProjectFileHeaderGenerator, are what gets sent as source.
                    ZipConfig config = ZipService.CreateZipConfig();
                    config.ZipName = zipFilePath;
                    config.Selection = projDownloadTempDiectory;
                    config.ZipType = PelreLin.DranoVel.Security.Zip.ZipType.Encrypt;
                    config.ZipFiles.Add(projSaveFilePath);
                    ZipService.Zip(config);

                    byte[] projectByteArray = ReadProjectByteArray(zipFilePath);
                    // The package must be strictly smaller than the device's SourceCodeSize. For
                    // example, 65536 available and 70000 needed shows 65,536 and 70,000 via the
                    // ###,### format and marks an error.
                    if (this.deviceInfoObject.SourceCodeSize > projectByteArray.Length)
                    {
                        //good
                        option.IsDownloadSC = true;
                        option.SetProgramSourceCode(ref projectByteArray);
                    }
                    else
                    {
                        //source code size exceeds
                        MessageBoxService.Show(
                            string.Format(language.GetString("COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED_DETAILS"), $"{this.deviceInfoObject.SourceCodeSize.ToString("###,###") + " " + language.GetString("EPT_BYTES")}", $"{(projectByteArray.Length).ToString("###,###") + " " + language.GetString("EPT_BYTES")}"),
                            language.GetString("BOP_Warning"),
                            language.GetString("COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED_CAPTION"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation,
                            ButtonType.OK
                        );
                        isError = true;
                    }

                    // Reached only when no exception occurred; a failure in this block skips the
                    // cleanup and ends in the catch.
                    FileUtility.DeleteDirectory(projDownloadTempDiectory);
                }
                catch (Exception e)
                {
                    LogService.Error($"[OnlineEditFunction][SendOnlineChangedCodeToDevice] Exception occurs", e);
                    UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                    MessageBoxService.Show(
                        language.GetString("PRG_OnlineEdit_ChangeFail"),
                        language.GetString("EPT_INFO"),
                        "",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand,
                        ButtonType.OK
                        );
                    return;
                }
            }

            // An oversized source stops the send after passing a LoadComplete state to the loading
            // decorator.
            if (isError)
            {
                UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
                return;
            }

            bool isCancel = false;
            // Requests controller information and blocks this thread until
            // FinishGetControllerInformation sets the event, so _isPlcLock is current when it is
            // checked next.
            _finishGetControlInfoAutoResetEvent = new AutoResetEvent(false);
            commProcessMgr.OnFinishGetControllerInformation += FinishGetControllerInformation;
            commProcessMgr.ExeControllerInformation();
            _finishGetControlInfoAutoResetEvent.WaitOne();
            _finishGetControlInfoAutoResetEvent.Close();
            if (this._isPlcLock)
            {
                var passwordDialog = new PelreLin.DranoVel.Security.UI.Views.PasswordDialogView();
                var vm = new PelreLin.DranoVel.Security.UI.ViewModels.PasswordDialogViewModel(4, 16);
                string pwd = GetPLCPassword.Invoke();
                vm.IsAdditionalFunctionVisible = true;
                // The remembered password is pre-filled only when the host's remember flag is set.
                vm.IsKeepPassword = GetPLCPasswordRememberFlag.Invoke();
                if (vm.IsKeepPassword)
                {
                    vm.Password = pwd;
                }
                passwordDialog.DataContext = vm;
                var inputGoIDView = new PopupWindowView();
                inputGoIDView.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PlcPwd");
                inputGoIDView.CustomContent = passwordDialog;
                inputGoIDView.Width = 300;
                inputGoIDView.SizeToContent = SizeToContent.Height;
                inputGoIDView.Owner = Application.Current.MainWindow;
                inputGoIDView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                inputGoIDView.ShowIcon = false;
                inputGoIDView.ResizeMode = ResizeMode.NoResize;
                // Each validation sends the entered password to the controller and blocks until
                // OnFinishPasswordCompareEvent answers. It returns true whatever the answer, so
                // the dialog closes either way; the outcome travels in CheckPrjPLCPWDSucceeded and
                // is checked after the dialog.
                vm.ValidatePassword = new Func<string, bool>((string pw) =>
                {
                    _finishPasswordAutoResetEvent = new AutoResetEvent(false);
                    commProcessMgr.OnFinishPasswordCompareEvent += OnFinishPasswordCompareEvent;
                    commProcessMgr.ExeControllerPasswordComparison(pw, null);
                    _finishPasswordAutoResetEvent.WaitOne();
                    _finishPasswordAutoResetEvent.Close();
                    if (_comparePasswordResult == ResultStatus.Success)
                    {
                        option.CheckPrjPLCPWD = false;
                        option.CheckPrjPLCPWDSucceeded = true;
                    }
                    else
                    {
                        option.CheckPrjPLCPWD = false;
                        option.CheckPrjPLCPWDSucceeded = false;
                    }

                    _comparePasswordResult = ResultStatus.Failure;
                    return true;
                });
                vm.Closed = new Action(inputGoIDView.Close);

                // On OK the remember flag is stored and, if it is set, the password too; any other
                // result marks the send as cancelled.
                inputGoIDView.Closed += (s, e) =>
                {

                    if (vm.DialogResult == MessageBoxResult.OK)
                    {
                        if (vm.IsKeepPassword)
                        {
                            SetPLCPassword?.Invoke(vm.Password);
                        }
                        SetPLCPasswordRememberFlag?.Invoke(vm.IsKeepPassword);
                    }

                    if (vm.DialogResult != MessageBoxResult.OK)
                    {
                        isCancel = true;
                    }
                };
                inputGoIDView.ShowDialog();
            }

            // Cancel in the password dialog stops the overlay and sends nothing.
            if (isCancel)
            {
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                return;
            }

            // A locked controller whose password comparison failed gets an error message, and
            // nothing is sent.
            if (this._isPlcLock && option.CheckPrjPLCPWDSucceeded == false)
            {
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                MessageBoxService.Show(
                    language.GetString("SEC_ErrPwd"),
                    language.GetString("BOP_Error"),
                    "",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand,
                    ButtonType.OK
                        );
                return;
            }

            // Sends asynchronously; the outcome comes back through OnFinishOnlineEditEventHandler.
            commProcessMgr.ExeOnlineEditSendChange(option);
        }

        /// <summary>
        /// Strips comment data for each kind whose download flag is false: POU documentation, the
        /// content of LD networks, documentation in variable blocks, and the address comment
        /// collection.
        /// </summary>
        private void RemoveXmlByDownloadProgOption(XElement projectElement, DownloadProgOption option)
        {
            if (option.IsDownloadPouCmt == false)
            {
                var pouEles = projectElement.Descendants("pous")?.FirstOrDefault()?.Descendants("pou");
                foreach (var ele in pouEles)
                {
                    ele.Element("documentation")?.Remove();
                }
            }

            if (option.IsDownloadSectionCmt == false)
            {
                var ldNetworkEles = (projectElement.Descendants("pous")?.FirstOrDefault()?.Descendants("pou")).Descendants("ldNetwork");
                foreach (var ele in ldNetworkEles)
                {
                    ele.Descendants("content")?.FirstOrDefault()?.Remove();
                }
            }

            if (option.IsDownloadVarCmt == false)
            {
                var globalVarsEles = projectElement.Descendants("globalVars");
                foreach (var globalVarsEle in globalVarsEles)
                {
                    globalVarsEle.Descendants("documentation")?.Remove();
                }

                var localVarsEles = projectElement.Descendants("localVars");
                foreach (var localVarsEle in localVarsEles)
                {
                    localVarsEle.Descendants("documentation")?.FirstOrDefault()?.Remove();
                }
            }

            if (option.IsDownloadRegCmt == false)
            {
                projectElement.Descendants("AddressCommentCollection").Remove();
            }
        }

        /// <summary>
        /// Reads the whole zip file and hands its bytes to GetProjectCommData. An empty file leaves
        /// the result null.
        /// </summary>
        private byte[] ReadProjectByteArray(string zipFilePath)
        {
            byte[] codeArray = null;
            using (FileStream fs = File.OpenRead(zipFilePath))
            {
                byte[] buffer = new byte[fs.Length];
                if (fs.Read(buffer, 0, buffer.Length) > 0)
                {
                    ProjectFileHeaderGenerator projectFileHeaderGenerator = new ProjectFileHeaderGenerator(project, this.deviceInfoObject, this.plcSecurityData, compiler);
                    codeArray = projectFileHeaderGenerator.GetProjectCommData(buffer);
                }
            }

            return codeArray;
        }

        /// <summary>
        /// After a successful send the new code becomes the baseline and the edit flag and target
        /// are cleared, so further edits are diffed against what the device now runs.
        /// </summary>
        private void OnlineChangeSucess()
        {
            StartBackup();
        }

        /// <summary>
        /// Unsubscribes itself, stores the result for the validation callback and releases its
        /// wait.
        /// </summary>
        private void OnFinishPasswordCompareEvent(string exceptionCode, ResultStatus resultStatus)
        {
            commProcessMgr.OnFinishPasswordCompareEvent -= OnFinishPasswordCompareEvent;
            this._comparePasswordResult = resultStatus;
            _finishPasswordAutoResetEvent.Set();
        }

        /// <summary>
        /// Ends the send started by SendOnlineChangedCodeToDevice. Both branches stop the overlay;
        /// on success the snapshot is taken again first.
        /// </summary>
        private void OnFinishOnlineEditEventHandler(string errorMsg, ResultStatus resultStatus)
        {
            if (resultStatus == ResultStatus.Success)
            {
                OnlineChangeSucess();
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                MessageBoxService.Show(
                    language.GetString("PRG_OnlineEdit_ChangeSuccess"),
                    language.GetString("EPT_INFO"),
                    "",
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk,
                    ButtonType.OK);
            }
            else
            {
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);

                // One specific error text from the communication layer gets the remove-password
                // hint appended; any other failure shows the generic message.
                if (errorMsg == "Please remove password first")
                {
                    MessageBoxService.Show(
                        language.GetString("PRG_OnlineEdit_ChangeFail") + ": " + language.GetString("PRG_OnlineChanges_RemovePassword"),
                        language.GetString("EPT_INFO"),
                        "",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand,
                        ButtonType.OK
                        );
                }
                else
                {
                    MessageBoxService.Show(
                        language.GetString("PRG_OnlineEdit_ChangeFail"),
                        language.GetString("EPT_INFO"),
                        "",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand,
                        ButtonType.OK
                        );
                }
            }
        }

        private void OnWriteOnlineChangeCodeToFlashEventHandler(ushort progress, ResultOnlineEditStatus resultStatus)
        {
        }

        #region Tools
        /// <summary>
        /// Turns bytes into two-digit upper-case hex, two bytes per line, which matches the
        /// two-byte command size. For example, 0x01, 0x02, 0xAB gives 01 02 and AB on separate
        /// lines.
        /// </summary>
        public string ByteArrayToHexString(byte[] byteArray)
        {
            var lines = byteArray.Select((b, i) => new { b, i })
                                 .GroupBy(x => x.i / 2)  // Modify this number to change how many bytes per line
                                 .Select(g => string.Join(" ", g.Select(x => x.b.ToString("X2"))));

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Flattens line diffs into numbered rows: equal rows get three spaces after the colon,
        /// inserts get a plus and deletes a minus. The counter rises for every non-empty row of any
        /// kind, so numbers are positions in this list, for example 0: 01 02, 1: - 03 04, 2: + 05
        /// 06.
        /// </summary>
        private List<string> GetDiffResults(List<Diff> diffs)
        {
            List<string> diffResults = new List<string>();

            int oLine = 0;

            foreach (Diff aDiff in diffs)
            {
                // Hex text never contains + or -, so those markers alone later identify changed
                // rows.
                var lines = aDiff.text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

                foreach (var line in lines)
                {
                    if (aDiff.operation == Operation.EQUAL)
                    {
                        if (!string.IsNullOrEmpty(line))
                        {
                            diffResults.Add(string.Format("{0}:   {1}", oLine, line));
                            oLine++;
                        }
                    }
                    else if (aDiff.operation == Operation.INSERT)
                    {
                        if (!string.IsNullOrEmpty(line))
                        {
                            diffResults.Add(string.Format("{0}: + {1}", oLine, line));
                            oLine++;
                        }
                    }
                    else if (aDiff.operation == Operation.DELETE)
                    {
                        if (!string.IsNullOrEmpty(line))
                        {
                            diffResults.Add(string.Format("{0}: - {1}", oLine, line));
                            oLine++;
                        }
                    }
                }
            }
            return diffResults;
        }

        /// <summary>
        /// Line-level diff: each distinct line maps to one character, the character strings are
        /// diffed and semantically cleaned, then the characters map back to lines.
        /// </summary>
        private List<Diff> GetDiffsByLine(string textA, string textB)
        {
            var dmp = new CustomDiffMatchPatch();

            var linesResult = dmp.LinesToChars(textA, textB);

            var lineText1 = linesResult.Item1;
            var lineText2 = linesResult.Item2;
            var lineArray = linesResult.Item3;

            List<Diff> diffs = dmp.diff_main(lineText1, lineText2);
            dmp.diff_cleanupSemantic(diffs);
            dmp.CharsToLines(diffs, lineArray);

            return diffs;
        }

        /// <summary>
        /// The choice from the download dialog. ObjectCode sends only the byte change; SourceCode
        /// also packs the project source.
        /// </summary>
        private enum DownloadOption
        {
            ObjectCode,
            SourceCode,
        }

        /// <summary>
        /// Exposes the library's line-to-character helpers with typed results, casting the object
        /// array they return.
        /// </summary>
        public class CustomDiffMatchPatch : diff_match_patch
        {
            public Tuple<string, string, IList<string>> LinesToChars(string text1, string text2)
            {
                var result = this.diff_linesToChars(text1, text2);
                return Tuple.Create(
                    (string)result[0],
                    (string)result[1],
                    (IList<string>)result[2]);
            }

            public void CharsToLines(ICollection<Diff> diffs, IList<string> lineArray)
            {
                this.diff_charsToLines(diffs, lineArray);
            }
        }

        /// <summary>
        /// Works in two passes. A line diff of the hex text groups changed rows and counts blocks
        /// to choose the download method; a byte scan finds where the change starts and ends.
        /// Virtual, so a subclass can replace the check.
        /// </summary>
        protected virtual CodeCheckStatus TryGetOnlineCodeChangeInfo(byte[] codeInDevice, byte[] modifiedCode, out OnlineCodeChangeInfo changeInfo)
        {
            var stringOfCodeInDevice = ByteArrayToHexString(codeInDevice);
            var stringOfRealTimeCode = ByteArrayToHexString(modifiedCode);

            var diffs = this.GetDiffsByLine(stringOfCodeInDevice, stringOfRealTimeCode);
            var diffResults = this.GetDiffResults(diffs);

            List<List<string>> actGroups = new List<List<string>>();
            List<string> currActGroup = new List<string>();
            int folCount = 0;
            int delCount = 0;
            int numOf110Folcks = 0;
            int numOf110Delcks = 0;

            bool addFol = false;
            bool isAddFol = false;

            // A changed row joins the current group when the group is empty or the previous row
            // also changed. A group closes when the next row is unchanged. Equal insert and delete
            // counts then add ceil(count/110) blocks, so 3 and 3 add 1. Otherwise inserts add
            // ceil(inserts/110), so 230 add 3, and any deletes add one delete block.
            for (int i = 0; i < diffResults.Count; i++)
            {
                var row = diffResults[i].Trim();

                if (row.Contains("+"))
                {
                    addFol = true;
                    folCount++;

                    if (currActGroup.Count == 0)
                    {
                        currActGroup.Add(row);
                    }
                    else if ((i - 1) >= 0)
                    {
                        if (diffResults[i - 1].Trim().Contains("+") || diffResults[i - 1].Trim().Contains("-"))
                        {
                            currActGroup.Add(row);
                        }
                    }

                    if ((i + 1 < diffResults.Count) && (!diffResults[i + 1].Trim().Contains("+") && !diffResults[i + 1].Trim().Contains("-")))
                    {
                        if (folCount == delCount)
                        {
                            numOf110Folcks += (int)Math.Ceiling((double)folCount / 110);
                            addFol = false;
                            folCount = 0;
                            isAddFol = false;
                            delCount = 0;
                        }
                        else
                        {
                            if (addFol)
                            {
                                numOf110Folcks += (int)Math.Ceiling((double)folCount / 110);
                                addFol = false;
                                folCount = 0;
                            }

                            if (isAddFol)
                            {
                                numOf110Delcks++;
                                isAddFol = false;
                                delCount = 0;
                            }
                        }

                        // A copy is stored because currActGroup is cleared and reused for the next
                        // group.
                        actGroups.Add(new List<string>(currActGroup));
                        currActGroup.Clear();
                    }
                    continue;

                }
                else if (row.Contains("-"))
                {
                    isAddFol = true;
                    delCount++;

                    if (currActGroup.Count == 0)
                    {
                        currActGroup.Add(row);
                    }
                    else if ((i - 1) >= 0)
                    {
                        if (diffResults[i - 1].Trim().Contains("+") || diffResults[i - 1].Trim().Contains("-"))
                        {
                            currActGroup.Add(row);
                        }
                    }

                    if ((i + 1 < diffResults.Count) && (!diffResults[i + 1].Trim().Contains("+") && !diffResults[i + 1].Trim().Contains("-")))
                    {
                        if (folCount == delCount)
                        {
                            numOf110Folcks += (int)Math.Ceiling((double)folCount / 110);
                            addFol = false;
                            folCount = 0;
                            isAddFol = false;
                            delCount = 0;
                        }
                        else
                        {
                            if (addFol)
                            {
                                numOf110Folcks += (int)Math.Ceiling((double)folCount / 110);
                                addFol = false;
                                folCount = 0;
                            }

                            if (isAddFol)
                            {
                                numOf110Delcks++;
                                isAddFol = false;
                                delCount = 0;
                            }
                        }

                        actGroups.Add(new List<string>(currActGroup));
                        currActGroup.Clear();
                    }
                    continue;
                }
            }


            // A change that runs to the last row never meets an unchanged row after it, so its
            // group is settled here.
            if (currActGroup.Count > 0)
            {
                if (folCount == delCount)
                {
                    numOf110Folcks += (int)Math.Ceiling((double)folCount / 110);
                }
                else
                {
                    if (addFol)
                    {
                        numOf110Folcks += (int)Math.Ceiling((double)folCount / 110);
                    }

                    if (isAddFol)
                    {
                        numOf110Delcks++;
                    }
                }

                actGroups.Add(new List<string>(currActGroup));
            }

            changeInfo = new OnlineCodeChangeInfo();
            changeInfo.ActionGroups = actGroups;

            var startLocation = 0;
            // NoChange when both codes have the same length and content.
            if (TryGetDifferenceLoactionFromStart(codeInDevice, modifiedCode, out startLocation))
            {
                changeInfo.StartLocation = startLocation;
            }
            else
            {
                return CodeCheckStatus.NoChange;
            }

            var controllerByteCount = modifiedCode.Count();
            var deviceByteCount = codeInDevice.Count();
            var symmetricCodeLength = 0;
            // Walks back from both ends two bytes at a time while the tails match and both counts
            // stay above the start. Example: device 10 bytes, new 12 bytes with two bytes inserted
            // at offset 4. Three pairs match, the counts fall to 4 and 6, symmetricCodeLength is
            // 6, insert size 2 and delete size 0.
            while (controllerByteCount > 0 && deviceByteCount > 0 && controllerByteCount > changeInfo.StartLocation && deviceByteCount > changeInfo.StartLocation)
            {
                if ((codeInDevice[deviceByteCount - 1] != modifiedCode[controllerByteCount - 1]) || (codeInDevice[deviceByteCount - 2] != modifiedCode[controllerByteCount - 2]))
                {
                    break;
                }

                controllerByteCount -= 2;
                deviceByteCount -= 2;
                symmetricCodeLength += 2;
            }

            var insertSize = controllerByteCount - changeInfo.StartLocation;
            changeInfo.InsertSize = insertSize;
            changeInfo.DeleteSize = deviceByteCount - changeInfo.StartLocation;

            // Negative counts end with Error.
            if (controllerByteCount < 0 || deviceByteCount < 0)
            {
                return CodeCheckStatus.Error;
            }

            // InsertCode stays null when nothing is inserted, as in a pure deletion.
            if (insertSize > 0)
            {
                changeInfo.InsertCode = new byte[insertSize];
                Array.Copy(modifiedCode, changeInfo.StartLocation, changeInfo.InsertCode, 0, insertSize);
            }

            // The changed region plus the unchanged tail must be smaller than the device program
            // size. In the example 4 + 2 + 6 = 12, so ProgramSize must exceed 12.
            if ((changeInfo.StartLocation + insertSize + symmetricCodeLength) >= deviceInfoObject.ProgramSize)
            {
                return CodeCheckStatus.ExceedSize;
            }

            // UseNewMethodToDownload becomes false with more than 64 change blocks, or with more
            // than 32 when the change is under 1000 two-byte words. For example, 40 blocks with
            // 200 inserted bytes (100 words) sets false.
            if ((numOf110Folcks + numOf110Delcks) > 64 || ((((changeInfo.DeleteSize / 2) + (changeInfo.InsertSize / 2)) < 1000) && ((numOf110Folcks + numOf110Delcks) > 32)))
            {
                changeInfo.UseNewMethodToDownload = false;
            }
            else
            {
                changeInfo.UseNewMethodToDownload = true;
            }

            return CodeCheckStatus.NoError;
        }

        //Since PLC is 2 byte per command, we compare every 2 bytes
        private bool TryGetDifferenceLoactionFromStart(byte[] codeInDevice, byte[] modifiedCode, out int startLocation)
        {
            var controllerByteCount = modifiedCode.Count();
            var deviceByteCount = codeInDevice.Count();

            var shorterCodeCount = 0;
            if (deviceByteCount > controllerByteCount)
            {
                shorterCodeCount = controllerByteCount;
            }
            else
            {
                shorterCodeCount = deviceByteCount;
            }

            // Compares two-byte commands over the shorter length and returns the even offset of
            // the first different pair, for example 4 when byte 4 or byte 5 differs.
            for (int i = 0; i < shorterCodeCount; i += 2)
            {
                if (codeInDevice[i] != modifiedCode[i] || codeInDevice[i + 1] != modifiedCode[i + 1])
                {
                    startLocation = i;
                    return true;
                }
            }

            // An identical prefix with equal lengths means no change; returning false makes the
            // caller report NoChange.
            if (deviceByteCount == controllerByteCount)
            {
                startLocation = 0;
                return false;
            }

            // An identical prefix with different lengths puts the change at the end of the shorter
            // code, so 10 and 14 bytes give 10.
            startLocation = shorterCodeCount;
            return true;
        }
        #endregion Tools
        #endregion Private Methods
    }
}
