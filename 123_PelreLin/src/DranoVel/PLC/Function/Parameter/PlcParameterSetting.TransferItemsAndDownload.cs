/*
 * Builds the upload and download selection trees for PLC parameters and sends parameter downloads
 * to the device through the communication process manager. GetUploadItem and GetDownloadItem
 * lazily turn the totalParameter map into one child item per first-level group name and record
 * each child's parameters in firstLevelGroupUploadParam or firstLevelGroupDownloadParam. The
 * download tree also tracks certain groups in communicationSettingParamGroupList.
 * DownloadToDeviceAsync sends the selected groups' parameters except those communication-setting
 * groups, and SpecifyDownloadToDeviceCommunicationSettingAsync sends the communication-setting
 * groups separately under a timeout. Both start the transfer, wait on a TaskCompletionSource
 * completed by the manager's finish event or by cancellation, and detach their handlers in
 * finally.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DIAStudio.Configuration.ModuleSetting.Model;
using System.ComponentModel;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Utility;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using PelreLin.DIAStudio.Resources;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Plc.Function;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Plc.Function.Parameter;
using ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus;
using ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus;
using CommResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using FailureType = PelreLin.DranoVel.Communication.CommProcessMgr.FailureType;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Plc Parameter Class
    /// </summary>
    public partial class PlcParameterSetting : PlcNodeBase, ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit, INotifyPropertyChanged
    {
        #region Property -UploadItem DownloadItem
        /// <summary>
        /// Lazily builds the upload tree on the first call and returns the cached root afterwards.
        /// While totalParameter is null nothing is built, and the current uploadItem, possibly
        /// null, is returned. The tree is not rebuilt while uploadItem stays non-null.
        /// </summary>
        private UploadItem GetUploadItem()
        {
            if (uploadItem == null && totalParameter != null)
            {
                uploadItem = new UploadItem(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), string.Empty, false, string.Empty);
                uploadItem.RetainDisabled = true;
                List<string> tempGroup = new List<string> { };
                // Cleared when the root is created so the group-to-parameters map matches the
                // freshly built children.
                firstLevelGroupUploadParam.Clear();
                foreach (KeyValuePair<string, IParameterItem[]> paramList in totalParameter)
                {
                    // Hidden groups get no upload child. The result of GetGroupbyNamePath is cast
                    // with as and then dereferenced, so each key must resolve to a
                    // PlcParameterGroup.
                    if ((GetGroupbyNamePath(paramList.Key) as PlcParameterGroup).IsHiddenParameterGroup == false)
                    {
                        UploadItem groupItem = null;
                        // Only the first path segment names the child, so keys such as A\B and A\C
                        // both map to child A. tempGroup keeps one child per name.
                        string firstKey = paramList.Key.Split('\\')[0];
                        groupItem = new UploadItem(firstKey, firstKey, false, string.Empty);
                        groupItem.RetainDisabled = true;
                        if (!tempGroup.Contains(groupItem.Name))
                        {
                            groupItem.ParentNode = uploadItem;
                            uploadItem.SetChildItem(groupItem);
                            groupItem.SetStatus(UploadStatus.ReadyForUpload);
                            tempGroup.Add(groupItem.Name);
                            // Gathers parameters from every entry whose key contains the group
                            // name anywhere as a substring, not only from entries whose first
                            // segment equals it. The download tree uses exact first-segment
                            // equality instead.
                            var even = totalParameter.Where(paramListe => paramListe.Key.Contains(groupItem.Name)).Select(paramListe => new List<IParameterItem>(paramListe.Value));
                            List<IParameterItem> value = new List<IParameterItem>();
                            foreach (var temp in even)
                            {
                                foreach (var item in temp)
                                {
                                    value.Add(item);
                                }
                            }
                            // A copy of value is stored, paired with the child item, so each
                            // child's parameters can be looked up through that item's Name.
                            firstLevelGroupUploadParam.Add(new KeyValuePair<UploadItem, List<IParameterItem>>(groupItem, new List<IParameterItem>(value)));
                        }
                    }
                }
            }
                return uploadItem;
        }

        /// <summary>
        /// Lazily builds the download tree the same way GetUploadItem builds its tree, but splits
        /// groups into two paths: communication-setting groups, which are also recorded in
        /// communicationSettingParamGroupList, and all other groups. Every child is created
        /// disabled with RetainDisabled set, no check status and no post-download device status.
        /// </summary>
        private DownloadItem GetDownloadItem()
        {
            if (downloadItem == null && totalParameter != null)
            {
                downloadItem = new DownloadItem(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), string.Empty, false, string.Empty);
                downloadItem.RetainDisabled = true;
                List<string> tempGroup = new List<string> { };

                firstLevelGroupDownloadParam.Clear();
                foreach (KeyValuePair<string, IParameterItem[]> paramList in totalParameter)
                {
                    PlcParameterGroup currentPlcParameterGroup = GetGroupbyNamePath(paramList.Key) as PlcParameterGroup;
                    DownloadItem groupDownloadItem = null;

                    if (currentPlcParameterGroup.IsHiddenParameterGroup == false)
                    {
                        // Group-1 counts as a communication-setting group only for a
                        // CommunicationController product, while Group-2 and Group-3 always do.
                        // DownloadToDeviceAsync applies the same test to skip these parameters, so
                        // the two conditions must stay in step.
                        if ((resource.DeviceDescription.Product.ProductFunction == HWProductFunction.CommunicationController && currentPlcParameterGroup.Id == "Group-1") ||
                            (currentPlcParameterGroup.Id == "Group-2" || currentPlcParameterGroup.Id == "Group-3"))
                        {
                            // Created on first need and not cleared in this method.
                            if (communicationSettingParamGroupList == null)
                            {
                                communicationSettingParamGroupList = new List<PlcParameterGroup>();
                            }

                            groupDownloadItem = null;
                            string firstKey = paramList.Key.Split('\\')[0];
                            groupDownloadItem = new DownloadItem(firstKey, firstKey, false, string.Empty);
                            groupDownloadItem.RetainDisabled = true;
                            groupDownloadItem.IsEnabled = false;
                            // Duplicates are detected by group object here, not by child name as
                            // in the other branch, which uses tempGroup.
                            if (!communicationSettingParamGroupList.Contains(currentPlcParameterGroup))
                            {
                                groupDownloadItem.ParentNode = downloadItem;
                                downloadItem.SetChildItem(groupDownloadItem);
                                groupDownloadItem.CheckStatus = CheckStatus.None;
                                groupDownloadItem.DeviceStatusAfterDownload= DeviceStatusAfterDownload.None;
                                groupDownloadItem.SetStatus(DownloadStatus.ReadyForDownload);
                                communicationSettingParamGroupList.Add(currentPlcParameterGroup);

                                // Collects parameters from every entry whose first path segment
                                // equals the child name, across all subgroups under it.
                                var even = totalParameter.Where(paramListe => paramListe.Key.Split('\\')[0] == groupDownloadItem.Name).Select(paramListe => new List<IParameterItem>(paramListe.Value));
                                List<IParameterItem> value = new List<IParameterItem>();
                                foreach (var temp in even)
                                {
                                    foreach (var item in temp)
                                    {
                                        value.Add(item);
                                    }
                                }
                                firstLevelGroupDownloadParam.Add(new KeyValuePair<DownloadItem, List<IParameterItem>>(groupDownloadItem, new List<IParameterItem>(value)));
                            }
                            
                        }
                        else
                        {
                            groupDownloadItem = null;
                            string firstKey = paramList.Key.Split('\\')[0];
                            groupDownloadItem = new DownloadItem(firstKey, firstKey, false, string.Empty);
                            groupDownloadItem.RetainDisabled = true;
                            groupDownloadItem.IsEnabled = false;
                            // tempGroup holds only names from the ordinary branch; names added by
                            // the communication-setting branch are not in it.
                            if (!tempGroup.Contains(groupDownloadItem.Name))
                            {
                                groupDownloadItem.ParentNode = downloadItem;
                                downloadItem.SetChildItem(groupDownloadItem);
                                groupDownloadItem.CheckStatus = CheckStatus.None;
                                groupDownloadItem.DeviceStatusAfterDownload = DeviceStatusAfterDownload.None;
                                groupDownloadItem.SetStatus(DownloadStatus.ReadyForDownload);
                                tempGroup.Add(groupDownloadItem.Name);
                                var even = totalParameter.Where(paramListe => paramListe.Key.Split('\\')[0] == groupDownloadItem.Name).Select(paramListe => new List<IParameterItem>(paramListe.Value));
                                List<IParameterItem> value = new List<IParameterItem>();
                                foreach (var temp in even)
                                {
                                    foreach (var item in temp)
                                    {
                                        value.Add(item);
                                    }
                                }
                                firstLevelGroupDownloadParam.Add(new KeyValuePair<DownloadItem, List<IParameterItem>>(groupDownloadItem, new List<IParameterItem>(value)));
                            }


                        }

                    }
                }
            }

            return downloadItem;
        }

        /// <summary>
        /// Resets an item and, depth first, all its descendants to ReadyForUpload with an empty
        /// description and no progress, result or check status. A null item is ignored. The foreach
        /// casts each child to UploadItem, so every descendant must be one.
        /// </summary>
        public void RefreshUploadItem(UploadItem uploadItem)
        {
            if (uploadItem != null)
            {
                uploadItem.Description = string.Empty;
                uploadItem.ProgressStatus = ProgressStatus.None;
                uploadItem.ResultStatus = ResultStatus.None;
                uploadItem.CheckStatus = CheckStatus.None;
                uploadItem.SetStatus(UploadStatus.ReadyForUpload);
                if (uploadItem.ChildItemCount > 0)
                {
                    foreach (UploadItem item in uploadItem.ChildItems)
                    {
                        RefreshUploadItem(item);
                    }
                }
            }
        }

        /// <summary>
        /// Same recursive reset for the download tree, which also clears the post-download device
        /// status. A null item is ignored.
        /// </summary>
        public void RefreshDownloadItem(DownloadItem downloadItem)
        {
            if (downloadItem != null)
            {
                downloadItem.Description = string.Empty;
                downloadItem.ProgressStatus = ProgressStatus.None;
                downloadItem.ResultStatus = ResultStatus.None;
                downloadItem.CheckStatus = CheckStatus.None;
                downloadItem.DeviceStatusAfterDownload= DeviceStatusAfterDownload.None;
                downloadItem.SetStatus(DownloadStatus.ReadyForDownload);
                if (downloadItem.ChildItemCount > 0)
                {
                    foreach (DownloadItem item in downloadItem.ChildItems)
                    {
                        RefreshDownloadItem(item);
                    }
                }
            }
        }
        #endregion


        #region UploadToDevice

        /// <summary>
        /// Downloads the selected groups' ordinary parameters and completes when the manager raises
        /// its finish event or the token is cancelled. It does nothing until GetDownloadItem has
        /// built downloadItem. Cancelling only ends the wait: the device command has already been
        /// issued, and its later finish event is no longer observed once the handlers are detached.
        /// </summary>
        public async Task DownloadToDeviceAsync(bool? isLabelDifferentStillExecute, CancellationToken cancellationToken = default)
        {
            // Stored before the null check, so the caller's choice is kept even when no download
            // runs.
            LabelDifferentStillExecuteIsChecked = isLabelDifferentStillExecute;

            if (downloadItem == null)
            {
                return;
            }

            downloadItemProgress = 0;
            // Reset for this run. SpecifyDownloadToDeviceCommunicationSettingAsync reads the same
            // flag to decide whether to send the communication settings.
            isCancelCommunicate = false;

            downloadItemList.Clear();
            downloadParameterList.Clear();

            // Only selected, non-null children are sent. Each one is reset and tracked in
            // downloadItemList so that a failure can be marked on exactly these items.
            foreach (DownloadItem paramDownloadItem in downloadItem.ChildItems.Where(x => x != null && x.IsSelected == true))
            {
                paramDownloadItem.ProgressStatus = ProgressStatus.None;
                paramDownloadItem.ResultStatus = ResultStatus.None;
                paramDownloadItem.SetStatus(DownloadStatus.ReadyForDownload);
                downloadItemList.Add(paramDownloadItem);

                // Find returns a default pair when no entry has this name, and the null Value of
                // that pair is replaced by an empty sequence below.
                var items = firstLevelGroupDownloadParam.Find(x => x.Key.Name == paramDownloadItem.Name).Value;

                // The foreach casts each item to PlcParameter, so any other IParameterItem type
                // would throw InvalidCastException.
                foreach (PlcParameter parameter in items ?? Enumerable.Empty<IParameterItem>())
                {
                    // Bit-field parents are packed from their sub-bit parameters before the group
                    // filter runs, so communication-setting parameters are packed too even though
                    // this method skips them.
                    if (parameter.FieldType == FieldType.Bit)
                    {
                        SetAllBitParamToParentParamData(parameter, this);
                    }
                    
                    // Same communication-setting test as in GetDownloadItem. These parameters are
                    // left for SpecifyDownloadToDeviceCommunicationSettingAsync.
                    if (resource.DeviceDescription.Product.ProductFunction == HWProductFunction.CommunicationController 
                        && parameter.ParameterGroup.Id == "Group-1")
                    {
                        continue;
                    }
                    else if (parameter.ParameterGroup.Id == "Group-2" ||parameter.ParameterGroup.Id == "Group-3")
                    {
                        continue;
                    }

                    downloadParameterList.Add(parameter);
                }


            }

            // If the flag is set by this point, every collected item is marked aborted and failed,
            // the root carries the label-different message, and no download is issued.
            if (isCancelCommunicate)
            {
                foreach (DownloadItem item in downloadItemList)
                {
                    item.ProgressStatus = ProgressStatus.Aborted;
                    item.ResultStatus = ResultStatus.Failure;
                    item.SetStatus(DownloadStatus.Failure);
                }
                
                downloadItem.SetStatus(DownloadStatus.Failure);
                downloadItem.Description = Language.HWC_PLC_LABEL_DIFFERENT;
                return;
            }

            downloadItem.SetStatus(DownloadStatus.ReadyForDownload);

            // Called after downloadParameterList has been filled. The result is also kept in
            // downloadParameterDataInfo.
            SetCPUDownloadParameterDataInfo(out ParameterDataInfo parameterDataInfo);
            downloadParameterDataInfo = parameterDataInfo;

            var taskCompletionSource = new TaskCompletionSource<bool>();
            // If the token is already cancelled, Register runs the callback at once, so the await
            // below returns immediately even though the download is still started.
            CancellationTokenRegistration onCancelled = cancellationToken.Register(() => taskCompletionSource.TrySetResult(false));

            // Forwards the outcome to OnFinishDownloadEvent first and then releases the await. The
            // bool result is true only for Success, but nothing reads it.
            OnFinishParameterDownloadDelegate onFinished = (resultStatus, type, exceptionCode) =>
            {
                OnFinishDownloadEvent(resultStatus, type, exceptionCode);
                taskCompletionSource.TrySetResult(resultStatus == CommResultStatus.Success);
            };
            bool isDiffLabelNameEventSubscribed = false;
            // The label-name handler is attached only when module data is missing or incomplete.
            // The flag records this so that finally detaches only what was attached.
            if (ModuleParameterList == null || !IsFullIOModuleDataInfo)
            {
                PlcResource.Communication.ProcessManager.OnDiffLabelNameEvent += OnLabelNameDiffEvent;
                isDiffLabelNameEventSubscribed = true;
            }
            PlcResource.Communication.ProcessManager.OnParameterDownloadEvent += OnParameterDownloadEvent;
            PlcResource.Communication.ProcessManager.OnFinishParameterDownload += onFinished;
            // Handlers are attached before the download call, so events raised while
            // ExeControllerDownloadCPUParameter runs are captured.
            try
            {
                PlcResource.Communication.ProcessManager.ExeControllerDownloadCPUParameter(parameterDataInfo);
                await taskCompletionSource.Task;
            }
            finally
            {
                // Detaching in finally stops handlers from stacking up across runs, because each
                // += adds another invocation. This cleanup also runs if the download call throws.
                onCancelled.Dispose();
                PlcResource.Communication.ProcessManager.OnFinishParameterDownload -= onFinished;
                PlcResource.Communication.ProcessManager.OnParameterDownloadEvent -= OnParameterDownloadEvent;
                if (isDiffLabelNameEventSubscribed)
                {
                    PlcResource.Communication.ProcessManager.OnDiffLabelNameEvent -= OnLabelNameDiffEvent;
                }
            }
        }

        /// <summary>
        /// Sends only the communication-setting groups' parameters, waits at most
        /// millisecondsTimeout for the finish event, and then always runs connectionValidator
        /// before reporting the outcome. If the earlier download set isCancelCommunicate or there
        /// is no group list, it skips sending and only validates. A timeout or caller cancellation
        /// is reported as Failure with FailureType.None and a null code.
        /// </summary>
        public async Task SpecifyDownloadToDeviceCommunicationSettingAsync(Func<Task> connectionValidator,
            CancellationToken cancellationToken = default, int millisecondsTimeout = 5000)
        {
            if(isCancelCommunicate || CommunicationSettingParamGroupList == null)
            {
                await connectionValidator();
                return;
            }

            downloadParameterList.Clear();
            // Replaces whatever DownloadToDeviceAsync left in the shared list. Null parameters are
            // dropped.
            downloadParameterList.AddRange(CommunicationSettingParamGroupList.SelectMany(x => x.Parameters).Where(x => x != null));

            SetCPUDownloadParameterDataInfo(out ParameterDataInfo parameterDataInfo);
            downloadParameterDataInfo_CommunicationSetting = parameterDataInfo;

            var onFinishTcs = new TaskCompletionSource<(CommResultStatus Status, FailureType FailureType, Enum exceptionCode)>();
            OnFinishParameterDownloadDelegate onFinish = (CommResultStatus status, FailureType failureType, Enum exceptionCode) =>
            {
                onFinishTcs.TrySetResult((status, failureType, exceptionCode));
            };
            // Linked so that either the caller's token or the timeout below completes the wait.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            CancellationTokenRegistration onCancelled = cts.Token.Register(() => onFinishTcs.TrySetResult((CommResultStatus.Failure, FailureType.None, null)));
            PlcResource.Communication.ProcessManager.OnFinishParameterDownload += onFinish;
            PlcResource.Communication.ProcessManager.OnParameterDownloadEvent += OnParameterDownloadEvent_CommunicationSetting;
            try
            {
                // Started before the download so the timeout covers the whole transfer. With the
                // default of 5000, the wait ends after five seconds without a finish event. A
                // value of -1 disables the timeout, and values below -1 throw
                // ArgumentOutOfRangeException.
                cts.CancelAfter(millisecondsTimeout);
                PlcResource.Communication.ProcessManager.ExeControllerDownloadCPUParameter(parameterDataInfo);
                var (status, failureType, exceptionCode) = await onFinishTcs.Task;
                // Runs whatever the status, including after a timeout. If it throws,
                // OnFinishDownloadEvent_CommunicationSetting is skipped and the exception
                // propagates after cleanup.
                await connectionValidator();
                OnFinishDownloadEvent_CommunicationSetting(status, failureType, exceptionCode);
            }
            finally
            {
                PlcResource.Communication.ProcessManager.OnParameterDownloadEvent -= OnParameterDownloadEvent_CommunicationSetting;
                PlcResource.Communication.ProcessManager.OnFinishParameterDownload -= onFinish;
                onCancelled.Dispose();
                cts.Dispose();
            }
        }

        /// <summary>
        /// Returns the buffer text of Param-0 when that parameter sits at address 1024; otherwise
        /// returns the text of any parameter at address 1024. Returns an empty string when neither
        /// exists.
        /// </summary>
        private string GetCurrentDeviceLabelName()
        {
            string text = "";
            PlcParameter param = GetParameterById("Param-0", false) as PlcParameter;
            if (param != null && param.Address == 1024)
            {
                text = param.BufferValueText;
            }
            else
            {
                param = GetParameterByAddress(1024) as PlcParameter;
                if (param != null)
                {
                    text = param.BufferValueText;
                }
            }
            return text;
        }

        /// <summary>
        /// Packs the sub-bit parameters Id.0, Id.1 and so on into the parent's byte buffer at
        /// consecutive bit offsets, stopping at the first missing index. For example, with a 2-byte
        /// parent, a child .0 of Size 3 and a child .1 of Size 5, the low 3 bits of .0 go to bits
        /// 0-2 and the low 5 bits of .1 go to bits 3-7, leaving bits 8-15 unchanged.
        /// parameterSetting must be a PlcParameterSetting, because the result of the as-cast is
        /// used without a check.
        /// </summary>
        private void SetAllBitParamToParentParamData(PlcParameter parentPlcParameter, IPlcParameterSetting parameterSetting)
        {

            PlcParameterSetting plcParameterSetting = parameterSetting as PlcParameterSetting;
            int i = 0;
            int startbit = 0;
            PlcParameter firstbitp = plcParameterSetting.GetParameterById(parentPlcParameter.Id + "." + i, false) as PlcParameter;
            while (firstbitp != null)
            {
                // BitArray numbers bits from the least significant bit of byte 0 upward, so
                // offsets run through the bytes in order.
                BitArray newbits = new BitArray(parentPlcParameter.BufferValueByteArrayValue);
                BitArray subbits = new BitArray(firstbitp.BufferValueByteArrayValue);

                for (int b = 0; b < firstbitp.Size; b++)
                {
                    // Throws ArgumentOutOfRangeException if startbit plus Size exceeds the
                    // parent's bit count, or if Size exceeds the child's own bit count.
                    newbits[b + startbit] = subbits[b];
                }
                var uadBits = new byte[parentPlcParameter.BufferValueByteArrayValue.Length];
                newbits.CopyTo(uadBits, 0);
                // Written back on each pass and read again at the top of the loop, rather than
                // once after the loop.
                parentPlcParameter.BufferValueByteArrayValue = uadBits;
                startbit += firstbitp.Size;
                i++;
                firstbitp = plcParameterSetting.GetParameterById(parentPlcParameter.Id + "." + i, false) as PlcParameter;
            }
        }
        #endregion
    }
}
