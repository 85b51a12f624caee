/*
 * Loads and saves EtherCAT IO mapping settings as XML, and does so only when the manager's mapping
 * type is EtherCAT. ParserXml finds an EtherCATIOMap element and matches each child entry to a
 * device by its DeviceID. It then restores that device's PDO items and their sub-items (variable
 * sheet, variable, address, comment). AppendXml does the reverse: it builds a new EtherCATIOMap
 * element from the manager's device mapping list. Sub-items are restored by position, so the saved
 * order must match the in-memory SubIOMapItemList order. Failures are written to the log through
 * one IOMapMessage, and a failed load also adds an error list item.
 */
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    /// <summary>
    /// IOMapping元件模組設定擋存取工具
    /// </summary>
    public class IOMappingSaveLoad : IDisposable
    {
        /// <summary>IOMapping元件管理資訊物件</summary>
        private IOMappingMgrBase ioMappingManager;
        /// <summary>IOMapping訊息管理資訊物件</summary>
        private IOMapMessage ioMapMsg;

        /// <summary>IOMapping節點名稱</summary>
        private readonly string XElement_Node_Name_IOMapItem = "IOMapItem";
        /// <summary>IOMapping屬性名稱-DeviceID</summary>
        private readonly string XAttributeName_DeviceID = "DeviceID";
        /// <summary>IOMapping屬性名稱-VarSheet</summary>
        private readonly string XAttributeName_VarSheet = "VarSheet";
        /// <summary>IOMapping屬性名稱-Variable</summary>
        private readonly string XAttributeName_Variable = "Variable";
        /// <summary>IOMapping屬性名稱-Address</summary>
        private readonly string XAttributeName_Address = "Address";
        /// <summary>IOMapping屬性名稱-Comment</summary>
        private readonly string XAttributeName_Comment = "Comment";

        /// <summary>EtherCATIOMap節點名稱</summary>
        private readonly string XElement_Node_Name_EtherCATIOMap = "EtherCATIOMap";
        /// <summary>EtherCATIOMap屬性名稱-PdoIndex</summary>
        private readonly string XAttributeName_PdoIndex = "PdoIndex";
        /// <summary>EtherCATIOMap屬性名稱-EntryIndex</summary>
        private readonly string XAttributeName_EntryIndex = "EntryIndex";
        /// <summary>EtherCATIOMap屬性名稱-EntrySubIndex</summary>
        private readonly string XAttributeName_EntrySubIndex = "EntrySubIndex";
        /// <summary>EtherCATIOMap屬性名稱-Slot</summary>
        private readonly string XAttributeName_Slot = "Slot";
        
        /// <summary>物件是否已經Dispose</summary>
        private bool disposedValue;

        /// <summary>
        /// IOMapping元件模組設定擋存取工具
        /// </summary>
        /// <param name="ioMappingMgr">IOMapping元件管理資訊物件</param>
        public IOMappingSaveLoad(IOMappingMgrBase ioMappingMgr)
        {
            // The manager is kept for the life of this object. Both load and save read the mapping
            // type, device lists and global variable sheets from it.
            this.ioMappingManager = ioMappingMgr;
            // One message helper per instance is shared by every load and save method for error
            // logs and error list entries.
            this.ioMapMsg = new IOMapMessage();
        }

        /// <summary>
        /// 解析IOMapping元件模組設定Xml檔
        /// </summary>
        /// <param name="sourceXml">解析IOMapping元件模組設定Xml檔</param>
        public void ParserXml(XElement sourceXml)
        {
            // Only the EtherCAT case does any work. For HardwareConfiguration and UNKNOWN,
            // sourceXml is neither read nor changed.
            switch (this.ioMappingManager.IOMappingType)
            {
                case IOMappingType.EtherCAT:
                    EtherCATIOMappingManager manager = this.ioMappingManager as EtherCATIOMappingManager;
                    // The EtherCAT device list is the lookup source that DeviceID attributes in
                    // the file are matched against.
                    this.ParseEtherCATXml(sourceXml, manager?.EtherCATDeviceList);
                    break;
                case IOMappingType.HardwareConfiguration:
                case IOMappingType.UNKNOWN:
                default:
                    break;
            }
        }

        /// <summary>
        /// 解析EtherCAT的UI設定模組設定Xml檔
        /// </summary>
        /// <param name="sourceXml">解析UI設定模組設定Xml檔</param>
        /// <param name="deviceList">EtherCAT元件清單</param>
        private void ParseEtherCATXml(XElement sourceXml, ObservableCollection<Device> deviceList)
        {
            // Searches sourceXml itself and all of its descendants, so the map element can be the
            // root or nested at any depth. The first match wins. A null sourceXml or a missing
            // element means nothing is loaded and nothing is reported.
            XElement elementIOMap = sourceXml?.DescendantsAndSelf().FirstOrDefault(x => x.Name == this.XElement_Node_Name_EtherCATIOMap);
            if (elementIOMap != null)
            {
                // Every child element is treated as a device entry, whatever its element name.
                IEnumerable<XElement> elementList = elementIOMap.Elements();
                if (elementList != null && elementList.Count() > 0)
                {
                    // The flag spans all devices, so a bad file produces one error list item after
                    // the loop instead of one per device.
                    bool isSuccessReadAll = true;
                    foreach (XElement element in elementList)
                    {
                        string moduleID = element.Attribute(this.XAttributeName_DeviceID)?.Value;
                        // The match compares Id.ToString() with the attribute text. For example,
                        // DeviceID="1" matches the device whose Id prints as "1". A missing
                        // attribute leaves moduleID null.
                        Device device = deviceList.FirstOrDefault(x => x.Id.ToString() == moduleID);
                        // ReadDevice runs even when no device matched, and it returns false in
                        // that case. The log line therefore covers both an unknown ID and
                        // unreadable contents, with the device name left blank when there is no
                        // device.
                        if (!ReadDevice(element, device) || device == null)
                        {
                            isSuccessReadAll = false;
                            string getErrorMessage = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ETHERCAT_IOMAPPING_LOAD_ERROR");
                            this.ioMapMsg.WriteErrorLog(string.Format("[QUAMEVIK EtherCAT IO Mapping] ModuleID {0} {1} {2}", moduleID, device?.DeviceName, getErrorMessage));
                        }
                    }
                    // Reported once per load, tagged with the controller name, after every device
                    // entry has been tried.
                    if (!isSuccessReadAll)
                    {
                        string getErrorMessage = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ETHERCAT_IOMAPPING_LOAD_ERROR");
                        this.ioMapMsg.AddErrorListItem(ErrorListItemType.IO_MAPPING, getErrorMessage, this.ioMappingManager.ControllerName, IOMappingType.EtherCAT);
                    }
                }
            }
        }

        /// <summary>
        /// 讀取虛擬模組IOMapping的XDocument物件
        /// </summary>
        /// <param name="moduleXml">虛擬模組IOMapping的XDocument物件</param>
        /// <param name="device">EtherCAT元件</param>
        /// <returns>是否讀取成功</returns>
        private bool ReadDevice(XElement moduleXml, Device device)
        {
            // Stays false unless at least one PDO child is restored, or the device entry has no
            // children at all.
            bool result = false;
            try
            {
                string moduleID = moduleXml.Attribute(this.XAttributeName_DeviceID)?.Value;
                string userComment = moduleXml.Attribute(this.XAttributeName_Comment)?.Value;

                //EtherCAT的副檔名為iomap,此處的moduleXml為<alaska_ethercat>
                //iomap Tree的第二層<EtherCATIOMap>
                //iomap Tree的第三層 <IOMapItem DeviceID="1" Comment="IOModule" >

                EtherCATIOMappingItem deviceIOMapping = device?.EtherCATIOMappingItem as EtherCATIOMappingItem;
                // Both a matched device and a non-empty DeviceID attribute are required. Otherwise
                // the method returns false without touching any mapping data.
                if (device != null && !string.IsNullOrEmpty(moduleID))
                {
                    // The device's own mapping item must carry the same DeviceID as the file. A
                    // device whose mapping item is not an EtherCATIOMappingItem gets null here and
                    // fails.
                    if (deviceIOMapping?.DeviceID == moduleID)
                    {
                        // 還原所有連接腳位的IOMapping資料
                        IEnumerable<XElement> pdoModuleXmlList = moduleXml.Elements();
                        // Each child element of the device entry is one saved PDO item, written by
                        // AppendEtherCATXml.
                        if (pdoModuleXmlList != null && pdoModuleXmlList.Count() > 0)
                        {
                            foreach (XElement pdoModuleXml in pdoModuleXmlList)
                            {
                                // Each PDO is read on its own, so an exception in one is swallowed
                                // and the loop goes on with the next.
                                try
                                {
                                    // A single successful PDO marks the whole device as loaded.
                                    // Other PDOs that fail in ReadPdoItem are logged there but do
                                    // not make the device fail.
                                    if (this.ReadPdoItem(pdoModuleXml, deviceIOMapping?.SubIOMapItemList, device?.PdoModelList))
                                    {
                                        // These two calls repeat after every successful PDO with
                                        // the same values. They set the device-level comment and
                                        // pass null for sheet, variable and address.
                                        device.SetDeviceIOMappingItem(deviceIOMapping);
                                        deviceIOMapping.SetItemData(varSheet: null, variable: null, address: null, comment: userComment);
                                        result = true;
                                    }
                                }
                                catch (Exception) { }
                            }
                        }
                        else
                        {
                            // A device entry with no PDO children counts as loaded, but its
                            // Comment attribute is not applied on this path.
                            result = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception outside the per-PDO loop fails the whole device, even if some PDOs
                // were already restored.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 讀取虛擬模組的腳位IOMapping資訊
        /// </summary>
        /// <param name="pdoXml">腳位IOMapping資訊的XML物件</param>
        /// <param name="deviceSubIOMappingItemList">虛擬模組IOMapping元件對映項目下的所有腳位IOMapping資訊</param>
        /// <param name="pdoModelList">EtherCAT元件的Pdo清單</param>
        /// <returns>是否讀取成功</returns>
        private bool ReadPdoItem(XElement pdoXml, ObservableCollection<IIOMappingItem> deviceSubIOMappingItemList, ObservableCollection<PdoModel> pdoModelList)
        {
            bool result = false;
            try
            {
                // A slot of 0 means the PDO item sits directly in the device's sub-item list. A
                // larger slot means it sits one level lower, under a module slot item.
                const uint defaultSlotValue = 0;

                GlobalVarWorkSheet refAssignedVarWSheet = null;
                Variable refAssignedVar = null;

                // Slot and the three index values come back as raw strings. They are compared as
                // text against the PdoModel values, which the save side also writes with ToString.
                string slot = pdoXml.Attribute(this.XAttributeName_Slot)?.Value;
                string pdoIdx = pdoXml.Attribute(this.XAttributeName_PdoIndex)?.Value;
                string entryIdx = pdoXml.Attribute(this.XAttributeName_EntryIndex)?.Value;
                string entrySubIdx = pdoXml.Attribute(this.XAttributeName_EntrySubIndex)?.Value;

                string assignedAddress = pdoXml.Attribute(this.XAttributeName_Address)?.Value;
                string varSheetName = pdoXml.Attribute(this.XAttributeName_VarSheet)?.Value;
                string varName = pdoXml.Attribute(this.XAttributeName_Variable)?.Value;
                // Only the comment defaults to an empty string. Missing sheet, variable or address
                // attributes stay null and are passed on as null.
                string userComment = pdoXml.Attribute(this.XAttributeName_Comment)?.Value ?? string.Empty;

                //EtherCAT的副檔名為iomap,此處的pdoXml為<alaska_ethercat>
                //iomap Tree的第二層<EtherCATIOMap>
                //iomap Tree的第三層 <IOMapItem DeviceID="1" Comment="IOModule" >
                //iomap Tree的第四層 <Subitem Slot="1" Index="4099" SubIndex="0" />
                //iomap Tree的第五層 <IOMapItem Address="XW0.1" Comment="T.3002 - Nozzle Press Switch" VarSheet="VAR_1" Variable="Test1" />
                PdoModel pdoModel = pdoModelList?.FirstOrDefault(x =>
                x.PdoIndex.ToString() == pdoIdx &&
                x.EntryIndex.ToString() == entryIdx &&
                x.EntrySubindex.ToString() == entrySubIdx);

                // pdoModel is found by matching the string forms of PdoIndex, EntryIndex and
                // EntrySubindex together. If nothing matches, it stays null and the check below
                // makes this PDO fail.
                EtherCATIOMappingItem assignedIOMapItem = null;
                uint slotNum = 0;
                // A missing, non-numeric or negative Slot fails TryParse and goes to the error log
                // below. For example, Slot="-1" is rejected, while Slot="0" takes the direct path.
                if (uint.TryParse(slot, out slotNum))
                {
                    // For example, Slot="2" first picks the module item whose ModuleSlot is 2 and
                    // that has a child with this PdoModel. It then returns that child, not the
                    // module item itself.
                    if (slotNum > defaultSlotValue)
                    {
                        assignedIOMapItem = deviceSubIOMappingItemList?.FirstOrDefault(x =>
                        (x as EtherCATIOMappingItem).ModuleSlot == slotNum && x.SubIOMapItemList.Any(y => (y as EtherCATIOMappingItem).PdoModel == pdoModel))
                        ?.SubIOMapItemList?.FirstOrDefault(x => (x as EtherCATIOMappingItem).PdoModel == pdoModel)
                        as EtherCATIOMappingItem;
                    }
                    else
                    {
                        // With slot 0, the first direct sub-item whose PdoModel is the same object
                        // is used.
                        assignedIOMapItem = deviceSubIOMappingItemList?.FirstOrDefault(x => (x as EtherCATIOMappingItem).PdoModel == pdoModel) as EtherCATIOMappingItem;
                    }

                    // Both the model and its mapping item are needed. Without them the method
                    // returns false without logging.
                    if (pdoModel != null && assignedIOMapItem != null)
                    {
                        // The cast result is used only at the record call below.
                        EtherCATIOMappingManager manager = this.ioMappingManager as EtherCATIOMappingManager;

                        // 讀取下層腳位的IOMapping資訊
                        IEnumerable<XElement> pdoSubXmlList = pdoXml.Elements();
                        // The sub-items must be restored first. A count mismatch there leaves this
                        // PDO item's own sheet, variable, address and comment unassigned, and the
                        // method returns false.
                        if (this.ReadUnderPdoItems(pdoSubXmlList, assignedIOMapItem?.SubIOMapItemList))
                        {
                            // 還原第一層腳位IOMapping資料
                            refAssignedVarWSheet = this.ioMappingManager?.GlobalVariableSheetList?.FirstOrDefault(x => x.Name == varSheetName);
                            // The variable is looked up only inside a sheet that was found.
                            // Unknown names leave both references null, while the address and
                            // comment are still stored.
                            if (refAssignedVarWSheet != null)
                            {
                                refAssignedVar = refAssignedVarWSheet.VariableWorkSheet.FirstOrDefault(x => x.Name == varName);
                            }
                            // 讀取第一層腳位的IOMapping資訊
                            assignedIOMapItem.SetItemData(refAssignedVarWSheet, refAssignedVar, assignedAddress, userComment);
                            // Reports the restored PDO item to the manager after its data is set,
                            // so the manager sees the loaded variable.
                            manager.RecordPdoVariableFromLoadFile(pdoIOMapItem: assignedIOMapItem);
                            result = true;
                        }
                    }
                }
                else
                {
                    // Only a bad Slot value reaches this branch. A missing model or item returns
                    // false silently.
                    string getErrorMessage = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ETHERCAT_IOMAPPING_LOAD_ERROR");
                    this.ioMapMsg.WriteErrorLog(string.Format("[QUAMEVIK EtherCAT IO Mapping] slot number error {0}", getErrorMessage));
                }
            }
            catch (Exception ex)
            {
                // Any exception during lookup or assignment fails this PDO and is logged with the
                // exception attached.
                result = false;
                string getErrorMessage = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ETHERCAT_IOMAPPING_LOAD_ERROR");
                this.ioMapMsg.WriteErrorLog(string.Format("[QUAMEVIK EtherCAT IO Mapping] {0}", getErrorMessage), ex);
            }

            return result;
        }

        /// <summary>
        /// 讀取下層腳位的IOMapping資訊
        /// </summary>
        /// <param name="pdoSubXmlList">虛擬模組的下層腳位IOMapping資訊清單</param>
        /// <param name="SubIOMapItemList">虛擬模組下層腳位IOMapping資訊清單</param>
        /// <returns>是否讀取成功</returns>
        private bool ReadUnderPdoItems(IEnumerable<XElement> pdoSubXmlList, IEnumerable<IIOMappingItem> SubIOMapItemList)
        {
            bool result = false;
            try
            {
                // The branch depends on whether the file has sub-elements under this PDO.
                if (pdoSubXmlList != null && pdoSubXmlList.Count() > 0)
                {
                    // Sub-elements are paired with sub-items by position, so the counts must match
                    // exactly. For example, 8 elements and 8 items restore all 8, while 7 elements
                    // and 8 items return false with nothing written.
                    if (pdoSubXmlList?.Count() == SubIOMapItemList?.Count())
                    {
                        for (int Index = 0; Index < pdoSubXmlList?.Count(); Index++)
                        {
                            GlobalVarWorkSheet refAssignedVarWSheet = null;
                            Variable refAssignedVar = null;

                            //EtherCAT的副檔名為iomap,此處的pdoSubXml為<alaska_ethercat>
                            //iomap Tree的第二層<EtherCATIOMap>
                            //iomap Tree的第三層 <IOMapItem DeviceID="1" Comment="IOModule" >
                            //iomap Tree的第四層 <Subitem Slot="1" Index="4099" SubIndex="0" />
                            //iomap Tree的第五層 <IOMapItem Address="XW0.1" Comment="T.3002 - Nozzle Press Switch" VarSheet="VAR_1" Variable="Test1" />

                            string subIOAddColumnData = pdoSubXmlList.ElementAt(Index).Attribute(this.XAttributeName_Address)?.Value;
                            string subVarSheetName = pdoSubXmlList.ElementAt(Index).Attribute(this.XAttributeName_VarSheet)?.Value;
                            string subVarName = pdoSubXmlList.ElementAt(Index).Attribute(this.XAttributeName_Variable)?.Value;
                            string subIOCommentColumnData = pdoSubXmlList.ElementAt(Index).Attribute(this.XAttributeName_Comment)?.Value;

                            // Resolves the sheet by name from the manager's global sheet list, and
                            // the variable by name inside it. Either can stay null.
                            refAssignedVarWSheet = ioMappingManager.GlobalVariableSheetList.FirstOrDefault(x => x.Name == subVarSheetName);
                            if (refAssignedVarWSheet != null)
                            {
                                refAssignedVar = refAssignedVarWSheet.VariableWorkSheet.FirstOrDefault(x => x.Name == subVarName);
                                // Marks the variable as used only when both the sheet and the
                                // variable resolved.
                                if (refAssignedVar != null)
                                {
                                    // 記錄已使用到的變數
                                    ioMappingManager.RecordUsedVariable(IOMappingType.EtherCAT, SubIOMapItemList.ElementAt(Index), refAssignedVarWSheet, refAssignedVar);
                                }
                            }
                            // 讀取下層腳位的IOMapping資訊
                            SubIOMapItemList.ElementAt(Index).SetItemData(refAssignedVarWSheet, refAssignedVar, subIOAddColumnData, subIOCommentColumnData);
                        }
                        result = true;
                    }
                }
                else
                {
                    // With no sub-elements in the file, the result is true only when the item list
                    // is also empty. For example, an empty element list against 4 sub-items gives
                    // 0 == 4, which is false.
                    result = (pdoSubXmlList?.Count() == SubIOMapItemList?.Count());
                }
            }
            catch (Exception ex)
            {
                // An exception part-way through the loop leaves earlier sub-items already updated,
                // yet still reports failure.
                result = false;
                string getErrorMessage = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ETHERCAT_IOMAPPING_LOAD_ERROR");
                this.ioMapMsg.WriteErrorLog(string.Format("[QUAMEVIK EtherCAT IO Mapping] {0}", getErrorMessage), ex);
            }
            return result;
        }

        /// <summary>
        /// 新增EtherCAT的UI設定模組設定XElement物件(將IO Mapping資料寫入XML)
        /// </summary>
        /// <param name="sourceXml">來源XElement物件</param>
        /// <param name="moduleIOMapItemList">虛擬模組的IOMapping參數清單</param>
        public void AppendXml(XElement sourceXml, ObservableCollection<IIOMappingItem> moduleIOMapItemList)
        {
            // Only the EtherCAT case writes anything. For other mapping types, sourceXml is
            // returned unchanged.
            switch (this.ioMappingManager.IOMappingType)
            {
                case IOMappingType.EtherCAT:
                    EtherCATIOMappingManager manager = this.ioMappingManager as EtherCATIOMappingManager;
                    // The data written comes from the manager's DeviceIOMapItemList.
                    this.AppendEtherCATXml(sourceXml, manager?.DeviceIOMapItemList);
                    break;
                case IOMappingType.HardwareConfiguration:
                case IOMappingType.UNKNOWN:
                default:
                    break;
            }
        }

        /// <summary>
        /// 新增EtherCAT的UI設定模組設定XElement物件(將IO Mapping資料寫入XML)
        /// </summary>
        /// <param name="sourceXml">來源XElement物件</param>
        /// <param name="deviceIOMapItemList">EtherCAT的IOMapping訊息</param>
        private void AppendEtherCATXml(XElement sourceXml, ObservableCollection<IIOMappingItem> deviceIOMapItemList)
        {
            // Built up front, but attached to sourceXml only when there is at least one device
            // item.
            XElement ioMapItemXml = new XElement(this.XElement_Node_Name_EtherCATIOMap);

            // A null or empty device list adds no EtherCATIOMap element. A later load of that XML
            // then finds nothing and restores nothing.
            if (deviceIOMapItemList != null && deviceIOMapItemList.Count() > 0)
            {
                // Attached before it is filled, so the device and PDO elements added to it below
                // still appear in sourceXml.
                sourceXml.Add(ioMapItemXml);
                // Every entry must be an EtherCATIOMappingItem or null, otherwise the foreach cast
                // throws InvalidCastException.
                foreach (EtherCATIOMappingItem deviceIOMapItem in deviceIOMapItemList)
                {
                    // A device without a DeviceID produces no element, so its PDOs are skipped as
                    // well.
                    if (this.WriteDeviceXml(deviceIOMapItem, out XElement deviceXml))
                    {
                        ioMapItemXml.Add(deviceXml);
                        
                        if (deviceIOMapItem?.SubIOMapItemList?.Count() > 0)
                        {
                            foreach (EtherCATIOMappingItem pdoIOMapItem in deviceIOMapItem.SubIOMapItemList)
                            {
                                // Module slot items are not written themselves. Their child PDOs
                                // are written flat under the device element, each carrying the
                                // Slot from its PdoModel. The loader's slot branch uses that Slot
                                // to find the module item again by ModuleSlot.
                                XElement pdoXml = null;
                                // module slot 存在的表示Pdo再往下一層延伸,需要再往下讀取
                                if (pdoIOMapItem?.ModuleSlot > 0)
                                {
                                    foreach (EtherCATIOMappingItem underPdoIOMapItem in pdoIOMapItem.SubIOMapItemList)
                                    {
                                        // A PDO without a PdoModel is left out together with its
                                        // sub-items. Sub-elements are attached only when the PDO
                                        // has at least one sub-item.
                                        if (this.WritePdoItemXml(underPdoIOMapItem, out pdoXml))
                                        {
                                            deviceXml?.Add(pdoXml);
                                            if (this.WriteUnderPdoItems(underPdoIOMapItem, out List<XElement> subItemXmlList))
                                            {
                                                pdoXml?.Add(subItemXmlList);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A PDO directly under the device is written the same way. The
                                    // loader finds it through the Slot attribute, which it then
                                    // expects to be 0.
                                    if (this.WritePdoItemXml(pdoIOMapItem, out pdoXml))
                                    {
                                        deviceXml?.Add(pdoXml);
                                        if (this.WriteUnderPdoItems(pdoIOMapItem, out List<XElement> subItemXmlList))
                                        {
                                            pdoXml?.Add(subItemXmlList);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 建立虛擬模組的XElement物件
        /// </summary>
        /// <param name="deviceIOMapItem">虛擬模組的IOMapping訊息</param>
        /// <param name="deviceXml">虛擬模組的XElement物件</param>
        /// <returns>是否建立成功</returns>
        private bool WriteDeviceXml(EtherCATIOMappingItem deviceIOMapItem, out XElement deviceXml)
        {
            // Produces an IOMapItem element holding only DeviceID and Comment. PDO elements are
            // added to it later by the caller.
            bool result = false;
            deviceXml = null;
            try
            {
                //EtherCAT的副檔名為iomap,此處的deviceXml為<alaska_ethercat>
                //iomap Tree的第二層<EtherCATIOMap>
                //iomap Tree的第三層 <IOMapItem DeviceID="1" Comment="IOModule" >

                if (deviceIOMapItem != null)
                {
                    // The DeviceID is required because ReadDevice matches devices by this
                    // attribute and rejects an empty one.
                    if (!string.IsNullOrEmpty(deviceIOMapItem?.DeviceID))
                    {
                        deviceXml = new XElement(this.XElement_Node_Name_IOMapItem,
                                                new XAttribute(this.XAttributeName_DeviceID, deviceIOMapItem?.DeviceID ?? string.Empty),
                                                new XAttribute(this.XAttributeName_Comment, deviceIOMapItem?.Comment ?? string.Empty));
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with the item's Description, and the method returns false so the caller
                // skips this device.
                string message = string.Format("[QUAMEVIK EtherCAT IO Mapping] - Save file error. {0}", deviceIOMapItem.Description);
                this.ioMapMsg.WriteErrorLog(message, ex);
            }
            return result;
        }

        /// <summary>
        /// 建立虛擬模組的腳位IOMapping參數之XElement物件
        /// </summary>
        /// <param name="pdoIOMapItem">虛擬模組的腳位IOMapping訊息</param>
        /// <param name="pdoXml">虛擬模組的腳位IOMapping參數之XElement物件</param>
        /// <returns>是否建立成功</returns>
        private bool WritePdoItemXml(EtherCATIOMappingItem pdoIOMapItem, out XElement pdoXml)
        {
            // Returns false without a PdoModel, because the loader cannot match a PDO item without
            // its slot and index values.
            bool result = false;
            pdoXml = null;

            //EtherCAT的副檔名為iomap,此處的pdoXml為<alaska_ethercat>
            //iomap Tree的第二層<EtherCATIOMap>
            //iomap Tree的第三層 <IOMapItem DeviceID="1" Comment="IOModule" >
            //iomap Tree的第四層 <Subitem Slot="1" Index="4099" SubIndex="0" />
            //iomap Tree的第五層 <IOMapItem Address="XW0.1" Comment="T.3002 - Nozzle Press Switch" VarSheet="VAR_1" Variable="Test1" />
            if (pdoIOMapItem?.PdoModel != null)
            {
                // The slot and the three indexes are written with ToString, the same text form the
                // loader compares against. An unassigned sheet or variable is written as an empty
                // string.
                pdoXml = new XElement(this.XElement_Node_Name_IOMapItem,
                        new XAttribute(this.XAttributeName_Slot, pdoIOMapItem?.PdoModel?.Slot.ToString() ?? string.Empty),
                        new XAttribute(this.XAttributeName_PdoIndex, pdoIOMapItem?.PdoModel?.PdoIndex.ToString() ?? string.Empty),
                        new XAttribute(this.XAttributeName_EntryIndex, pdoIOMapItem?.PdoModel?.EntryIndex.ToString() ?? string.Empty),
                        new XAttribute(this.XAttributeName_EntrySubIndex, pdoIOMapItem?.PdoModel?.EntrySubindex.ToString() ?? string.Empty),
                        new XAttribute(this.XAttributeName_VarSheet, pdoIOMapItem?.AssignedVarWorkSheet?.Name ?? string.Empty),
                        new XAttribute(this.XAttributeName_Variable, pdoIOMapItem?.AssignedVariable?.Name ?? string.Empty),
                        new XAttribute(this.XAttributeName_Address, pdoIOMapItem?.Address ?? string.Empty),
                        new XAttribute(this.XAttributeName_Comment, pdoIOMapItem?.Comment ?? string.Empty));
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 建立虛擬模組的腳位IOMapping參數之下層腳位XElement物件
        /// </summary>
        /// <param name="pdoIOMapItem">虛擬模組的腳位IOMapping訊息</param>
        /// <param name="subItemXmlList">虛擬模組的腳位IOMapping參數之下層腳位XElement物件清單</param>
        /// <returns>是否建立成功</returns>
        private bool WriteUnderPdoItems(EtherCATIOMappingItem pdoIOMapItem, out List<XElement> subItemXmlList)
        {
            // Stays false when the item has no sub-items, and the caller then adds nothing under
            // the PDO element.
            bool isCreateSuccess = false;
            subItemXmlList = null;

            if (pdoIOMapItem != null)
            {
                if (pdoIOMapItem?.SubIOMapItemList?.Count() > 0)
                {
                    subItemXmlList = new List<XElement>();
                    // Index Slot, CH_NO, B01, B02
                    foreach (EtherCATIOMappingItem subIOMapItem in pdoIOMapItem?.SubIOMapItemList)
                    {
                        // Sub-elements carry no index or slot, only mapping data. The loader pairs
                        // them with sub-items by order, so this loop's order is the order that
                        // gets restored.
                        XElement subXml = new XElement(this.XElement_Node_Name_IOMapItem,
                                new XAttribute(this.XAttributeName_VarSheet, subIOMapItem?.AssignedVarWorkSheet?.Name ?? string.Empty),
                                new XAttribute(this.XAttributeName_Variable, subIOMapItem?.AssignedVariable?.Name ?? string.Empty),
                                new XAttribute(this.XAttributeName_Address, subIOMapItem?.Address ?? string.Empty),
                                new XAttribute(this.XAttributeName_Comment, subIOMapItem?.Comment ?? string.Empty));
                        subItemXmlList.Add(subXml);
                    }
                    isCreateSuccess = true;
                }
            }
            return isCreateSuccess;
        }

        /// <summary>
        /// 使用完畢釋放記憶體
        /// </summary>
        /// <param name="disposing">是否釋放託管資源</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls do nothing. Clearing the two references means any
            // later load or save call fails with a NullReferenceException when it reads the
            // manager.
            if (!this.disposedValue)
            {
                this.ioMappingManager = null;
                this.ioMapMsg = null;

                // The disposing argument is not checked, so both calling paths clear the same
                // references.
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// 使用完畢釋放記憶體
        /// </summary>
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法中
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
