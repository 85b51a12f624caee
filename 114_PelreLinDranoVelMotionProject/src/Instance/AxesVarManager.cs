/*
 * Keeps an observable list of axis variable worksheets and a case-insensitive index from variable
 * name to every Variable in them, and answers lookups by name, by address and by array address
 * range. The constructor hooks the list's CollectionChanged, so adding or removing a worksheet
 * updates the index. It also subscribes or unsubscribes that worksheet's variable collection,
 * rename events and ProjectModified, then raises ProjectModified. Rename handlers keep the index
 * keys in step with variable names. The name generators read the same index to produce unique
 * names within a 42-byte limit. AxesVarsSetting builds a per-servo-node view of used axes on each
 * read, and AppendXml hands serialization to each worksheet.
 */
using PelreLin.DranoVel.Motion.AxesTag.Definition;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Text;
using PelreLin.DranoVel.Programming.Address.Usage;

namespace PelreLin.DranoVel.Motion.Project.Instance
{
    /// <summary>
    /// 軸資源管理者
    /// </summary>
    [Export(typeof(AxesVarManager)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class AxesVarManager : IAxesVarSettingResource, IXMLObject
    {
        /// <summary>
        /// 與APAgent_Scan溝通的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void ScanUsingInfoEvent(object sender, ScanUsageEventArgs args)
        {
        }

        /// <summary>
        /// 軸資源清單是否更動 Event
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;
        /// <summary>
        /// 軸資料清單(包含軸類型的全部軸資料)
        /// </summary> 
        public ObservableCollection<AxesVarWorkSheet> AxesVarWorkSheetList
        {
            get
            {
                // The live collection is returned, so callers may add or remove worksheets
                // directly; the CollectionChanged hook indexes those changes the same way as
                // AddAxesVarWorkSheet.
                return axesVarWorkSheetList;
            }
        }

        /// <summary>
        /// Reused backing dictionary for AxesVarsSetting, keyed by servo node ID; it is rebuilt on
        /// every read of that property.
        /// </summary>
        private Dictionary<uint, IAxisVar> axesVarsInfo;
        /// <summary>
        /// 各個軸所使用到的軸變數資訊
        /// </summary>
        public Dictionary<uint, IAxisVar> AxesVarsSetting
        {
            get
            {
                #region 處理 axesVarsInfo
                if (axesVarsInfo == null)
                {
                    axesVarsInfo = new Dictionary<uint, IAxisVar>();
                }

                // Clearing and refilling the same instance means a dictionary obtained from an
                // earlier read also changes when the property is read again.
                axesVarsInfo.Clear();
                foreach (AxesVarWorkSheet axVariable in AxesVarWorkSheetList)
                {
                    //只有在軸被有被使用時，會回傳軸變數資料
                    if (axVariable.AxisUsingState == Motion.Definition.AxisUsingState.Used)
                    {
                        AxisVarInfo axis = new AxisVarInfo(axVariable.AxesID, axVariable.AxesType, axVariable.AxisVariableName, axVariable.ServoNodeID);
                        // When two used worksheets share a ServoNodeID, the first one in list
                        // order is kept and later ones are skipped.
                        if (!axesVarsInfo.ContainsKey(axis.ServoNodeID))
                        {
                            axesVarsInfo.Add(axis.ServoNodeID, axis);
                        }
                    }                  
                }
                #endregion

                return axesVarsInfo;
            }
        }

        /// <summary>
        /// Created inline so the constructor can attach its CollectionChanged handler before any
        /// worksheet is added.
        /// </summary>
        private ObservableCollection<AxesVarWorkSheet> axesVarWorkSheetList = new ObservableCollection<AxesVarWorkSheet>();

        /// <summary>
        /// Maps each variable name in every worksheet to its Variable, with case-insensitive keys,
        /// so "Axis1" and "AXIS1" are one key; kept current only through the collection and rename
        /// handlers below.
        /// </summary>
        private Dictionary<string, Variable> axesVarWorkSheetDictionary = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);

        public AxesVarManager()
        {
            // From here on, every Add or Remove on the worksheet list updates the name index and
            // the event subscriptions.
            axesVarWorkSheetList.CollectionChanged += AxesVarWorkSheetAddOrRemove_CollectionChanged; ;
        }

        /// <summary>
        /// 增加 AxesVarWorkSheet
        /// </summary>
        /// <param name="workSheet"> 要被增加的 workSheet </param>
        public void AddAxesVarWorkSheet(AxesVarWorkSheet workSheet)
        {
            // Indexing and the ProjectModified notification happen inside the CollectionChanged
            // handler that this Add triggers.
            axesVarWorkSheetList.Add(workSheet);
        }

        /// <summary>
        /// 寫入 xml 
        /// </summary>
        /// <param name="source">來源XML</param>
        public void AppendXml(XElement source)
        {
            foreach (AxesVarWorkSheet varWorkSheet in axesVarWorkSheetList)
            {
                // Every worksheet writes into the same element, in list order.
                varWorkSheet.AppendXml(source);
            }
        }

        /// <summary>
        /// 讀取 xml
        /// </summary>
        /// <param name="source">來源xml</param>
        public void ParseXml(XElement source)
        {

        }

        /// <summary>
        /// 以實際軸變數名稱找變數
        /// </summary>
        /// <param name="name"> 要被找到的變數名稱 </param>
        /// <param name="variable"> 找到的變數 </param>
        /// <returns> 是否有找到 </returns>
        public bool TryGetVariableByName(string name, out Variable variable)
        {
            // Strips an index and then a member part before the lookup, e.g. "Arr[3].x" becomes
            // "Arr" and "AxNs_caxis2.servo_ST_ready" becomes "AxNs_caxis2".
            if (name.Contains('['))
            {
                name = name.Split('[').First();
            }

            if (name.Contains('.'))
            {
                name = name.Split('.').First();
            }

            // Name lookup is case-insensitive because of the dictionary's comparer.
            if (axesVarWorkSheetDictionary.ContainsKey(name))
            {
                variable = axesVarWorkSheetDictionary[name];
                return true;
            }
            else
            {
                //給AxNs_caxis2.servo_ST_ready狀態用的,X0.0等在程式中帶起來的找變數
                foreach (KeyValuePair<string, Variable> item in axesVarWorkSheetDictionary)
                {
                    // Fallback when the text is an address rather than a name; this comparison
                    // uses ordinary string equality, so it is case-sensitive, and the first match
                    // in dictionary order is returned.
                    if (item.Value.Address == name)
                    {
                        variable = item.Value;
                        return true;
                    }
                }
            }
            variable = null;
            return false;
        }

        /// <summary>
        /// 確認Data Type是否匹配
        /// </summary>
        /// <param name="type"></param>
        /// <param name="IsArrayType"></param>
        /// <returns></returns>
        private bool CheckDataTypeMatch(BaseType type, bool IsArrayType)
        {
            // Returns true exactly when the array-ness of the type agrees with the flag: array
            // with true, or non-array with false.
            if ((type as ArrayType) != null && IsArrayType) return true;
            if ((type as ArrayType) == null && !IsArrayType) return true;
            return false;
        }

        /// <summary>
        /// 以實際軸位置來找對應 Variable
        /// </summary>
        /// <param name="address"> 軸位置 </param>
        /// <param name="variable"> 變數 </param>
        /// <returns>是否成功找到</returns>
        public bool TryGetVariableByAddress(string address, dynamic AddressManager, out Variable variable)
        {
            // A null address returns false before the index is scanned.
            if (address == null)
            {
                variable = null;
                return false;
            }

            // Each variable is tried in turn with three tests in order: exact case-insensitive
            // address, membership in the variable's array address range, then the part of the
            // address before '.' against the variable's address. The first variable passing any
            // test is returned.
            foreach (KeyValuePair<string, Variable> axVarWorkSheetDictionaryItem in axesVarWorkSheetDictionary)
            {
                Variable tempVariable = axVarWorkSheetDictionaryItem.Value;
                if (address.EqualsIgnoreCase(tempVariable.Address))
                {
                    variable = tempVariable;
                    return true;
                }
                else
                {
                    string addressNum = string.Empty;
                    bool IsMatchFloat = false;
                    // AddressManager is dynamic, so ValidateAddressFormat is resolved at run time;
                    // the index and float flag produced here are not used by this method.
                    if ((tempVariable.DataType as ArrayType) != null && AddressInArray(tempVariable.DataType as ArrayType, tempVariable.Address, address, AddressManager, out addressNum, out IsMatchFloat))
                    {
                        variable = tempVariable;
                        return true;
                    }
                    else if (address.Contains("."))
                    {
                        // E.g. "abc.1" compares "abc"; an address beginning with '.' yields an
                        // empty prefix, which is rejected.
                        string addressSplitZero = address.Split('.')[0];
                        if (addressSplitZero != string.Empty && addressSplitZero.EqualsIgnoreCase(tempVariable.Address))
                        {
                            variable = axVarWorkSheetDictionaryItem.Value;
                            return true;
                        }
                    }
                }
            }

            variable = null;
            return false;
        }

        /// <summary>
        /// 尋找要找尋的Address是否在ArrayAddress當中
        /// </summary>
        /// <param name="arratType"></param>
        /// <param name="initAddress"></param>
        /// <param name="address"></param>
        /// <param name="AddressManager"></param>
        /// <param name="addressNum"></param>
        /// <param name="IsFloatMatch"></param>
        /// <returns></returns>
        private bool AddressInArray(ArrayType arratType, string initAddress, string address, dynamic AddressManager, out string addressNum, out bool IsFloatMatch)
        {
            string result = string.Empty;
            bool resultMatch = false;
            bool isMatchFloat = false;
            Addressing initAddressResult = null, addressResult = null;
            // Both addresses must pass the manager's format check, and a null manager means no
            // match; either failure returns false with addressNum empty.
            if (AddressManager != null && AddressManager.ValidateAddressFormat(initAddress, out initAddressResult) && AddressManager.ValidateAddressFormat(address, out addressResult))
            {
                // Expands the array's start address into one address per element, with the step
                // unit chosen from the element type by GetAddressMapping.
                IEnumerable<string> addressRangeArray = initAddressResult.GetRangeAddress(arratType.GetArrayCount(), GetAddressMapping(arratType.BaseType));
                if (address.Contains("."))
                {
                    // An address with a member part is matched by its part before '.', so "abc.3"
                    // is searched as "abc".
                    result = GetArrayIndexOf(addressRangeArray, address.Split('.').First()).ToString();
                }
                else
                {
                    result = GetArrayIndexOf(addressRangeArray, address).ToString();
                }

                // When the prefix is not in the range, the whole address is tried, and a hit on
                // that second try sets IsFloatMatch.
                if (result == "-1")
                {
                    result = GetArrayIndexOf(addressRangeArray, address).ToString();
                    if (result != "-1")
                    {
                        isMatchFloat = true;
                    }
                }

                if (result != "-1")
                {
                    resultMatch = true;
                }
            }
            // addressNum is the element index as text, or "-1" when nothing matched after
            // validation.
            addressNum = result;
            IsFloatMatch = isMatchFloat;
            return resultMatch;
        }

        /// <summary>
        /// 針對在ArrayType當中找到的Address提供Index數值
        /// </summary>
        /// <param name="source"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private int GetArrayIndexOf(IEnumerable<string> source, string value)
        {
            int index = 0;
            var comp = EqualityComparer<string>.Default;
            // Linear scan with case-sensitive ordinal comparison; e.g. searching "B" in
            // ["A","B","C"] returns 1, and a value not present returns -1.
            foreach (var item in source)
            {
                if (comp.Equals(item, value))
                    return index;
                index++;
            }

            return -1;
        }

        /// <summary>
        /// 獲取要比較的aray類別
        /// </summary>
        /// <param name="baseType"></param>
        /// <returns></returns>
        private SizeUnit GetAddressMapping(BaseType baseType)
        {
            // BOOL maps to X, INT to W and DINT to D; every other elementary type falls back to X.
            switch ((baseType as ElementaryType).DataType)
            {
                case ElementaryDataType.BOOL:
                    return SizeUnit.X;
                case ElementaryDataType.INT:
                    return SizeUnit.W;
                case ElementaryDataType.DINT:
                    return SizeUnit.D;
                default:
                    return SizeUnit.X;
            }
        }

        /// <summary>
        /// 軸變數工作清單中找尋工作表單
        /// </summary>
        /// <param name="name"> 工作表單名稱 </param>
        /// <param name="axesVarWorkSheet"></param>
        /// <returns> 是否有值存在 </returns>
        public bool TryGetVarWorkSheetByName(string name, out AxesVarWorkSheet axesVarWorkSheet)
        {
            // Worksheet names are compared case-insensitively, and the first match in list order
            // is returned.
            AxesVarWorkSheet tempVarWorkSheet = axesVarWorkSheetList.FirstOrDefault(workSheet =>
            workSheet.Name.EqualsIgnoreCase(name));
            axesVarWorkSheet = tempVarWorkSheet;
            // default for a reference type is null, so this is true only when a worksheet was
            // found.
            return tempVarWorkSheet != default;
        }

        /// <summary>
        /// 製造一個不重複的軸變數名稱
        /// </summary>
        /// <param name="objectName"> 原始名稱 </param>
        /// <returns> 沒有被使用到的軸變數名稱 </returns>
        public string GetVaildAxesVarNameWithoutDuplicate(string objectName)
        {
            int i = 1;
            // Finds the lowest free numeric suffix, e.g. "Axis" with "Axis_1" taken gives
            // "Axis_2"; the duplicate check ignores case.
            while (CheckNameDuplicated((objectName + "_" + i.ToString())))
            {
                ++i;
            }
            if (!(CheckNameLengthValid((objectName + "_" + i.ToString()))))
            {
                // Trims one character at a time from the base name until base plus suffix fits 42
                // bytes, then restarts with the shorter base. The recursion starts the suffix at 1
                // again and rechecks both duplicates and length. E.g. a 41-character ASCII base
                // with "_1" is 43 bytes, so one character is removed.
                while (!(CheckNameLengthValid((objectName + "_" + i.ToString()))))
                {
                    objectName = objectName.Remove((objectName.Length) - 1);
                }
                objectName = GetVaildAxesVarNameWithoutDuplicate(objectName);
            }
            else
                objectName = (objectName + "_" + i.ToString());
            return objectName;
        }

        /// <summary>
        /// 製造一個不重複的軸變數名稱
        /// </summary>
        /// <param name="objectName"> 原始名稱 </param>
        /// <returns> 沒有被使用到的軸變數名稱 </returns>
        public string GetCopyVaildAxesVarNameWithoutDuplicate(string objectName)
        {
            int i = 1;
            // Same scheme as the "_" version, but the suffix is "CopyOf_" plus a number, so "Axis"
            // becomes "AxisCopyOf_1" when that name is free.
            while (CheckNameDuplicated((objectName + "CopyOf_" + i.ToString())))
            {
                ++i;
            }
            if (!(CheckNameLengthValid((objectName + "CopyOf_" + i.ToString()))))
            {
                // Length overflow trims the base name and recurses, so the returned name both fits
                // 42 bytes and is unused.
                while (!(CheckNameLengthValid((objectName + "CopyOf_" + i.ToString()))))
                {
                    objectName = objectName.Remove((objectName.Length) - 1);
                }
                objectName = GetCopyVaildAxesVarNameWithoutDuplicate(objectName);
            }
            else
                objectName = (objectName + "CopyOf_" + i.ToString());
            return objectName;
        }

        /// <summary>
        /// Rename 時用來製造不重複的軸變數名稱
        /// </summary>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public string GetValidRenameAxesVarNameWithoutDuplicate(string objectName)
        {
            // A name that is unused and within the length limit is returned unchanged.
            if (CheckNameDuplicated(objectName) || (!(CheckNameLengthValid(objectName))))
            {
                if (!(CheckNameLengthValid(objectName)))
                {
                    // An overlong name is trimmed to 42 bytes and checked again through recursion;
                    // only a name that already fits but is taken gets a "_N" suffix.
                    while (!(CheckNameLengthValid(objectName)))
                    {
                        objectName = objectName.Remove((objectName.Length) - 1);
                    }
                    objectName = GetValidRenameAxesVarNameWithoutDuplicate(objectName);
                }
                else
                    objectName = GetVaildAxesVarNameWithoutDuplicate(objectName);
            }
            return objectName;
        }

        /// <summary>
        /// 檢查名稱長度是否符合格式
        /// </summary>
        /// <param name="name"> 欲製作的名稱 </param>
        /// <returns></returns>
        public bool CheckNameLengthValid(string name)
        {
            // The limit is in bytes, not characters, under Encoding.Default, so characters that
            // encode to several bytes use up more of the 42.
            int maxStringLength = 42;
            int StringLength = Encoding.Default.GetByteCount(name);
            return (StringLength <= maxStringLength);
        }

        /// <summary>
        /// 檢查名稱複製與否
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool CheckNameDuplicated(string name)
        {
            // Checks variable names across all worksheets, ignoring case; worksheet names are
            // checked by IsVarWorkSheetExist instead.
            return axesVarWorkSheetDictionary.ContainsKey(name);
        }
        /// <summary>
        /// 是否有工作表單的名稱已經存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsVarWorkSheetExist(string name)
        {
            foreach (AxesVarWorkSheet varWorkSheet in axesVarWorkSheetList)
            {
                if (varWorkSheet.Name.EqualsIgnoreCase(name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 把重新命名過的物件，放到字典裡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AddVariableNameToDictionary(object sender, NameChangedEventArgs e)
        {
            // Subscribed before RemoveOldVariableNameInDictionary, so on a rename the new key is
            // added before the old one is dropped. A case-only rename changes nothing, and the key
            // keeps its earlier casing. A new name already held by another variable is not added.
            if (!(e.OldItem.EqualsIgnoreCase(e.NewItem)) && !(axesVarWorkSheetDictionary.ContainsKey(e.NewItem)))
            {
                // sender is cast with as, so a sender that is not a Variable is stored as null.
                axesVarWorkSheetDictionary.Add(e.NewItem, sender as Variable);
            }
        }
        /// <summary>
        /// 把舊的物件名稱在Dictionary中刪除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RemoveOldVariableNameInDictionary(object sender, NameChangedEventArgs e)
        {
            // Skips case-only renames, since under the case-insensitive comparer the old and new
            // names are the same key.
            if (!e.OldItem.EqualsIgnoreCase(e.NewItem))
            {
                axesVarWorkSheetDictionary.Remove(e.OldItem);
            }
        }

        /// <summary>
        /// 當有新的軸變數工作表單被加入軸變數工作清單時，會檢查是否有軸變數與軸類型表單被加入軸變數工作表單時，會檢查軸變數與軸類型表單的軸是否用過的機制
        /// </summary>        
        private void AxesVarWorkSheetAddOrRemove_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; other collection actions leave the index and
            // subscriptions as they are.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                System.Collections.IList list = e.NewItems;
                //先填滿dic再加入event 避免event影響其他程序導致出錯
                if (list != null)
                {
                    foreach (AxesVarWorkSheet item in list)
                    {
                        foreach (Variable addItem in item.VariableWorkSheet)
                        {
                            // Dictionary.Add throws ArgumentException if a variable's name is
                            // already in the index, e.g. the same name in two worksheets.
                            axesVarWorkSheetDictionary.Add(addItem.Name, addItem);
                            addItem.VariableNameChanged += AddVariableNameToDictionary;
                            addItem.VariableNameChanged += RemoveOldVariableNameInDictionary;
                        }
                        // From here, variables later added to or removed from this worksheet are
                        // indexed by AxesVarWorkSheetVariableAddOrRemove_CollectionChanged.
                        item.VariableWorkSheet.CollectionChanged += AxesVarWorkSheetVariableAddOrRemove_CollectionChanged;
                        item.ProjectModified += ProjectModifiedEventHandler;
                    }

                }
                // Raised once per Add action after all new worksheets are indexed, even when
                // NewItems is null.
                ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));

            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                System.Collections.IList list = e.OldItems;
                if (list != null)
                {
                    foreach (AxesVarWorkSheet item in list)
                    {
                        foreach (Variable removeItem in item.VariableWorkSheet)
                        {
                            // Removal is by each variable's current name, undoing the Add branch,
                            // and the same handlers are detached.
                            axesVarWorkSheetDictionary.Remove(removeItem.Name);
                            removeItem.VariableNameChanged -= AddVariableNameToDictionary;
                            removeItem.VariableNameChanged -= RemoveOldVariableNameInDictionary;
                        }
                        item.VariableWorkSheet.CollectionChanged -= AxesVarWorkSheetVariableAddOrRemove_CollectionChanged;
                        item.ProjectModified -= ProjectModifiedEventHandler;
                    }
                }

                ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
            }
        }

        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            // Forwards a worksheet's notification with the worksheet as sender and its original
            // arguments.
            ProjectModified?.Invoke(sender, e);
        }

        /// <summary>
        /// 軸變數工作表單有新增或刪除時，會呼叫此函式統計項目
        /// </summary>
        private void AxesVarWorkSheetVariableAddOrRemove_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Variable item in e.NewItems)
                {
                    // A name already indexed is left pointing to its existing variable, but the
                    // new variable still gets the rename handlers below.
                    if (!axesVarWorkSheetDictionary.ContainsKey(item.Name))
                    {
                        axesVarWorkSheetDictionary.Add(item.Name, item);
                    }

                    #region 重新命名事件處理
                    item.VariableNameChanged += AddVariableNameToDictionary;
                    item.VariableNameChanged += RemoveOldVariableNameInDictionary;
                    #endregion
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Variable axesVariable in e.OldItems)
                {
                    // Looks up the key by variable value rather than by Name, so the entry is
                    // found even if its key no longer matches the variable's current name; an
                    // empty or null key means nothing was indexed for it.
                    var key = axesVarWorkSheetDictionary.FirstOrDefault(item => item.Value == axesVariable).Key;
                    if (!string.IsNullOrEmpty(key))
                    {
                        axesVarWorkSheetDictionary.Remove(key);
                    }

                }
            }
        }
    }
}
