/*
 * Keeps the tag choices in the EIP data-exchange table consistent with the variable worksheets.
 * When a variable is added to or removed from a device's worksheet, the matching rows in both
 * DataList and BackupDataList get their produced tag lists updated, and a usable replacement is
 * picked through TryParseCanbeUsedTag. A tag counts as usable when it is in the row's own list and
 * no other enabled row has already selected it; consumed tags must be unique across the whole
 * table, while produced tags only need to be unique among rows for the same slave device. Failures
 * are reported to the configuration error list. The file also handles the events each row raises:
 * applying RPI or timeout to every row, checking tags with a fallback to AutoCreateTag, and
 * setting up the deep-cloned backup rows.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project;
using System.ComponentModel;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPTableViewModel : DocumentPanelViewModel, IDataExchangeTableManager, INetworkFileInfo, ICommandRerouter, IDataExCommand, IObserver
    {
        /// <summary>
        /// For every row whose slave device matches curDeviceID, drops name from ProducedTagList,
        /// first in DataList and then in BackupDataList. If the dropped name was the row's selected
        /// produced tag, the first remaining tag that passes IsProducedTagCanbeUsed replaces it.
        /// When none passes, tag comes back empty, so the row ends up with no selection and
        /// IsTagEnable false. Rows that had selected some other tag only lose the name from their
        /// list.
        /// </summary>
        private void RemoveProducedTag(string curDeviceID, string name)
        {
            IEnumerable<EIPData> effectedDatalist = DataList.Where(eip => eip.SelectedSlaveDeviceName.DeviceID == curDeviceID);
            foreach (EIPData eipData in effectedDatalist)
            {
                // Records whether the selection is the tag being removed before the list changes,
                // so the row can still be recognised after Remove.
                bool isCurrentTagBeRemoved = false;
                if (eipData.SelectedProducedTag.Equals(name))
                {
                    isCurrentTagBeRemoved = true;
                }

                // Remove returns false and changes nothing when the name is not in the list.
                eipData.ProducedTagList.Remove(name);

                if (isCurrentTagBeRemoved)
                {
                    // TryParseCanbeUsedTag finds the row by RowNumber in DataList, so its
                    // usability checks compare against DataList rows and their enabled selections.
                    if (TryParseCanbeUsedTag(eipData.RowNumber, eipData.ProducedTagList, EipModel.Produced, true, out string tag))
                    {
                        eipData.SelectedProducedTag = tag;
                    }
                    else
                    {
                        // On failure tag is empty, which is exactly the case where
                        // ShowTagErrorMessage logs something.
                        ShowTagErrorMessage(eipData.RowNumber, EipModel.Produced, tag);
                        eipData.SelectedProducedTag = tag;
                        eipData.IsTagEnable = false;
                    }
                }
            }

            IEnumerable<EIPData> backupEffectedDatalist = BackupDataList.Where(eip => eip.SelectedSlaveDeviceName.DeviceID == curDeviceID);
            foreach (EIPData eipData in backupEffectedDatalist)
            {
                bool isCurrentTagBeRemoved = false;
                if (eipData.SelectedProducedTag.Equals(name))
                {
                    isCurrentTagBeRemoved = true;
                }

                eipData.ProducedTagList.Remove(name);

                if (isCurrentTagBeRemoved)
                {
                    // For a backup row the lookup still goes to DataList, so the DataList row with
                    // the same RowNumber is what gets checked.
                    if (TryParseCanbeUsedTag(eipData.RowNumber, eipData.ProducedTagList, EipModel.Produced, true, out string tag))
                    {
                        eipData.SelectedProducedTag = tag;
                    }
                    else
                    {
                        ShowTagErrorMessage(eipData.RowNumber, EipModel.Produced, tag);
                        eipData.SelectedProducedTag = tag;
                        eipData.IsTagEnable = false;
                    }
                }

            }

        }
        
        /// <summary>
        /// Appends name to ProducedTagList of every row, in both the live and the backup lists,
        /// whose slave device is curDeviceID. Existing selections are left alone, so the new name
        /// is only offered and is never chosen automatically.
        /// </summary>
        private void AddProducedTag(string curDeviceID, string name)
        {
            var effectedDatalist = DataList.Where(eip => eip.SelectedSlaveDeviceName.DeviceID == curDeviceID);
            // Returns early when the first affected row already lists the name, so a second
            // notification for the same variable does not add a duplicate entry. Only DataList is
            // inspected; BackupDataList is assumed to match it.
            if(effectedDatalist != null && effectedDatalist.Count() >0 && effectedDatalist.First().ProducedTagList.FirstOrDefault(x=>x == name) != null) //防止GlobalVarOperation通知2次
            {
                return;
            }

            foreach (EIPData eipData in effectedDatalist)
            {
                eipData.ProducedTagList.Add(name);

                // Replaces a null selection with an empty string; a row that already has a
                // non-empty selection keeps it.
                if (string.IsNullOrEmpty(eipData.SelectedProducedTag))
                {
                    eipData.SelectedProducedTag = string.Empty;
                }
            }

            var backupEffectedDatalist = BackupDataList.Where(eip => eip.SelectedSlaveDeviceName.DeviceID == curDeviceID);
            foreach (EIPData eipData in backupEffectedDatalist)
            {
                eipData.ProducedTagList.Add(name);

                if (string.IsNullOrEmpty(eipData.SelectedProducedTag))
                {
                    eipData.SelectedProducedTag = string.Empty;
                }
            }
        }

        /// <summary>
        /// Looks the variable up by name in each device's GlobalVarManager, which is keyed by
        /// device ID, and accepts a hit only if its GlobalId also matches. This means a variable
        /// with the same name in another device's worksheet is not matched. The first match in
        /// dictionary enumeration order wins; if nothing matches, the method returns false with an
        /// empty deviceID.
        /// </summary>
        private bool FindCorrespondingDeviceByVarName(Variable curVariable, out string deviceID)
        {
            bool isFind = false;
            deviceID = string.Empty;
            foreach (KeyValuePair<string, GlobalVarManager> item in GlobalVarManagerDic)
            {
                Variable targetVariable;
                item.Value.TryGetVariableByName(curVariable.Name, out targetVariable);
                if (targetVariable != null && targetVariable.GlobalId == curVariable.GlobalId)
                {
                    deviceID = item.Key;
                    isFind = true;
                    break;
                }
            }
            return isFind;
        }

        /// <summary>
        /// Applies a variable the user picked to the row at selectRowIndex, choosing one of three
        /// cases based on which device owns the variable. Owned by the master: it is treated as the
        /// consumed tag. Owned by the row's slave: it is treated as the produced tag. Owned by
        /// another device: after a confirmation, the row is swapped for a backup row of that
        /// device. Nothing happens if no device owns the variable.
        /// </summary>
        public void ChangeToCurrentTag(Variable curVariable, int selectRowIndex)
        {
            string tempDeviceID;
            var isFind = FindCorrespondingDeviceByVarName(curVariable, out tempDeviceID);

            if (isFind)
            {
                if (MasterDevInfo.MasterDeviceId.Equals(tempDeviceID)) // If device id equal master device id
                {
                    // originConsumedTag is non-null only when the variable's name is already in
                    // this row's consumed list.
                    string originConsumedTag = DataList[selectRowIndex].ConsumedTagList.FirstOrDefault(consumedTag => consumedTag == curVariable.Name);
                    // The consumed candidate is checked with errors shown, and the row's produced
                    // list must still offer at least one usable tag. Only when both succeed is the
                    // row enabled.
                    bool isConsumedTagCanbeUsed = IsConsumedTagCanbeUsed(DataList[selectRowIndex].RowNumber, curVariable.Name, true);
                    bool isProducedTagCanbeUsed = TryParseCanbeUsedTag(DataList[selectRowIndex].RowNumber, DataList[selectRowIndex]?.ProducedTagList, EipModel.Produced, true, out string tag);

                    if (!isProducedTagCanbeUsed)
                    {
                        ShowTagErrorMessage(DataList[selectRowIndex].RowNumber, EipModel.Produced, tag);
                    }

                    if (originConsumedTag != null) // Selected a consumed Tag that already exists in the consumed tag list
                    {
                        if (isProducedTagCanbeUsed && isConsumedTagCanbeUsed)
                        {
                            DataList[selectRowIndex].IsTagEnable = true;
                            DataList[selectRowIndex].SelectedConsumedTag = curVariable.Name;
                        }
                        // Returns even when a check failed, leaving the row's previous selection
                        // and enabled state unchanged.
                        return;
                    }
                    else // Selected a unrecognized consumed tag.
                    {
                        // The name is not in this row's consumed list, so the row is left
                        // untouched and only a warning naming the variable is logged.
                        string message = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_DOES_NOT_EXIST_IN_THE_EIP_VARIABLE_WORKSHEET_CONSUMED_TAG");
                        string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                        string deviceName = MasterDevInfo.DeviceName;
                        ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Warning, curVariable.Name + " "  + message, title, deviceName, string.Empty);

                    }
                }
                else if (DataList[selectRowIndex].SelectedSlaveDeviceName.DeviceID == tempDeviceID) // If device id correspond
                {
                    // Mirror of the master case: the variable becomes the produced tag, and the
                    // consumed list must still have a usable entry.
                    bool isProducedTagCanbeUsed = TryParseCanbeUsedTag(DataList[selectRowIndex].RowNumber, DataList[selectRowIndex]?.ConsumedTagList, EipModel.Consumed, true, out string tag);
                    bool isConsumedTagCanbeUsed = IsProducedTagCanbeUsed(DataList[selectRowIndex].RowNumber, curVariable.Name, true);

                    if (!isProducedTagCanbeUsed)
                    {
                        ShowTagErrorMessage(DataList[selectRowIndex].RowNumber, EipModel.Consumed, tag);
                    }

                    if (isProducedTagCanbeUsed && isConsumedTagCanbeUsed)
                    {
                        DataList[selectRowIndex].IsTagEnable = true;
                        DataList[selectRowIndex].SelectedProducedTag = curVariable.Name;
                    }
                    return;
                }
                else
                {
                    // The variable belongs to a device other than the master and other than this
                    // row's slave, so the user must confirm before the row is replaced.
                    UserAction res = UserAction.Confirm;
                    string message1 = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_THIS_TAG_DOES_NOT_BELONG_TO_THIS_DEVICE");
                    string message2 = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_DO_YOU_WANT_TO_CONTINUE");
                    MessageBoxResult msgResult = MessageBoxService.Show(message1 + message2, "Change Tag", "", MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Unknown);
                    if (msgResult == MessageBoxResult.No)
                    {
                        res = UserAction.Cancel;
                    }

                    if (res == UserAction.Confirm)
                    {
                        // Snapshot of the current row so it can be put back if the swapped-in row
                        // fails its tag checks.
                        EIPData oldItem = DataList[selectRowIndex].DeepClone();
                        // The backup row for the other device starts from a clean clone. A device
                        // with no backup row has no connection to swap in, so the row stays as it is.
                        EIPData item = BackupDataList.FirstOrDefault(dataExTbl => dataExTbl.SelectedSlaveDeviceName.DeviceID == tempDeviceID)?.DeepClone();
                        if (item == null)
                        {
                            return;
                        }
                        item.ReadLocalReg = DataList[selectRowIndex].ReadLocalReg; //直接替換EIP Data會讓讀寫地址跑掉
                        item.WriteLocalReg = DataList[selectRowIndex].WriteLocalReg; //直接替換EIP Data會讓讀寫地址跑掉
                        // The clone gets its own property-change wiring plus this view model's row
                        // handlers, the same way rows in DataList are wired.
                        item.SubscribePropertyChangedEvent(item);
                        SubscribeEIP_DataEvent(item);
                        DataList[selectRowIndex] = item;

                        // Row numbers are refreshed right after the clone is placed, because every
                        // check below locates the row by RowNumber.
                        this.RefreshDataExTblListRowNumber(DataList);
                        bool isProducedTagCanbeUsed = TryParseCanbeUsedTag(DataList[selectRowIndex].RowNumber, DataList[selectRowIndex]?.ConsumedTagList, EipModel.Consumed, true, out string tag);
                        bool isConsumedTagCanbeUsed = IsProducedTagCanbeUsed(DataList[selectRowIndex].RowNumber, curVariable.Name, true);

                        if (!isProducedTagCanbeUsed)
                        {
                            ShowTagErrorMessage(DataList[selectRowIndex].RowNumber, EipModel.Consumed, tag);
                        }

                        // Success keeps the swapped row, enables it and selects the variable as
                        // its produced tag.
                        if (isConsumedTagCanbeUsed && isProducedTagCanbeUsed)
                        {
                            DataList[selectRowIndex].IsTagEnable = true;
                            DataList[selectRowIndex].SelectedProducedTag = curVariable.Name;
                            return;
                        }
                        else
                        {
                            // A failed check restores the snapshot and wires it up again, since
                            // the snapshot is a fresh clone without any subscriptions.
                            DataList[selectRowIndex] = oldItem;
                            DataList[selectRowIndex].SubscribePropertyChangedEvent(DataList[selectRowIndex]);
                            SubscribeEIP_DataEvent(DataList[selectRowIndex]);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns the first entry in tagList that passes the consumed or produced usability check
        /// for this row, so list order decides the pick. For example, with ["A","B"] where another
        /// enabled row already uses "A", the result is true with tag "B". The checks run with error
        /// display off, so scanning candidates logs nothing. If no entry passes, the result is
        /// false and tag is empty.
        /// </summary>
        public bool TryParseCanbeUsedTag(int curRowNumber, ObservableCollection<string> tagList, EipModel eipModel ,bool showErrorMessage,out string tag)
        {
            bool result = false;
            tag = string.Empty;
            EIPData currentData = DataList.FirstOrDefault(item => item.RowNumber == curRowNumber);
            // In this case the result is true but tag stays empty, so callers that assign tag
            // clear the produced selection.
            if(eipModel == EipModel.Produced && currentData != null && currentData.DeviceDescription == null) //在Master EIP的狀態下，第一行Master並沒有設備，因此不能去判斷Tag
            {
                result = true; //直接設定過，讓Tag不會跳紅錯誤訊息
                return result;
            }
            foreach(string item in tagList)
            {
                bool isTagCanbeUsed = false;
                if (eipModel == EipModel.Consumed)
                {
                    isTagCanbeUsed =  IsConsumedTagCanbeUsed(curRowNumber, item, false);
                }
                else
                {
                    isTagCanbeUsed = IsProducedTagCanbeUsed(curRowNumber, item, false);
                }
                

                if (isTagCanbeUsed)
                {
                    tag = item;
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Logs "no tag available" only when tag is null or empty, which is what a failed
        /// TryParseCanbeUsedTag returns. Consumed errors are attributed to the master device and
        /// the consumed worksheet. Produced errors are attributed to the row's slave and the
        /// produced worksheet. Nothing is logged when the relevant worksheet field is null.
        /// </summary>
        public void ShowTagErrorMessage(int curRowNumber, EipModel eipModel, string tag)
        {
            if (string.IsNullOrEmpty(tag))
            {
                string message = string.Empty;
                if (eipModel == EipModel.Consumed)
                {
                    if (consumedVarWorkSheet != null)
                    {
                        message = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_NO_CONSUMED_TAG_AVAILABLE");
                        string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                        string deviceName = MasterDevInfo.DeviceName + " (" + consumedVarWorkSheet?.Name + ")";
                        ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Error, message, title, deviceName, string.Empty);
                    }
                }
                else
                {
                    if (producedVarWorkSheet != null)
                    {
                        EIPData curData = DataList.FirstOrDefault(item => item.RowNumber == curRowNumber);
                        message = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_NO_PRODUCED_TAG_AVAILABLE");
                        string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                        // If no row has curRowNumber, curData is null and the device label starts
                        // with just the worksheet name.
                        string deviceName = curData?.SelectedSlaveDeviceName.DisplayName + " (" + producedVarWorkSheet?.Name + ")";
                        ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Error, message, title, deviceName, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only if the row exists, newValue is in its ConsumedTagList, and no other
        /// enabled row in the table has selected newValue as its consumed tag. Disabled rows do not
        /// block reuse. For example, if row 3 is enabled with consumed "X", then checking "X" for
        /// row 5 fails, and the error names row 3.
        /// </summary>
        public bool IsConsumedTagCanbeUsed(int curRowNumber, string newValue, bool isDisplayErrorMsg = true)
        {
            bool result = false;
            EIPData curData = DataList.FirstOrDefault(item => item.RowNumber == curRowNumber);
            if (curData == null)
            {
                return result;
            }

            if (!curData.ConsumedTagList.Contains(newValue))
            {
                return result;
            }

            EIPData effectData = DataList.Where(item => item.RowNumber != curRowNumber)?.FirstOrDefault(item => item.SelectedConsumedTag == newValue && item.IsTagEnable);

            if (effectData != null)
            {
                if (isDisplayErrorMsg)
                {
                    string message1 = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_HAS_BEEN_USED");
                    string message2 = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_IN_THE_NO");
                    string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    string deviceName = MasterDevInfo.DeviceName + " (" + consumedVarWorkSheet.Name + ")";
                    // The logged text is the tag name, the "has been used" phrase, the "in the
                    // No." phrase and the conflicting row's number, in that order.
                    ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Error, newValue + " " + message1 + " " + message2 + effectData.RowNumber.ToString(), title, deviceName, string.Empty);
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Same rules as IsConsumedTagCanbeUsed, except the conflict search only covers rows whose
        /// slave device ID equals this row's. Two rows for different devices may therefore both
        /// select the same produced name.
        /// </summary>
        public bool IsProducedTagCanbeUsed(int curRowNumber, string newValue, bool isDisplayErrorMsg = true)
        {
            bool result = false;
            EIPData curData = DataList.FirstOrDefault(item => item.RowNumber == curRowNumber);

            if (curData == null)
            {
                return result;
            }

            if (!curData.ProducedTagList.Contains(newValue))
            {
                return result;
            }

            EIPData effectData = DataList.Where(item => item.RowNumber != curRowNumber && item.SelectedSlaveDeviceName.DeviceID == curData.SelectedSlaveDeviceName.DeviceID)?.FirstOrDefault(item => item.SelectedProducedTag == newValue && item.IsTagEnable);

            if (effectData != null)
            {
                if (isDisplayErrorMsg)
                {
                    string message1 = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_HAS_BEEN_USED");
                    string message2 = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_IN_THE_NO");
                    string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    string deviceName = effectData.SelectedSlaveDeviceName.DisplayName + " (" + producedVarWorkSheet.Name + ")";
                    ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Error, newValue + " " + message1 + " " + message2 + effectData.RowNumber.ToString(), title, deviceName, string.Empty);
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// For the master node only, reads the read and write local register tables out of its
        /// device description into MasterDevInfo. Item1 is the read table and Item2 is the write
        /// table. Non-master nodes are ignored.
        /// </summary>
        private void SetMasterDeviceModbusAddress(NetworkNodeInfo networkNodeInfo)
        {
            DeviceDescription deviceDescription = networkNodeInfo.DeviceDescription as DeviceDescription;
            if (networkNodeInfo.IsMaster)
            {
                var registerTuple = DDFDeviceParser.GetMasterRegisterTableForEIP(deviceDescription);
                MasterDevInfo.ReadLocalRegTableList = registerTuple.Item1;
                MasterDevInfo.WriteLocalRegTableList = registerTuple.Item2;
            }
        }

        /// <summary>
        /// Reads the maximum connection count from the node's EDS file. The result is false with
        /// maxIOConnections 0 in two cases: when no EDS path is found, which logs nothing, and when
        /// the file lacks the count, which logs a warning and brings the error list into view. On
        /// success the ushort count is widened to int.
        /// </summary>
        private bool GetMasterMaxIOConnections(IConnectionInfo connectionInfo, NetworkNodeInfo networkNodeInfo,out int maxIOConnections)
        {
            bool result = false;
            maxIOConnections = 0;
            string edsFilePath;

            if (GetEdsPath(connectionInfo, networkNodeInfo, out edsFilePath))
            {
                ushort count = 0;
                if (!ConnectionEds.GetMaxConnCount(edsFilePath, ref count))
                {
                    string message = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_EDS_FILE_CANNOT_FIND_MAX_CIP_CONNECTIONS");
                    string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    string deviceName = MasterDevInfo.DeviceName;
                    ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Warning, networkNodeInfo.DeviceName + "'s " + message, title, deviceName, string.Empty);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Configuration);
                    return result;
                }
                maxIOConnections = count;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Rebuilds backupDataList from deep clones of every DataList row. Later edits to DataList
        /// rows do not reach the clones, which is why the add and remove paths update both lists
        /// explicitly. The clones get only their own property-change subscription, not this view
        /// model's row handlers.
        /// </summary>
        private void SetBackupDataExTbList()
        {
            backupDataList = new ObservableCollection<EIPData>();

            foreach (EIPData detail in DataList)
            {
                EIPData backupItem = detail.DeepClone();
                backupDataList.Add(backupItem);
                backupItem.SubscribePropertyChangedEvent(backupItem);
            }
        }

        /// <summary>
        /// Every handler added here must be removed by UnsubscribeEIP_DataEvent. Subscribing the
        /// same row twice would make each event run its handler twice.
        /// </summary>
        private void SubscribeEIP_DataEvent(EIPData eipData)
        {
            eipData.EIPDataChangedEvent += EipData_EIPDataChangedEvent;
            eipData.TagEvent += EipData_TagEvent;
            eipData.RpiSetToAllEvent += EipData_RpiSetToAllEvent;
            eipData.TimeoutSetToAllEvent += EipData_TimeoutSetToAllEvent;
            eipData.GetCurVariableEvent += EipData_GetCurVariableEvent;
            eipData.GetMasterDeviceInformationEvent += EipData_GetMasterDeviceInformationEvent;
        }

        private void UnsubscribeEIP_DataEvent(EIPData eipData)
        {
            eipData.EIPDataChangedEvent -= EipData_EIPDataChangedEvent;
            eipData.TagEvent -= EipData_TagEvent;
            eipData.RpiSetToAllEvent -= EipData_RpiSetToAllEvent;
            eipData.TimeoutSetToAllEvent -= EipData_TimeoutSetToAllEvent;
            eipData.GetCurVariableEvent -= EipData_GetCurVariableEvent;
            eipData.GetMasterDeviceInformationEvent -= EipData_GetMasterDeviceInformationEvent;
        }

        /// <summary>
        /// Applies newRpi to every row, but first collects each row whose RpiMin..RpiMax range
        /// excludes it. If all rows fit, all are set and a success box is shown. Otherwise the user
        /// sees the offending rows and can press OK to set only the rows that fit. For example,
        /// with ranges 10..100 and 50..200 and newRpi 20, the second row is listed, and OK updates
        /// only the first.
        /// </summary>
        private void EipData_RpiSetToAllEvent(uint newRpi)
        {
            string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
            string message = string.Empty;
            bool isNeedToChangeAll = true;
            for (int i = 0; i < DataList.Count; i++)
            {
                EIPData tempData = DataList[i];
                if (tempData.RpiMax < newRpi || tempData.RpiMin > newRpi)
                {
                    // The number shown is the 1-based position in DataList (i + 1), not the row's
                    // RowNumber.
                    string temp = $"{UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_NUMBER")}: {i + 1} " + UIFrameworkManager.LanguageManager.GetString("NWC_IP") + ": " + tempData.IPAddress + " " + UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_SLAVE_NAME")  + ": " + tempData.SelectedSlaveDeviceName.DisplayName+ " " + $"RPI(ms) {UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_MIN")}: {tempData.RpiMin} ~ " + $"{UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_MAX")}: {tempData.RpiMax} \n";
                    message += temp;
                    isNeedToChangeAll = false;
                }
            }

            if(isNeedToChangeAll)
            {
                for (int i = 0; i < DataList.Count; i++)
                {
                    DataList[i].SelectedRPI = newRpi;  // set new Rpi to all target
                }
                message = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_RPI_SETTOALL_SUCCESS"), newRpi);
                MessageBoxService.Show(message, title, "", MessageBoxButton.OK, MessageBoxImage.Asterisk, ButtonType.Unknown);
            }
            else
            {
                message += string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_RPI_SETTOALL_FAIL"), newRpi);
                MessageBoxResult result = MessageBoxService.Show(message, title, "", MessageBoxButton.OKCancel, MessageBoxImage.Question, ButtonType.Unknown);
                if (result == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataList.Count; i++)
                    {
                        EIPData tempData = DataList[i];
                        if (tempData.RpiMax >= newRpi && tempData.RpiMin <= newRpi)
                        {
                            tempData.SelectedRPI = newRpi;  // set new Rpi to all target
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets every row's timeout to newTimeout without any range check and always reports
        /// success.
        /// </summary>
        private void EipData_TimeoutSetToAllEvent(string newTimeout)
        {
            string message;
            foreach (EIPData item in DataList)
            {
                item.SelectedTimeOut = newTimeout;
            }
            message = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_TIMEOUT_SETTOALL_SUCCESS"), newTimeout);
            string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
            MessageBoxService.Show(message, title, "", MessageBoxButton.OK, MessageBoxImage.Asterisk, ButtonType.Unknown);
        }

        /// <summary>
        /// Checks that the row has a usable tag in both its consumed and produced lists. Returns
        /// false when the row does not exist. When showErrorMessage is true, a side with no usable
        /// tag is first passed to AutoCreateTag, and the error is logged only if that also fails.
        /// When showErrorMessage is false, there is no auto-creation and nothing is logged. The
        /// result is true only when both sides succeed.
        /// </summary>
        private bool EipData_TagEvent(int rowNumber, bool showErrorMessage)
        {
            EIPData item = DataList.FirstOrDefault(eipData => eipData.RowNumber == rowNumber);
            if (item == null)
            {
                return false;
            }

            bool result1;
            bool result2;

            result1 = TryParseCanbeUsedTag(rowNumber, item?.ConsumedTagList, EipModel.Consumed, showErrorMessage, out string resultTag1);
            result2 = TryParseCanbeUsedTag(rowNumber, item?.ProducedTagList, EipModel.Produced, showErrorMessage, out string resultTag2);


            if (!result1 && showErrorMessage)
            {
                // Result waits synchronously for AutoCreateTag to finish before the produced side
                // is checked.
                if(AutoCreateTag(rowNumber, EipModel.Consumed).Result == true)
                {
                    result1 = true;
                }
                else
                {
                    ShowTagErrorMessage(rowNumber, EipModel.Consumed, resultTag1);
                }
            }

            if (!result2 && showErrorMessage)
            {
                if(AutoCreateTag(rowNumber, EipModel.Produced).Result == true)
                {
                    result2 = true;
                }
                else
                {
                    ShowTagErrorMessage(rowNumber, EipModel.Produced, resultTag2);
                }
                
            }

            if (result1 && result2)
            {
                return true;
            }
            return false;
        }

    }
}
