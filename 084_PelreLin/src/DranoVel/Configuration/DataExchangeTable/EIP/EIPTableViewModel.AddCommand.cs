/*
 * Adds rows to the EIP data exchange table, creates tags for rows whose tags get enabled, and
 * keeps row fields consistent as rows are added. AddExecute picks a template row from
 * BackupDataList, checking RTU uniqueness and the distinct-IP limit. It deep-clones the template,
 * then moves it to an unused connection mode with TryChangeToNextConnection and shifts its local
 * registers past the previous last row. It also refreshes its read/write lengths and subscribes
 * its events before appending it. When a row's IsTagEnable turns on, EipData_EIPDataChangedEvent
 * first tries existing tags and falls back to AutoCreateTag, which adds an INT global variable to
 * the master's or the slave's worksheet. Change notifications go out through
 * ViewModel_OnDataChangedEvent, which stays silent until isInitFinished is set, while
 * CreateDataExchangeTable builds the collections and master info that the other members read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList; // IErrorListManager
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.ProjectFile.Latest;
using static PelreLin.DranoVel.Communication.CommProcessMgr.DataExTableInfo.EIPInfo;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP {
    public partial class EIPTableViewModel : DocumentPanelViewModel, IDataExchangeTableManager, INetworkFileInfo, ICommandRerouter, IDataExCommand, IObserver {
        #region Private Method
        //自動建立EIP table相對應的tag
        private MyResult<string> AutoCreateTag(int rowNumber, EipModel eipModel) {
            Variable newVariable = null;
            GlobalVarManager globalVarManager = null;
            // The row is found by its RowNumber value, not by its position in DataList.
            EIPData eipItem = DataList.FirstOrDefault(item => item.RowNumber == rowNumber);
            // The default name comes from the row number, so row 3 gives "Var_3". If the name
            // check returns any error text, no tag is created.
            string autoEipTagName = "Var_" + rowNumber.ToString();
            if (!string.IsNullOrWhiteSpace(ValidationNameHelper.GetNameError(autoEipTagName, 42))) {
                return MyResult<string>.Failure("");
            }
            // Without the per-device manager dictionary there is no manager to check names or
            // addresses against.
            if (GlobalVarManagerDic == null) {
                return MyResult<string>.Failure("");
            }
            // A consumed tag belongs to the master device: its manager is used for name and
            // address checks, and the variable takes the row's ReadLocalReg address.
            if (eipModel == EipModel.Consumed) {//如果是內建的，找Master底下的Workshhet進行新建
                if (GlobalVarManagerDic.ContainsKey(MasterDevInfo.MasterDeviceId)) {
                    globalVarManager = GlobalVarManagerDic[MasterDevInfo.MasterDeviceId];
                } else {
                    return MyResult<string>.Failure("");
                }
                // A taken name is replaced by a non-duplicated name from the same manager, so the
                // returned name may differ from "Var_N".
                if (globalVarManager.CheckNameDuplicated(autoEipTagName)) {
                    autoEipTagName = globalVarManager.GetVaildGlobalVarNameWithoutDuplicate(autoEipTagName);
                }
                ElementaryType type = new ElementaryType(ElementaryDataType.INT);
                newVariable = new Variable(autoEipTagName, type, VarScope.VAR_GLOBAL);
                // If the address is already used by any worksheet, the variable is still added but
                // without an address, and an error naming the address is logged against the master
                // device.
                if (globalVarManager.CheckIsAddressUsedByAnyWorksheet(eipItem.ReadLocalReg)) {
                    string errorMsg = eipItem.ReadLocalReg + ": " + UIFrameworkManager.LanguageManager.GetString("NWC_EIP_DatatEX_Tag_AutoAddress");
                    string source = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    ErrorListManager.AddItem(ErrorListType.OutputMessages, ErrorListItemType.Error, errorMsg, source, MasterDevInfo.DeviceName, string.Empty);
                } else {
                    newVariable.Address = eipItem.ReadLocalReg;
                }
                // The variable goes into consumedVarWorkSheet, not into a worksheet looked up from
                // globalVarManager.
                consumedVarWorkSheet.VariableWorkSheet.Add(newVariable);
            } else {//如果內建沒有，就從對應的設備slave去新建
                // A produced tag belongs to the row's selected slave device, and its address comes
                // from ReadRemoteReg instead of ReadLocalReg.
                if (GlobalVarManagerDic.ContainsKey(eipItem.SelectedSlaveDeviceName.DeviceID)) {
                    globalVarManager = GlobalVarManagerDic[eipItem.SelectedSlaveDeviceName.DeviceID];
                } else {
                    return MyResult<string>.Failure("");
                }
                if (globalVarManager.CheckNameDuplicated(autoEipTagName)) {
                    autoEipTagName = globalVarManager.GetVaildGlobalVarNameWithoutDuplicate(autoEipTagName);
                }
                ElementaryType type = new ElementaryType(ElementaryDataType.INT);
                newVariable = new Variable(autoEipTagName, type, VarScope.VAR_GLOBAL);
                if (globalVarManager.CheckIsAddressUsedByAnyWorksheet(eipItem.ReadRemoteReg)) {
                    string errorMsg = eipItem.ReadRemoteReg + ": " + UIFrameworkManager.LanguageManager.GetString("NWC_EIP_DatatEX_Tag_AutoAddress");
                    string source = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    ErrorListManager.AddItem(ErrorListType.OutputMessages, ErrorListItemType.Error, errorMsg, source, MasterDevInfo.DeviceName, string.Empty);
                } else {
                    newVariable.Address = eipItem.ReadRemoteReg;
                }
                // The variable is added to the first EipGlobalVarWorkSheet in the slave's manager
                // whose EipModel is Produced.
                globalVarManager.GlobalVarWorkSheetList
                   .FirstOrDefault(item => (item is EipGlobalVarWorkSheet) && ((item as EipGlobalVarWorkSheet).EipModel == EipModel.Produced))
                   .VariableWorkSheet.Add(newVariable);
            }
            // The returned value is the final, possibly de-duplicated name, which the caller
            // stores as the row's selected tag.
            return MyResult<string>.OK(newVariable.Name);
        }

        //EIPData取得當前DataGrid的Variable
        private Variable EipData_GetCurVariableEvent(string value, VariableTableEnum type) {
            // Both lookups search only consumedVarWorkSheet, and the result stays null when the
            // type is neither TagName nor Address or nothing matches.
            Variable curVar = null;
            if (type == VariableTableEnum.TagName) {
                consumedVarWorkSheet.TryGetVariableByName(value, out curVar);
            } else if (type == VariableTableEnum.Address) {
                consumedVarWorkSheet.TryGetVariableByAddress(value, out curVar);
            }
            return curVar;
        }
        private void EipData_EIPDataChangedEvent(object sender, PropertyChangedEventArgs e) {
            // Tags are resolved only when IsTagEnable becomes true outside a load or upload. Every
            // other property change just forwards the change notification at the end.
            if (e.PropertyName == "IsTagEnable") {
                if ((sender as EIPData)?.IsTagEnable == true && isLoadorUploadTrigger == false) {
                    string consumedTag, producedTag;
                    EIPData curItem = sender as EIPData;
                    // Tags from the row's existing lists are tried first, and a tag is
                    // auto-created only when no usable one was found.
                    bool consumedTagCanBeUsed = TryParseCanbeUsedTag(curItem.RowNumber, curItem?.ConsumedTagList, EipModel.Consumed, true, out consumedTag);
                    bool producedTagCanBeUsed = TryParseCanbeUsedTag(curItem.RowNumber, curItem?.ProducedTagList, EipModel.Produced, true, out producedTag);
                    if (!consumedTagCanBeUsed) {
                        MyResult<string> autoEipTag = AutoCreateTag(curItem.RowNumber, EipModel.Consumed);
                        if (autoEipTag.Result) {
                            consumedTag = autoEipTag.ReturnValue;
                        } else {
                            // When auto-creation fails, the error is reported with whatever tag
                            // text TryParseCanbeUsedTag returned.
                            ShowTagErrorMessage(curItem.RowNumber, EipModel.Consumed, consumedTag);
                        }
                    }
                    if (!producedTagCanBeUsed) {
                        MyResult<string> autoEipTag = AutoCreateTag(curItem.RowNumber, EipModel.Produced);
                        if (autoEipTag.Result) {
                            producedTag = autoEipTag.ReturnValue;
                        } else {
                            ShowTagErrorMessage(curItem.RowNumber, EipModel.Produced, producedTag);
                        }
                    }
                    // Both selections are written even after a failure, in which case they hold
                    // the value returned by TryParseCanbeUsedTag.
                    curItem.SelectedConsumedTag = consumedTag;
                    curItem.SelectedProducedTag = producedTag;
                }
            }
            ViewModel_OnDataChangedEvent();
        }

        private void ViewModel_OnDataChangedEvent() {
            // Notifications raised while the table is still being built are dropped.
            if (isInitFinished == true) {
                OnDataChangedEvent?.Invoke();
            }
        }

        //更新 ReadLength、WriteLength
        private void UpdateTheLatestValueOfReadWriteLength(ref EIPData curData) {
            // The row's own rack handler is invoked for the two length properties so it
            // recalculates its lengths from the virtual rack. A row without a rack is left
            // unchanged.
            if (curData.VirtualRack != null) {
                var module = curData.VirtualRack;
                var parameter_0 = "RegisterInputLengthOfModuleList_NoRTU_InByte";
                curData.VirtualRack_PropertyChanged(module, new System.ComponentModel.PropertyChangedEventArgs(parameter_0));
                var parameter_1 = "RegisterOutputLengthOfModuleList_NoRTU_InByte";
                curData.VirtualRack_PropertyChanged(module, new System.ComponentModel.PropertyChangedEventArgs(parameter_1));
            }
        }
        private MasterDevInfo EipData_GetMasterDeviceInformationEvent() {
            return this.MasterDevInfo;
        }
        #endregion

        #region Internal Method
        /// <summary>
        /// Fresh collections replace any previous ones, so existing rows, copied rows and backup
        /// handles are discarded.
        /// </summary>
        internal void CreateDataExchangeTable(DataExNetworkInfo dataExNetworkInfo) {
            dataList = new ObservableCollection<EIPData>();
            this.MasterDevInfo = new MasterDevInfo();
            this.CopiedRowHandles = new ObservableCollection<EIPData>();
            this.BackupRowHandles = new ObservableCollection<EIPData>();
            this.ContextMenuViewModel = new EIPTableContextMenuViewModel();
            _dataExNetworkInfo = dataExNetworkInfo;
        }
        #endregion

        #region CMD
        /// <summary>
        /// 新增
        /// </summary>
        public ICommand AddCommand {
            get {
                // The command is created on first access and then reused.
                return addCommand ?? (addCommand = DelegateCommandFactory.Create(new Action(AddExecute), new Func<bool>(CanAddExecute)));
            }
        }
        private void AddExecute() {
            string errorMessage = string.Empty;
            // If the table already has rows, the template must respect the RTU rule and the
            // distinct-IP limit.
            if (DataList.Count > 0) {
                List<string> ipGroup = new List<string>();
                EIPData backupData = null;
                List<EIPData> backupModuleDataList = new List<EIPData>();
                // ipGroup collects each distinct IP address already used in the table.
                foreach (var data in DataList) {
                    if (!ipGroup.Contains(data.IPAddress)) { ipGroup.Add(data.IPAddress); }
                }
                // Templates are scanned from the last backup row to the first: curIdx runs from
                // Count-1 down to 0.
                for (int i = 0; i < BackupDataList.Count; i++) {
                    int curIdx = (BackupDataList.Count - 1) - i;
                    // RTU ONLY allow user to add 1 on IO scanner table
                    if ((BackupDataList[curIdx].IsAS00SCM_RTU_Module() == true) &&
                        (DataList.Any(item => item.SelectedSlaveDeviceName.DeviceID == BackupDataList[curIdx].SelectedSlaveDeviceName.DeviceID) == true)) {
                        backupModuleDataList.Add(BackupDataList[curIdx]);
                        continue;
                    }

                    /*
                     * 1. 判斷目前是否為ETN1模式
                     * 2. 統計目前IP數量
                     * 3. 如該ini資料的IP是目前使用或是還沒存在table中，且IP數量未滿最大值(目前是32CIP or 16TCP)則繼續挑選選
                     * 4. 反之，該筆ini資料PASS挑選下一筆資料
                     */
                    if ((GetEthernet2OperatingModeEvent?.Invoke(this.MasterDevInfo.MasterDeviceId) == Ethernet2_OperatingMode.DoubleEipPort) == true) {
                        ipGroup.Clear();
                        List<ASData> asData = new List<ASData>();
                        DoubleEipPortGetAllTable(ref ipGroup, ref asData);
                    }
                    // A template qualifies if its IP is already in use, or if fewer than
                    // MaxIOConnections / 2 distinct IPs exist. For example, with 32 connections
                    // the limit is 16, so at 16 IPs only templates with an already-used IP are
                    // accepted.
                    if (ipGroup.Contains(BackupDataList[curIdx].IPAddress) ||
                        ((!ipGroup.Contains(BackupDataList[curIdx].IPAddress)) && ipGroup.Count < this.MasterDevInfo.MaxIOConnections / 2)) {
                        backupData = BackupDataList[curIdx];
                        break;
                    }
                }
                if (backupData != null) {
                    EIPData newData = backupData.DeepClone();
                    // Returning here skips the row selection, the warnings and the refresh and
                    // change events below.
                    if (!ipGroup.Contains(newData.IPAddress) && ipGroup.Count >= this.MasterDevInfo.MaxIOConnections / 2) {
                        return; //由於當前IP數量達到最大值，因此直接RETURN 不進行新增該筆IP
                    }
                    newData.SubscribePropertyChangedEvent(newData);
                    // The order matters: the connection mode is fixed first, then the registers
                    // are shifted relative to the current last row (newData is not in DataList
                    // yet), and then the lengths are refreshed.
                    TryChangeToNextConnection(ref newData);
                    ReallocatedMasterRegisterAddress(DataList.LastOrDefault(), ref newData);
                    UpdateTheLatestValueOfReadWriteLength(ref newData);
                    SubscribeEIP_DataEvent(newData);
                    DataList?.Add(newData);
                    // RowNumber is the zero-based position of the new row in DataList.
                    DataList.Last().RowNumber = DataList.IndexOf(newData);
                    DataList.Last().CheckDefaultConnectionMode();
                } else if (backupModuleDataList?.Count > 0) {
                    foreach (var curDataIO in backupModuleDataList) {
                        errorMessage = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_DEVICE_CAN_ONLY_EXIST_ONE_IN_THE_TABLE");
                        string source = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                        string deviceName = curDataIO.SelectedSlaveDeviceName.DisplayName;
                        ErrorListManager.AddItem(ErrorListType.OutputMessages, ErrorListItemType.Warning, "AS00SCM " + errorMessage, source, deviceName, string.Empty);
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
                    }
                    backupModuleDataList.Clear();
                }
            } else {
                // For an empty table, no RTU, connection-mode or register reallocation is done,
                // and outside DoubleEipPort mode the first backup row is always taken.
                if (this.BackupDataList.Count > 0) {
                    EIPData backupData = null;
                    if (GetEthernet2OperatingModeEvent?.Invoke(this.MasterDevInfo.MasterDeviceId) == Ethernet2_OperatingMode.DoubleEipPort) {
                        List<string> ipGroup = new List<string>();
                        List<ASData> asData = new List<ASData>();
                        // In DoubleEipPort mode, the in-use IP list comes from
                        // DoubleEipPortGetAllTable, and the same MaxIOConnections / 2 limit is
                        // applied from the last template backwards.
                        DoubleEipPortGetAllTable(ref ipGroup, ref asData);
                        for (int i = 0; i < BackupDataList.Count; i++) {
                            int curIdx = (BackupDataList.Count - 1) - i;
                            if (ipGroup.Contains(BackupDataList[curIdx].IPAddress) ||
                              ((!ipGroup.Contains(BackupDataList[curIdx].IPAddress)) && ipGroup.Count < this.MasterDevInfo.MaxIOConnections / 2)) {
                                backupData = BackupDataList[curIdx];
                                break;
                            }
                        }
                        if (backupData == null) { // Didn't set any default EIP settings!!
                            // The TCP text is chosen when the distinct IP count is exactly half of
                            // MaxIOConnections. Otherwise the CIP text is used together with the
                            // full connection count.
                            if (ipGroup.Count == this.MasterDevInfo.MaxIOConnections / 2) {
                                errorMessage = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_TCP_EXCEED") + " : " + (this.MasterDevInfo.MaxIOConnections / 2).ToString();
                            } else {
                                errorMessage = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_CIP_EXCEED") + " : " + (this.MasterDevInfo.MaxIOConnections).ToString();
                            }
                        }
                    } else {
                        backupData = BackupDataList[0];
                    }
                    if (backupData != null) {
                        EIPData newData = backupData.DeepClone();
                        newData.SubscribePropertyChangedEvent(newData);
                        SubscribeEIP_DataEvent(newData);
                        DataList?.Add(newData);
                        // The table was empty before this add, so this row gets RowNumber 0.
                        DataList.Last().RowNumber = DataList.IndexOf(newData);
                        DataList.Last().CheckDefaultConnectionMode();
                    }
                }
            }
            // The last row becomes the selection, or nothing if the table is still empty.
            SelectRow = (DataList.Count > 0) ? DataList.Last() : null;
            // A "no slave" warning is shown when there are no templates or when the table is still
            // empty after the attempt.
            if ((BackupDataList.Count == 0) || (SelectRow == null)) {
                string source = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                errorMessage = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_NO_SLAVE");
                ErrorListManager.AddItem(ErrorListType.OutputMessages, ErrorListItemType.Warning, errorMessage, source, string.Empty, string.Empty);
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
            }
            // Row numbers are refreshed for the master device's EtherNet/IP tables after every add
            // attempt that reaches this point.
            RefreshTableRowNumberEvent?.Invoke(MasterDevInfo.MasterDeviceId, FieldbusType.EtherNetIP);
            ViewModel_OnDataChangedEvent();
        }

        /// <summary>
        /// 嘗試尋找同一個slave中與其他DataGrid的row的Connection Mode是否不重複，
        /// 如果重複則會自動換到沒有重複的connection，如果全部都重複會跳錯誤訊息
        /// </summary>
        /// <param name="newData">當前要被檢查的資料</param>
        private bool TryChangeToNextConnection(ref EIPData newData) {
            // Returns true only when an unused mode was assigned, and newData is changed only in
            // that case.
            bool modeChanged = false;
            EIPData tmpData = newData;
            // Rows of the same slave device are reduced to one row per connection mode. newData
            // itself is not yet in DataList.
            var otherDataGrouped = DataList
                                   .Where(data => { return data.SelectedSlaveDeviceName.DeviceID == tmpData.SelectedSlaveDeviceName.DeviceID; })
                                   .GroupBy(data => data.SelectedConnectionMode.CurConnectionMode, (k, g) => g.First()).ToList();
            // Each flag corresponds to the entry at the same index in ConnectionModeList, and true
            // means the mode is not available.
            bool[] isSelectedMode = Enumerable.Repeat(false, tmpData.ConnectionModeList.Count).ToArray();
            // The first tag-type mode is always marked as taken, so it is never picked
            // automatically.
            ConnectionMode searchTagConn = tmpData.ConnectionModeList?.FirstOrDefault(connectionMode => connectionMode.IsTagMode());
            if (searchTagConn != null) { /*如果有Tag，則可以不用再挑NonTag了*/
                int searchTagConnIdx = tmpData.ConnectionModeList.FindIndex(conn => conn.Equals(searchTagConn));
                isSelectedMode[searchTagConnIdx] = true;
            }
            foreach (var item in otherDataGrouped) {/*取得已經別de device選擇過的mode*/
                // Modes already used by other rows of this slave are marked, and modes missing
                // from the list are ignored.
                int index = tmpData.ConnectionModeList.FindIndex(conn => conn.CurConnectionMode.Equals(item.SelectedConnectionMode.CurConnectionMode));
                if (index != -1) { isSelectedMode[index] = true; }
            }

            // The first free mode is chosen. For example, with [Tag, A, B] and another row using
            // A, the flags are [true, true, false], so B is assigned.
            if (isSelectedMode.Contains(false)) {
                /*如果slave還有mode沒被選過可以自動丟回去*/
                var idx = Array.FindIndex(isSelectedMode, value => !value);
                newData.SelectedConnectionMode = tmpData.ConnectionModeList[idx];
                modeChanged = true;
            } else if (tmpData.ConnectionModeList.Count > 1 || searchTagConn == null) {
                /*顯示錯誤訊息並且切到ErrorList*/
                if (!(tmpData.DisplayMode == DisplayModeEnum.GENERAL_MODE)) {
                    string errorMessage = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_DEVICE_HAS_RUN_OUT_OF_CONNECTION");
                    string source = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    ErrorListManager.AddItem(ErrorListType.OutputMessages, ErrorListItemType.Warning, tmpData.SelectedSlaveDeviceName.DisplayName + " " + errorMessage, source, string.Empty, string.Empty);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
                }
            }
            return modeChanged;
        }

        private void ReallocatedMasterRegisterAddress(EIPData curData, ref EIPData newData) {
            // With no previous row, the template's own register addresses are kept.
            if (curData == null) {
                return;
            }
            if (newData != null) {
                /*
                 * 在新增前先判斷ScmModule 的bit入出共行(新增前ReadWrite的Item張度配置為 ScmModule) 因為後續邏輯會使入出共行 掉出Board範圍 
                 */
                if (newData.IsAS00SCM_RTU_Module() == true) {
                    return;
                }
            }
            string tarReadRegUpdatedValue;
            // The new row's read and write addresses become the previous row's addresses advanced
            // by that row's ReadLength and WriteLength.
            ReallocatedRegisterAddress(curData.ReadLocalReg, curData.RegisterTables.ReadLocalRegTableList, (int)curData.ReadLength, out tarReadRegUpdatedValue);
            string tarWirteRegUpdatedValue;
            ReallocatedRegisterAddress(curData.WriteLocalReg, curData.RegisterTables.WriteLocalRegTableList, (int)curData.WriteLength, out tarWirteRegUpdatedValue);
            newData.ReadLocalReg = tarReadRegUpdatedValue;
            newData.WriteLocalReg = tarWirteRegUpdatedValue;
        }
        /// <summary>
        /// Parses the address into a register name and an offset, and advances the offset only when
        /// the register name appears in registerUnits. If the address cannot be parsed, result
        /// stays empty, and the caller still writes that empty string into the new row.
        /// </summary>
        private void ReallocatedRegisterAddress(string curDataReg, List<RegisterUnit> registerUnits, int curLength, out string result) {
            string registerName = string.Empty;
            string oriOffset = string.Empty;
            result = string.Empty;

            if (RegexHelper.TryParseNonDotAddrForPLC(curDataReg, out registerName, out oriOffset)) {
                try {
                    // An offset that does not parse as an integer counts as 0.
                    int.TryParse(oriOffset, out int start);

                    if (registerUnits.FirstOrDefault(regTbl => regTbl.DeviceName.Equals(registerName)) != null) {
                        // "D" registers advance by half the length, so D100 with length 8 becomes
                        // D104. Other listed registers advance by the full length.
                        if (registerName == "D") {
                            start += curLength / 2;        // Need to do media conversion(CAMP_4.0 -> CAMP_5.0)
                        } else {
                            start += curLength;
                        }
                    }
                    // Addresses that pass either IEC 61131-3 check keep their first three
                    // characters, followed by the new offset. Otherwise the parsed register name
                    // is used as the prefix.
                    if (RegexHelper.IsValidNonDotValuesForIEC61131_3(curDataReg) || RegexHelper.IsValidCanDotValuesForIEC61131_3(curDataReg)) {
                        result = curDataReg.Substring(0, 3) + start.ToString(); // Keep Header : 3 Characters
                    } else {
                        result = registerName + start.ToString();
                    }
                } catch (Exception) { }
            }
        }
        #endregion
    }
}
