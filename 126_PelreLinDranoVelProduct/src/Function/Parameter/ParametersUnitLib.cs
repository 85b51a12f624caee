/*
 * Static helpers for one device's parameter table and the trees built from it. The table is a
 * dictionary from a backslash-separated group path to an array of parameter items, and customer
 * groups sit in a second dictionary keyed by name. Lookup methods scan these by name, Id or
 * address. Builder methods turn the table into Upload and Download item trees, and the recursive
 * reset methods walk those trees to push one value onto each node. The Show methods open modal
 * pickers that start and stop a transfer through the unit's IToolNode, the association methods
 * test a source value against a condition and then change target items, and
 * VerifyValueTextToTarget checks typed text against an item's limits. Most methods catch their own
 * exceptions and report them, and null inputs, through WriteErrorLogMessage, returning a default
 * result instead of throwing.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// Has no fields besides constants, so a call depends only on its arguments and on shared
    /// services such as the language manager, the window service and the log service. The reset,
    /// refresh and Show methods work on trees that GetUploadItem or GetDownloadItem have built, so
    /// those builders run first.
    /// </summary>
    public static class ParametersUnitLib
    {
        #region field
        /// <summary>
        /// Used in two places: inside the log title below, and as the second constructor argument
        /// of the root Upload and Download items. Changing it changes both the log prefix and that
        /// root value.
        /// </summary>
        public const string NODE_NAME = "ParameterSetting";

        /// <summary>
        /// Log標題，格式為:[ParameterSetting]
        /// </summary>
        public const string ERROR_TITLE_NAME = "[" + NODE_NAME + "]";

        /// <summary>
        /// 空白鍵分隔符，格式為:" "
        /// </summary>
        public const string WINDOW_SEPARATOR = " ";
        #endregion field

        #region Common
        #region IsDecimalsNumber
        /// <summary>
        /// 此方法會取得是否為小數
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <returns>是否為小數</returns>
        public static bool IsDecimalsNumber(IParameterItem parameter)
        {
            // Starts false, so a null parameter, or an exception such as a null DefaultValueText,
            // MinimumText or MaximumText whose Contains call throws, gives false after the log.
            bool isDecimalsNumber = false;
            try
            {
                if (null != parameter)
                {
                    // A parameter counts as decimal when its default, minimum or maximum text
                    // holds the language manager's current decimal separator, or its field type is
                    // Float, Double or Decimal. So an Int16 item whose maximum text is 10.5 is
                    // treated as decimal, and a Float item is decimal even with whole-number
                    // limits. VerifyValueTextToTarget uses this to decide whether a separator is
                    // required or refused in typed text.
                    if (parameter.DefaultValueText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator)
                        || parameter.MinimumText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator)
                        || parameter.MaximumText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) ||
                        parameter.FieldType.Equals(FieldType.Float) ||
                        parameter.FieldType.Equals(FieldType.Double) ||
                        parameter.FieldType.Equals(FieldType.Decimal)
                        )
                    {
                        isDecimalsNumber = true;
                    }
                    else
                    {
                        isDecimalsNumber = false;
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parameter is null");
                }
            }
            catch (Exception ep)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ep);
            }
            return isDecimalsNumber;
        }
        #endregion IsDecimalsNumber

        #region IsPrecisionDecimalsNumber
        /// <summary>
        /// 此方法會取得是否為小數
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <returns>是否為小數</returns>
        public static bool IsPrecisionDecimalsNumber(IParameterItem parameter)
        {
            bool isPrecisionDecimalsNumber = false;
            try
            {
                if (null != parameter)
                {
                    // Only Double and Decimal count here. Float is decimal under IsDecimalsNumber
                    // but not precision, which is why VerifyValueTextToTarget enforces a fixed
                    // count of fractional digits for Float but not for Double or Decimal.
                    if (parameter.FieldType.Equals(FieldType.Double) ||
                        parameter.FieldType.Equals(FieldType.Decimal)
                        )
                    {
                        isPrecisionDecimalsNumber = true;
                    }
                    else
                    {
                        isPrecisionDecimalsNumber = false;
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parameter is null");
                }
            }
            catch (Exception ep)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ep);
            }
            return isPrecisionDecimalsNumber;
        }
        #endregion IsPrecisionDecimalsNumber
        #endregion Common

        #region Control

        #region Get

        #region GroupName

        #region GetGroupNameList
        /// <summary>
        /// 此方法會取得手動新增及在DdfFunction.xml設定的群組名稱List, 不包含客制群組名稱
        /// </summary>
        /// <param name="totalParameter">配置表</param>
        /// <param name="enableHiddenParameter">是否啟用隱藏參數</param>
        /// <param name="groups">DeviceGroups</param>
        /// <returns>群組名稱List</returns>
        public static List<string> GetGroupNameList(Dictionary<string, IParameterItem[]> totalParameter, bool enableHiddenParameter, IParameterGroup[] groups)
        {
            List<string> groupNameList = new List<string>();
            try
            {
                // Returns an empty list, with no log, when totalParameter or groups is null or the
                // dictionary is empty. A caller cannot tell that case apart from a table whose
                // groups are all hidden.
                if (null != totalParameter && null != groups)
                {
                    if (0 < totalParameter.Count)
                    {
                        // Keys are visited in the dictionary's enumeration order, and each key is
                        // matched against groups by Name through GetGroupbyName; a key naming no
                        // group is left out. Example: keys A and B where only A has a group and
                        // that group is hidden give an empty list, or [A] when
                        // enableHiddenParameter is true.
                        foreach (KeyValuePair<string, IParameterItem[]> kvpParameter in totalParameter)
                        {
                            IParameterGroup paraGroup = GetGroupbyName(
                                    kvpParameter.Key,
                                    groups);

                            //不顯示HiddenParameterGroup
                            if (null != paraGroup && !paraGroup.IsHiddenParameterGroup)
                            {
                                groupNameList.Add(kvpParameter.Key);
                            }
                            else if (null != paraGroup && paraGroup.IsHiddenParameterGroup && enableHiddenParameter != false)
                            {
                                //show HiddenParameterGroup
                                groupNameList.Add(kvpParameter.Key);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return groupNameList;
        }
        #endregion GetGroupNameList

        #region GetGroupbyName
        /// <summary>
        /// 取得ParameterGroup, 利用群組名稱比對
        /// </summary>
        /// <param name="groupName">群組名稱</param>
        /// <param name="groups">DeviceGroups</param>
        /// <returns>IParameterGroup</returns>
        public static IParameterGroup GetGroupbyName(string groupName, IParameterGroup[] groups)
        {
            IParameterGroup group = null;
            try
            {
                // Linear scan of the whole array. The first element whose Name equals groupName
                // with ordinal string equality is kept, and each later match only adds one
                // 'groupName is repeated' line. An empty array returns null with no log; a null
                // array returns null with a log.
                if (null != groups && 0 < groups.Length)
                {
                    foreach (IParameterGroup para in groups)
                    {
                        // Elements are read without a null check, so a null entry throws into the
                        // catch, which logs and returns whatever match was found before it.
                        if (para.Name == groupName)
                        {
                            if (null == group)
                            {
                                group = para;
                            }
                            else
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "groupName is repeated");
                            }
                        }
                    }
                }
                else if (null == groups)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "groups is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return group;
        }
        #endregion GetGroupbyName

        #region GetGroupbyId
        /// <summary>
        /// 取得ParameterGroup, 利用群組Id比對
        /// </summary>
        /// <param name="groupId">群組名稱</param>
        /// <param name="groups">DeviceGroups</param>
        /// <returns>IParameterGroup</returns>
        public static IParameterGroup GetGroupbyId(string groupId, IParameterGroup[] groups)
        {
            IParameterGroup group = null;
            try
            {
                // Same scan as GetGroupbyName, but on Id. GetParametersIdbyGroupId uses it to turn
                // an Id back into the group whose Name keys totalParameter.
                if (null != groups && 0 < groups.Length)
                {
                    foreach (IParameterGroup para in groups)
                    {
                        if (para.Id == groupId)
                        {
                            if (null == group)
                            {
                                group = para;
                            }
                            else
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "groupId is repeated");
                            }
                        }
                    }
                }
                else if (null == groups)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "groups is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return group;
        }
        #endregion GetGroupbyId
        #endregion GroupName     

        #region ParameterItem

        #region GetParametersbyGroupName
        /// <summary>
        /// 取得群組的所有ParameterItems,兩種條件
        /// 1. GroupName不存在
        /// 2. GroupName存在,但Parameters為null
        /// </summary>
        /// <param name="groupName">群組名稱</param>
        /// <param name="totalParameter">配置表</param>
        /// <returns>List群組內ParameterItem或為null</returns>
        public static List<IParameterItem> GetParametersbyGroupName(string groupName, Dictionary<string, IParameterItem[]> totalParameter)
        {
            // Stays null unless groupName is an existing key, so null covers an empty table and an
            // unknown group alike. Only a null dictionary is logged; an empty one or a missing key
            // is not.
            List<IParameterItem> paraItemList = null;
            try
            {
                if (null != totalParameter)
                {
                    if (0 < totalParameter.Count)
                    {
                        //GroupName存在
                        if (totalParameter.ContainsKey(groupName))
                        {
                            // The result is a new list holding the same item references as the
                            // stored array, so adding to or removing from it leaves totalParameter
                            // unchanged, while edits to the items themselves are shared. If the
                            // stored array is null, the foreach throws after this list exists, so
                            // the method logs and returns an empty list instead of null. A null
                            // groupName makes ContainsKey throw ArgumentNullException, which is
                            // logged before null is returned.
                            paraItemList = new List<IParameterItem>();
                            // Fetch the ParameterItem
                            foreach (IParameterItem item in totalParameter[groupName])
                            {
                                paraItemList.Add(item);
                            }
                        }
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "totalParameter is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return paraItemList;
        }
        #endregion GetParametersbyGroupName

        #region GetParameterById
        /// <summary>
        /// 取得ParameterItem, 利用參數Id比對
        /// </summary>
        /// <param name="parameterId">參數Id</param>
        /// <param name="totalParameter">配置表</param>
        /// <returns>ParameterItem</returns>
        public static IParameterItem GetParameterById(string parameterId, Dictionary<string, IParameterItem[]> totalParameter)
        {
            IParameterItem para = null;
            try
            {
                if (null != totalParameter)
                {
                    if (0 < totalParameter.Count)
                    {
                        // Searches the arrays of all groups in dictionary order. The first item
                        // whose Id equals parameterId wins, and later ones only log 'parameterId
                        // is repeated'. Example: if groups G1 and G2 both hold an item with Id
                        // P1-01, the item from whichever group the dictionary enumerates first is
                        // returned. No match returns null without a log.
                        foreach (IParameterItem[] paraArray in totalParameter.Values)
                        {
                            foreach (IParameterItem paramItem in paraArray)
                            {
                                if (paramItem.Id == parameterId)
                                {
                                    if (null == para)
                                    {
                                        para = paramItem;
                                    }
                                    else
                                    {
                                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parameterId is repeated");
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "totalParameter is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
            return para;
        }
        #endregion GetParameterById

        #region GetParameterByAddress
        /// <summary>
        /// 取得ParameterItem, 利用參數Address比對
        /// </summary>
        /// <param name="address">參數Address</param>
        /// <param name="totalParameter">配置表</param>
        /// <returns>ParameterItem</returns>
        public static IParameterItem GetParameterByAddress(int address, Dictionary<string, IParameterItem[]> totalParameter)
        {
            IParameterItem para = null;
            try
            {
                if (null != totalParameter)
                {
                    if (0 < totalParameter.Count)
                    {
                        foreach (IParameterItem[] paraArray in totalParameter.Values)
                        {
                            foreach (IParameterItem paramItem in paraArray)
                            {
                                // Same first-match rule as GetParameterById, keyed on the integer
                                // Address. Whether a repeat is logged depends on the FieldType of
                                // the last element of the array being scanned: when that element
                                // is a Section, repeats found in that group write no log.
                                if (paramItem.Address == address)
                                {
                                    if (null == para)
                                    {
                                        para = paramItem;
                                    }
                                    else if (paraArray[paraArray.Length - 1].FieldType != FieldType.Section)//Section類別的Start/End地址可以是重複的故不印此log
                                    {
                                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parameterAddress is repeated");
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "totalParameter is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return para;
        }
        #endregion GetParameterByAddress
        #endregion ParameterItem

        #region CustomerGroupName

        #region GetCustomerGroupNameList
        /// <summary>
        /// 此方法會取得客制群組名稱List
        /// </summary>
        /// <param name="customerParameterGroup">客制配置表</param>
        /// <returns>群組名稱List</returns>
        public static List<string> GetCustomerGroupNameList(Dictionary<string, ParameterCustomerGroup> customerParameterGroup)
        {
            // Copies the keys, in enumeration order, into a new list. A null or empty dictionary
            // gives an empty list with no log.
            List<string> groupNameList = new List<string>();
            try
            {
                if (null != customerParameterGroup)
                {
                    if (0 < customerParameterGroup.Count)
                    {
                        foreach (KeyValuePair<string, ParameterCustomerGroup> kvpParameterGroup in customerParameterGroup)
                        {
                            groupNameList.Add(kvpParameterGroup.Key);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return groupNameList;
        }
        #endregion GetCustomerGroupNameList

        #region GetCustomerGroupbyName
        /// <summary>
        /// 取得ParameterGroup, 利用群組名稱比對
        /// </summary>
        /// <param name="groupId">群組名稱</param>
        /// <param name="customerParameterGroup">客制配置表</param>
        /// <returns>IParameterGroup</returns>
        public static ParameterCustomerGroup GetCustomerGroupbyName(string groupId, Dictionary<string, ParameterCustomerGroup> customerParameterGroup)
        {
            ParameterCustomerGroup group = null;
            try
            {
                if (null != customerParameterGroup)
                {
                    // The groupId argument is used as the dictionary key, which
                    // CreateCustomerGroup sets from the group's Name. A missing key or null
                    // dictionary returns null silently; a null key makes ContainsKey throw, which
                    // is logged, and null is returned.
                    if (customerParameterGroup.ContainsKey(groupId))
                    {
                        group = customerParameterGroup[groupId];
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return group;
        }
        #endregion GetCustomerGroupbyName
        #endregion CustomerGroupName

        #region ParameterItem
        /// <summary>
        /// 取得Device的所有ParameterItem,兩種條件
        /// 1. GroupName不存在
        /// 2. GroupName存在,但Parameters為null
        /// </summary>
        /// <param name="parametersUnit">ParameterSetting</param>
        /// <returns>List群組內ParameterItem或為null</returns>
        public static List<IParameterItem> GetAllParameters(IParametersUnit parametersUnit)
        {
            // Created before any check, so callers get an empty list, not null, for a null unit or
            // after a failure. Items gathered before an exception stay in the result.
            List<IParameterItem> paraItemList = new List<IParameterItem>();
            try
            {
                if (null != parametersUnit)
                {
                    // Flattens the unit into one list: it asks the unit for its group path list
                    // and then for the parameters of each path, keeping path order and then
                    // in-group order. ReplaceSelectedToDefault and the other Replace methods work
                    // on this list.
                    List<string> groups = parametersUnit.GetGroupNamePathList();
                    if (null != groups)
                    {
                        if (0 < groups.Count)
                        {
                            foreach (string groupName in groups)
                            {
                                List<IParameterItem> groupParameters = parametersUnit.GetParametersbyGroupNamePath(groupName);

                                if (null != groupParameters)
                                {
                                    if (0 < groupParameters.Count)
                                    {
                                        foreach (IParameterItem item in groupParameters)
                                        {
                                            paraItemList.Add(item);
                                        }
                                    }
                                }
                                else
                                {
                                    // A path whose lookup returns null is logged and skipped, and
                                    // the loop goes on with the next path.
                                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "groupParameters is null");
                                }
                            }
                        }
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "groups is null");
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parametersUnit is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return paraItemList;
        }
        #endregion ParameterItem

        #region GroupId
        #region GetGroupIdList
        /// <summary>
        /// 此方法會取得群組ID List
        /// </summary>
        /// <param name="totalParameter">配置表</param>
        /// <param name="enableHiddenParameter">是否啟用隱藏參數</param>
        /// <param name="groups">DeviceGroups</param>
        /// <returns>群組ID List</returns>
        public static List<string> GetGroupIdList(Dictionary<string, IParameterItem[]> totalParameter, bool enableHiddenParameter, IParameterGroup[] groups)
        {
            List<string> groupIdList = new List<string>();
            try
            {
                // Same filtering as GetGroupNameList, but it emits group.Id instead of the
                // dictionary key. groups is not checked here, so a null array makes GetGroupbyName
                // log 'groups is null' once per key, and the result stays empty.
                if (null != totalParameter)
                {
                    if (0 < totalParameter.Count)
                    {
                        foreach (KeyValuePair<string, IParameterItem[]> kvpParameter in totalParameter)
                        {
                            IParameterGroup group = GetGroupbyName(
                                    kvpParameter.Key,
                                    groups);

                            // A key with no matching group makes group null, and that key is
                            // skipped.
                            if (null != group && !group.IsHiddenParameterGroup)
                            {
                                groupIdList.Add(group.Id);
                            }
                            else if (null != group && group.IsHiddenParameterGroup && enableHiddenParameter != false)
                            {
                                groupIdList.Add(group.Id);
                            }
                        }
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "totalParameter is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return groupIdList;
        }
        #endregion GetGroupIdList

        #region GetParametersIdbyGroupId
        /// <summary>
        /// 取得群組的所有ParameterId,兩種條件
        /// 1. GroupId不存在
        /// 2. GroupId存在,但Parameters為null
        /// </summary>
        /// <param name="groupId">群組Id</param>
        /// <param name="totalParameter">配置表</param>
        /// <param name="groups">DeviceGroups</param>
        /// <returns>List群組內ParameterId或為null</returns>
        public static List<string> GetParametersIdbyGroupId(string groupId, Dictionary<string, IParameterItem[]> totalParameter, IParameterGroup[] groups)
        {
            List<string> paraList = null;
            try
            {
                if (null != totalParameter)
                {
                    if (0 < totalParameter.Count)
                    {
                        // Two-step lookup: the Id is resolved to a group through GetGroupbyId, and
                        // that group's Name is then used as the totalParameter key. Example: an Id
                        // naming the group Motion\Speed returns the Ids of the items stored under
                        // the key Motion\Speed. If that key is absent the result is null with no
                        // log; an unknown Id logs 'group is null'.
                        IParameterGroup group = GetGroupbyId(groupId, groups);
                        if (null != group)
                        {
                            //GroupName存在
                            if (totalParameter.ContainsKey(group.Name))
                            {
                                // Ids are added in the stored array's order, and repeated Ids are
                                // kept as they are.
                                paraList = new List<string>();
                                // Fetch the ParameterItem Id
                                foreach (IParameterItem item in totalParameter[group.Name])
                                {
                                    paraList.Add(item.Id);
                                }
                            }
                        }
                        else
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "group is null");
                        }
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "totalParameter is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return paraList;
        }
        #endregion GetParametersIdbyGroupId
        #endregion GroupId
        #endregion Get

        #region Action

        #region CustomerGroupName

        #region CreateCustomerGroup
        /// <summary>
        /// 此方法會建立客制群組名稱List
        /// </summary>
        /// <param name="groupName">群組名稱</param>
        /// <param name="customerParameterGroup">客制配置表</param>     
        /// <param name="parametersUnit">parametersUnit</param>
        /// <returns>ParameterCustomerGroup</returns>
        public static ParameterCustomerGroup CreateCustomerGroup(string groupName, Dictionary<string, ParameterCustomerGroup> customerParameterGroup, IParametersUnit parametersUnit)
        {
            ParameterCustomerGroup group = null;
            try
            {
                if (null != customerParameterGroup && null != parametersUnit)
                {
                    // The new group is keyed by its own Name property, not by the groupName
                    // argument directly. Dictionary.Add throws ArgumentException when that key
                    // already exists. The catch logs it, and the method still returns the newly
                    // built group while the dictionary keeps the earlier one.
                    group = new ParameterCustomerGroup(parametersUnit, groupName);

                    if (null != group)
                    {
                        customerParameterGroup.Add(group.Name, group);
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "group is null");
                    }
                }
                else
                {
                    if (null == customerParameterGroup)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "customerParameterGroup is null");
                    }
                    if (null == parametersUnit)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parametersUnit is null");
                    }
                }
            }
            catch (Exception ep)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ep);
            }

            return group;
        }
        #endregion CreateCustomerGroup

        #region RemoveCustomerGroup
        /// <summary>
        /// 此方法會移除客制群組名稱
        /// </summary>
        /// <param name="groupName">群組名稱</param>
        /// <param name="customerParameterGroup">客制配置表</param>     
        public static ParameterCustomerGroup RemoveCustomerGroup(string groupName, Dictionary<string, ParameterCustomerGroup> customerParameterGroup)
        {
            ParameterCustomerGroup group = null;
            try
            {
                if (null != customerParameterGroup)
                {
                    // Returns the group that was removed, or null when the key is absent or the
                    // dictionary is null; only the null dictionary is logged. The value is read
                    // before Remove because this Remove overload returns only a bool.
                    if (customerParameterGroup.ContainsKey(groupName))
                    {
                        group = customerParameterGroup[groupName];
                        customerParameterGroup.Remove(groupName);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "customerParameterGroup is null");
                }
            }
            catch (Exception ep)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ep);
            }

            return group;
        }
        #endregion RemoveCustomerGroup
        #endregion CustomerGroupName

        #region GUI
        #region ShowCompareItemSelectedView
        /// <summary>
        /// 開啟ShowCompareItemSelectedView
        /// </summary>
        public static void ShowCompareItemSelectedView(string deviceName)
        {
            try
            {
                // The view model is built from the device name and serves as both the view's
                // constructor argument and its DataContext. The view is then wrapped in a window
                // from WindowService.
                CompareViewModel compareViewModel = new CompareViewModel(deviceName);
                CompareItemSelectedView compareItemSelectedView = new CompareItemSelectedView(compareViewModel);
                compareItemSelectedView.DataContext = compareViewModel;
                string strCaption = deviceName + WINDOW_SEPARATOR + UIFrameworkManager.LanguageManager.GetString("CMS_PAR_COMPARE");
                System.Windows.Window win = WindowService.CreateWindow(
                   strCaption,
                   compareItemSelectedView);

                // The window sizes itself to the view, opens centred on the screen and cannot be
                // resized.
                win.SizeToContent = SizeToContent.WidthAndHeight;
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                win.ResizeMode = ResizeMode.NoResize;

                // The Canceled handler is attached before ShowDialog because ShowDialog blocks
                // until the window closes. The lambda captures win so the view model can close its
                // own window. No other view-model event is handled here.
                compareViewModel.Canceled += delegate (object s, EventArgs e)
                {
                    win.Close();
                };
                win.ShowDialog();
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ShowCompareItemSelectedView
        #endregion GUI

        #region UploadItem
        #region GetUploadItem
        /// <summary>
        /// 取得傳輸item
        /// </summary>
        /// <param name="totalParameter">配置表</param>
        /// <param name="enableHiddenParameter">是否啟用隱藏參數</param>
        /// <param name="uploadItem">傳輸item</param>
        /// <returns></returns>
        public static bool GetUploadItem(Dictionary<string, IParameterItem[]> totalParameter, bool enableHiddenParameter, out UploadItem uploadItem)
        {
            bool isGetSuccess = false;
            // The root is created before the try and before any check, so the out value is a
            // usable empty root even when the method returns false. The boolean is true only when
            // totalParameter is non-null and non-empty and the build finishes without an
            // exception.
            uploadItem = new UploadItem(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), NODE_NAME, false);
            try
            {
                if (null != totalParameter)
                {
                    if (0 < totalParameter.Count)
                    {
                        foreach (KeyValuePair<string, IParameterItem[]> kvpParameter in totalParameter)
                        {
                            UploadItem groupItem = null;
                            // The dictionary key is a backslash-separated group path. Its last
                            // segment names the group node and the earlier segments become folder
                            // nodes. Example: the key Motion\Speed\Limits gives a group node
                            // Limits under Speed under Motion under the root. A key without a
                            // backslash splits into one element, and its group hangs straight off
                            // the root.
                            string[] parameterGroupNames = kvpParameter.Key.Split('\\');
                            groupItem = new UploadItem(parameterGroupNames[parameterGroupNames.Length - 1], string.Empty, false);
                            foreach (IParameterItem parameterItem in totalParameter[kvpParameter.Key])
                            {
                                // By operator precedence this reads (hidden and hidden parameters
                                // enabled) or not hidden. Visible items are therefore always
                                // listed, and hidden ones only when enableHiddenParameter is true.
                                // Read-only items are listed here, unlike in GetDownloadItem.
                                if (parameterItem.IsHiddenParameter && enableHiddenParameter != false || !parameterItem.IsHiddenParameter)
                                {
                                    UploadItem paramItem;
                                    // A leaf is labelled with its Id, one space and its
                                    // Description; Id P1-01 with description Speed gives P1-01
                                    // Speed.
                                    paramItem = new UploadItem(parameterItem.Id + " " + parameterItem.Description, string.Empty, false);
                                    // Every link in this builder is set both ways: child into
                                    // parent through SetChildItem, and parent into child through
                                    // ParentNode.
                                    groupItem.SetChildItem(paramItem);
                                    paramItem.ParentNode = groupItem;
                                }
                            }

                            // A group with no listed leaves is dropped entirely, along with the
                            // folder nodes it would have needed, because folders are created only
                            // inside this branch.
                            if (0 < groupItem.ChildItemCount)
                            {
                                if (1 < parameterGroupNames.Length)
                                {
                                    UploadItem parentGroupItem = uploadItem;
                                    for (int i = 0; i < parameterGroupNames.Length - 1; i++)
                                    {
                                        // Folders are reused. Before a folder is created, the
                                        // current parent is searched by name with
                                        // GetChildItemByRecursive, so keys Motion\Speed and
                                        // Motion\Torque share one Motion folder. A new folder
                                        // passes its segment as both constructor strings, whereas
                                        // group nodes pass an empty second string.
                                        UploadItem tempGroupItem = parentGroupItem.GetChildItemByRecursive(parameterGroupNames[i]);
                                        if (null == tempGroupItem)
                                        {
                                            tempGroupItem = new UploadItem(parameterGroupNames[i], parameterGroupNames[i], false);
                                            parentGroupItem.SetChildItem(tempGroupItem);
                                            tempGroupItem.ParentNode = parentGroupItem;
                                        }
                                        parentGroupItem = tempGroupItem;
                                    }

                                    parentGroupItem.SetChildItem(groupItem);
                                    groupItem.ParentNode = parentGroupItem;
                                }
                                else
                                {
                                    uploadItem.SetChildItem(groupItem);
                                    groupItem.ParentNode = uploadItem;
                                }
                            }
                        }

                        // Set after the loop, so one failing key throws to the catch and leaves
                        // this false, even though groups handled before it are already attached to
                        // the root.
                        isGetSuccess = true;
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "totalParameter is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return isGetSuccess;
        }
        #endregion GetUploadItem
        #region ShowUpload
        /// <summary>
        /// 開啟傳輸視窗
        /// </summary>
        /// <param name="parametersUnit">parametersUnit</param>
        /// <param name="isSelected">IsSelected</param>
        public static void ShowUpload(IParametersUnit parametersUnit, bool isSelected = false)
        {
            try
            {
                if (null != parametersUnit)
                {
                    // The unit is used as an IToolNode whose UploadItem tree was built beforehand.
                    // If the cast gives null, the property access throws and the catch logs it.
                    IToolNode tnProduct = parametersUnit as IToolNode;
                    // Selection is reset across the whole tree first, so the picker opens with
                    // each node set to isSelected, which is false by default.
                    ResetAllUploadItemIsSelected(
                        tnProduct.UploadItem,
                        isSelected);

                    // The whole root is passed as a one-element list. ShowUploadParameterItems
                    // hands this list to the picker view and later to the transfer start and stop
                    // calls.
                    ShowUploadParameterItems(parametersUnit, new List<UploadItem>() { tnProduct.UploadItem });
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parametersUnit is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ShowUpload

        #region ResetAllUpload

        #region ResetAllUploadItemIsSelected
        /// <summary>
        /// ResetAllUploadItemIsSelected
        /// </summary>
        /// <param name="item">UploadItem</param>
        /// <param name="isSelected">IsSelected</param>
        public static void ResetAllUploadItemIsSelected(UploadItem item, bool isSelected)
        {
            try
            {
                if (null != item)
                {
                    item.IsSelected = isSelected;
                    // Depth-first and pre-order: the node is set before its children, which are
                    // reached through the index-based GetChildItem. A null child is logged by the
                    // nested call and the walk continues. For a tree built by GetUploadItem, the
                    // recursion depth is the number of path segments plus two.
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllUploadItemIsSelected(item.GetChildItem(idx), isSelected);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllUploadItemIsSelected

        #endregion ResetAllUpload

        #region Upload

        #region ShowUploadParameterItem
        /// <summary>
        /// 開啟傳輸視窗
        /// </summary>
        /// <param name="parametersUnit">parametersUnit</param>
        /// <param name="items">傳輸項目</param>
        public static void ShowUploadParameterItems(IParametersUnit parametersUnit, IEnumerable<UploadItem> items)
        {
            try
            {
                if (null != items)
                {
                    // items is turned into a list for the view, but the handlers below keep using
                    // the original enumerable, so a lazily evaluated sequence is enumerated again
                    // when the user confirms.
                    UploadItemView uploadItemView = new UploadItemView(items.ToList());
                    UploadItemViewModel uploadItemViewModel = uploadItemView.ViewModel;
                    // The title comes from the static Language resource property instead of
                    // LanguageManager.GetString, and the window cannot be resized.
                    Window window = WindowService.CreateWindow(Localization.Resources.Language.CMS_PAR_UPLOADVIEW, uploadItemView);
                    window.ResizeMode = ResizeMode.NoResize;

                    uploadItemViewModel.Confirmed += delegate (object s, EventArgs e)
                    {
                        // On confirm the picker closes first. The selection is then read from the
                        // IsSelected flags of the UploadItem objects, after the picker window is
                        // gone.
                        window.Close();

                        List<UploadItem> selectedUploadItems = ParametersUnitLib.GetSelectedUploadItems(items);
                        if (null == selectedUploadItems)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "selectedUploadItems is null");
                        }
                        else if (selectedUploadItems.Any())
                        {
                            // Only a non-empty selection opens the progress window, which receives
                            // the selected leaves as ITransmissionStatus. An empty selection ends
                            // with the picker closed and no transfer.
                            Window uploadView = new ProgressBarView(new List<ITransmissionStatus>(selectedUploadItems));

                            // Closed is hooked and the start call is made before ShowDialog,
                            // because ShowDialog blocks until the progress window closes; closing
                            // it triggers StopUploadFromDevice. Both calls receive the full items
                            // list, not only the selection, and both are skipped silently when the
                            // unit is not an IToolNode.
                            uploadView.Closed += delegate (object sender, EventArgs eventHandler)
                            {
                                (parametersUnit as IToolNode)?.StopUploadFromDevice(items);
                            };
                            (parametersUnit as IToolNode)?.StartUploadFromDevice(items);
                            uploadView.ShowDialog();
                        }
                    };

                    // Cancel closes the picker without reading the selection or starting a
                    // transfer.
                    uploadItemViewModel.Canceled += delegate (object s, EventArgs e)
                    {
                        window.Close();
                    };

                    // Blocks until the picker closes, so the confirm handler's nested progress
                    // dialog also runs before this method returns.
                    window.ShowDialog();
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "items is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ShowUploadParameterItem

        #region GetSelectedUploadItems
        /// <summary>
        /// 取得選到的傳輸項目
        /// </summary>
        /// <param name="items">所有傳輸項目</param>
        /// <returns>選到的傳輸項目</returns>
        public static List<UploadItem> GetSelectedUploadItems(IEnumerable<UploadItem> items)
        {
            List<UploadItem> selectedUploadItems = new List<UploadItem>();
            try
            {
                // Collects selected leaves only. A node with children adds whatever its subtree
                // returns, and its own IsSelected is ignored, so a ticked folder whose children
                // are unticked adds nothing. Example: root, then group G, then leaves A (selected)
                // and B (not) returns [A]. Count() enumerates the sequence once before the foreach
                // enumerates it again. An empty sequence returns an empty list with no log; null
                // is logged.
                if (null != items && 0 < items.Count())
                {
                    foreach (UploadItem item in items)
                    {
                        if (0 < item.ChildItemCount)
                        {
                            selectedUploadItems.AddRange(GetSelectedUploadItems(item.ChildItems));
                        }
                        else
                        {
                            if (true == item.IsSelected)
                            {
                                selectedUploadItems.Add(item);
                            }
                        }
                    }
                }
                else if (null == items)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "items is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return selectedUploadItems;
        }
        #endregion GetSelectedUploadItems

        #endregion Upload
        #endregion UploadItem

        #region DownloadItem
        #region GetDownloadItem
        /// <summary>
        /// 取得傳輸item
        /// </summary>
        /// <param name="totalParameter">配置表</param>
        /// <param name="enableHiddenParameter">是否啟用隱藏參數</param>
        /// <param name="downloadItem">傳輸item</param>
        /// <returns></returns>
        public static bool GetDownloadItem(Dictionary<string, IParameterItem[]> totalParameter, bool enableHiddenParameter, out DownloadItem downloadItem)
        {
            bool isGetSuccess = false;

            // The root caption is localized at build time; RefreshDownloadItem sets it again after
            // a language change.
            downloadItem = new DownloadItem(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), NODE_NAME, false);
            // Unlike the upload root, the download root is also marked ReadyForDownload and given
            // CheckStatus Success before the tree is filled. Group and leaf nodes below get
            // CheckStatus Success too, but folder nodes created later keep their constructor
            // defaults.
            downloadItem.SetStatus(DownloadStatus.ReadyForDownload);
            downloadItem.CheckStatus = CheckStatus.Success;

            try
            {
                if (null != totalParameter)
                {
                    if (0 < totalParameter.Count)
                    {
                        foreach (KeyValuePair<string, IParameterItem[]> kvpParameter in totalParameter)
                        {
                            DownloadItem groupItem = null;
                            string[] parameterGroupNames = kvpParameter.Key.Split('\\');
                            // Group naming follows GetUploadItem: the last path segment becomes
                            // the group node, and the earlier segments become folders.
                            groupItem = new DownloadItem(parameterGroupNames[parameterGroupNames.Length - 1], string.Empty, false);
                            groupItem.CheckStatus = CheckStatus.Success;
                            groupItem.IsSupportPassword = false;

                            foreach (IParameterItem parameterItem in totalParameter[kvpParameter.Key])
                            {
                                // Precedence makes this (hidden and enabled) or (not hidden and
                                // not read-only). A visible read-only item is left out, though
                                // GetUploadItem lists it; a hidden item is included when
                                // enableHiddenParameter is true, even if it is read-only.
                                if (parameterItem.IsHiddenParameter && enableHiddenParameter != false || !parameterItem.IsHiddenParameter && !parameterItem.IsReadOnly)
                                {
                                    DownloadItem paramItem;
                                    paramItem = new DownloadItem(parameterItem.Id + " " + parameterItem.Description, string.Empty, false);
                                    paramItem.CheckStatus = CheckStatus.Success;
                                    // Leaves of the three password field types are flagged
                                    // IsSupportPassword. Other leaves, and group nodes, are
                                    // flagged false.
                                    if (FieldType.Password == parameterItem.FieldType
                                        || FieldType.PasswordVerify == parameterItem.FieldType
                                        || FieldType.PasswordSpecific == parameterItem.FieldType)
                                    {
                                        paramItem.IsSupportPassword = true;
                                    }
                                    else
                                    {
                                        paramItem.IsSupportPassword = false;
                                    }
                                    groupItem.SetChildItem(paramItem);
                                    paramItem.ParentNode = groupItem;
                                }
                            }

                            // As in GetUploadItem, a group that received no leaves is not
                            // attached, and no folders are made for it.
                            if (0 < groupItem.ChildItemCount)
                            {
                                if (1 < parameterGroupNames.Length)
                                {
                                    DownloadItem parentGroupItem = downloadItem;
                                    for (int i = 0; i < parameterGroupNames.Length - 1; i++)
                                    {
                                        // Folder reuse and attachment mirror GetUploadItem. New
                                        // folder nodes here get no CheckStatus assignment.
                                        DownloadItem tempGroupItem = parentGroupItem.GetChildItemByRecursive(parameterGroupNames[i]);
                                        if (null == tempGroupItem)
                                        {
                                            tempGroupItem = new DownloadItem(parameterGroupNames[i], parameterGroupNames[i], false);
                                            parentGroupItem.SetChildItem(tempGroupItem);
                                            tempGroupItem.ParentNode = parentGroupItem;
                                        }
                                        parentGroupItem = tempGroupItem;
                                    }

                                    parentGroupItem.SetChildItem(groupItem);
                                    groupItem.ParentNode = parentGroupItem;
                                }
                                else
                                {
                                    downloadItem.SetChildItem(groupItem);
                                    groupItem.ParentNode = downloadItem;
                                }
                            }
                        }

                        // Same rule as the upload builder: true only if the loop completes for
                        // every key.
                        isGetSuccess = true;
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "totalParameter is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return isGetSuccess;
        }
        #endregion GetDownloadItem
        #region ShowDownload
        /// <summary>
        /// 開啟傳輸視窗
        /// </summary>
        /// <param name="parametersUnit">parametersUnit</param>
        /// <param name="isSelected">IsSelected</param>
        public static void ShowDownload(IParametersUnit parametersUnit, bool isSelected = false)
        {
            try
            {
                if (null != parametersUnit)
                {
                    // Same flow as ShowUpload, using the DownloadItem tree. If the unit is not an
                    // IToolNode, reading DownloadItem throws and the catch logs it.
                    IToolNode tnProduct = parametersUnit as IToolNode;
                    ResetAllDownloadItemIsSelected(
                        tnProduct.DownloadItem,
                        isSelected);

                    // The root is wrapped in a one-element list, and that list is both shown in
                    // the picker and passed to the download start and stop calls.
                    ShowDownloadParameterItems(parametersUnit, new List<DownloadItem>() { tnProduct.DownloadItem });
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parametersUnit is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ShowDownload

        #region ResetAllDownloadItemIsSelected
        /// <summary>
        /// ResetAllDownloadItemIsSelected
        /// </summary>
        /// <param name="item">DownloadItem</param>
        /// <param name="isSelected">IsSelected</param>
        public static void ResetAllDownloadItemIsSelected(DownloadItem item, bool isSelected)
        {
            try
            {
                if (null != item)
                {
                    // Pre-order like ResetAllUploadItemIsSelected, visiting the node and then its
                    // children by index.
                    item.IsSelected = isSelected;
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllDownloadItemIsSelected(item.GetChildItem(idx), isSelected);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllDownloadItemIsSelected

        #region Download

        #region ShowDownloadParameterItem
        /// <summary>
        /// 開啟傳輸視窗
        /// </summary>
        /// <param name="parametersUnit">parametersUnit</param>
        /// <param name="items">傳輸項目</param>
        public static void ShowDownloadParameterItems(IParametersUnit parametersUnit, IEnumerable<DownloadItem> items)
        {
            // Here the null check sits outside the try, so a null items is logged without entering
            // it. Otherwise the flow matches ShowUploadParameterItems.
            if (null != items)
            {
                try
                {
                    // As in the upload picker, the view gets a list copy while the handlers keep
                    // the original enumerable.
                    DownloadItemView downloadItemView = new DownloadItemView(items.ToList());
                    DownloadItemViewModel downloadItemViewModel = downloadItemView.ViewModel;
                    Window window = WindowService.CreateWindow(Localization.Resources.Language.CMS_PAR_DOWNLOADVIEW, downloadItemView);
                    window.ResizeMode = ResizeMode.NoResize;

                    downloadItemViewModel.Confirmed += delegate (object s, EventArgs e)
                    {
                        window.Close();

                        // Selection is read after the picker closes, from the IsSelected flags of
                        // the DownloadItem leaves.
                        List<DownloadItem> selectedDownloadItems = ParametersUnitLib.GetSelectedDownloadItems(items);
                        if (null == selectedDownloadItems)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "selectedDownloadItems is null");
                        }
                        else if (selectedDownloadItems.Any())
                        {
                            // The progress window is created only for a non-empty selection, and
                            // it receives the selected leaves.
                            Window downloadView = new ProgressBarView(new List<ITransmissionStatus>(selectedDownloadItems));

                            // StopDownloadToDevice runs when the progress window closes.
                            // StartDownloadToDevice is called just before the blocking ShowDialog,
                            // and both receive the full items list, not only the selection.
                            downloadView.Closed += delegate (object sender, EventArgs eventHandler)
                            {
                                (parametersUnit as IToolNode)?.StopDownloadToDevice(items);
                            };
                            (parametersUnit as IToolNode)?.StartDownloadToDevice(items);
                            downloadView.ShowDialog();
                        }
                    };

                    downloadItemViewModel.Canceled += delegate (object s, EventArgs e)
                    {
                        window.Close();
                    };

                    // Blocks until the picker closes; any progress window opened by the confirm
                    // handler has also closed by the time this returns.
                    window.ShowDialog();
                }
                catch (Exception ep)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ep);
                }
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "items is null");
            }
        }
        #endregion ShowDownloadParameterItem

        #region GetSelectedDownloadItems
        /// <summary>
        /// 取得選到的傳輸項目
        /// </summary>
        /// <param name="items">所有傳輸項目</param>
        /// <returns>選到的傳輸項目</returns>
        public static List<DownloadItem> GetSelectedDownloadItems(IEnumerable<DownloadItem> items)
        {
            List<DownloadItem> selectedDownloadItems = new List<DownloadItem>();
            try
            {
                // Same leaf-only rule as GetSelectedUploadItems. An empty sequence just runs no
                // iterations, and only null is logged.
                if (null != items)
                {
                    foreach (DownloadItem item in items)
                    {
                        if (0 < item.ChildItemCount)
                        {
                            selectedDownloadItems.AddRange(GetSelectedDownloadItems(item.ChildItems));
                        }
                        else
                        {
                            if (true == item.IsSelected)
                            {
                                selectedDownloadItems.Add(item);
                            }
                        }
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "items is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return selectedDownloadItems;
        }
        #endregion GetSelectedDownloadItems
        #endregion Download
        #endregion DownloadItem

        #region Action

        #region ItemResultStatus
        /// <summary>
        /// Upload初使化傳輸item timer狀態
        /// </summary>
        /// <param name="item">傳輸item</param>
        public static void InitialUploadItemResultStatus(UploadItem item)
        {
            try
            {
                // Prepares the whole subtree for a new transfer, parent before children: result
                // cleared, status back to ReadyForUpload and selection cleared. A null item is
                // ignored without a log, unlike the ResetAll methods.
                if (null != item)
                {
                    //先把 傳送Icon隱藏(需完全隱藏，否則在傳送時會有小小白框的bug)
                    item.ResultStatus = ResultStatus.None;
                    item.SetStatus(UploadStatus.ReadyForUpload);
                    item.IsSelected = false;
                    //Recursive
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        InitialUploadItemResultStatus(item.GetChildItem(idx));
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }

        /// <summary>
        /// Download初使化傳輸item timer狀態
        /// </summary>
        /// <param name="item">傳輸item</param>
        public static void InitialDownloadItemResultStatus(DownloadItem item)
        {
            try
            {
                // Download counterpart of InitialUploadItemResultStatus, putting each node back to
                // ReadyForDownload. A null item is ignored without a log.
                if (null != item)
                {
                    //先把 傳送Icon隱藏(需完全隱藏，否則在傳送時會有小小白框的bug)
                    item.ResultStatus = ResultStatus.None;
                    item.SetStatus(DownloadStatus.ReadyForDownload);
                    item.IsSelected = false;
                    //Recursive
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        InitialDownloadItemResultStatus(item.GetChildItem(idx));
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ItemResultStatus

        #region ResetAllDownload

        #region ResetAllDownloadItemCheckStatus
        /// <summary>
        ///ResetAllDownloadItemIsCheckStatus
        /// </summary>
        /// <param name="item">DownloadItem</param>
        /// <param name="checkStatus">CheckStatus</param>
        public static void ResetAllDownloadItemCheckStatus(DownloadItem item, CheckStatus checkStatus)
        {
            try
            {
                if (null != item)
                {
                    // Pushes one CheckStatus down the whole subtree, overwriting the Success
                    // values GetDownloadItem set on the root, groups and leaves. Order is
                    // pre-order, and a null child is logged without stopping the walk.
                    item.CheckStatus = checkStatus;
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllDownloadItemCheckStatus(item.GetChildItem(idx), checkStatus);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllDownloadItemCheckStatus
        #endregion ResetAllDownload

        #region ResetAllUpload

        #region ResetAllUploadItemCheckStatus
        /// <summary>
        ///ResetAllUploadItemCheckStatus
        /// </summary>
        /// <param name="item">UploadItem</param>
        /// <param name="checkStatus">CheckStatus</param>
        public static void ResetAllUploadItemCheckStatus(UploadItem item, CheckStatus checkStatus)
        {
            try
            {
                if (null != item)
                {
                    // Upload counterpart of ResetAllDownloadItemCheckStatus, setting the node
                    // before its children.
                    item.CheckStatus = checkStatus;
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllUploadItemCheckStatus(item.GetChildItem(idx), checkStatus);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllUploadItemCheckStatus     

        #region ResetAllUploadItemIsExpanded
        /// <summary>
        /// ResetAllUploadItemIsExpanded
        /// </summary>
        /// <param name="item">UploadItem</param>
        /// <param name="isExpanded">IsExpanded</param>
        public static void ResetAllUploadItemIsExpanded(UploadItem item, bool isExpanded)
        {
            try
            {
                if (null != item)
                {
                    // Expands or collapses the node and then each descendant by index, so a whole
                    // branch opens or closes in one call.
                    item.IsExpanded = isExpanded;
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllUploadItemIsExpanded(item.GetChildItem(idx), isExpanded);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllUploadItemIsExpanded

        #endregion ResetAllUpload

        #region ResetAllDownload

        #region ResetAllDownloadItemIsEnable
        /// <summary>
        /// ResetAllDownloadItemIsEnable
        /// </summary>
        /// <param name="item">DownloadItem</param>
        /// <param name="isEnable">IsEnable</param>
        public static void ResetAllDownloadItemIsEnable(DownloadItem item, bool isEnable)
        {
            try
            {
                if (null != item)
                {
                    // Sets IsEnabled on the node and then on each descendant, so no child keeps a
                    // different value after the call.
                    item.IsEnabled = isEnable;
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllDownloadItemIsEnable(item.GetChildItem(idx), isEnable);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllDownloadItemIsEnable

        #region ResetAllUploadItemIsEnable
        /// <summary>
        /// ResetAllUploadItemIsEnable
        /// </summary>
        /// <param name="item">UploadItem</param>
        /// <param name="isEnable">IsEnable</param>
        public static void ResetAllUploadItemIsEnable(UploadItem item, bool isEnable)
        {
            try
            {
                if (null != item)
                {
                    // Upload counterpart of ResetAllDownloadItemIsEnable, pre-order over the
                    // subtree.
                    item.IsEnabled = isEnable;
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllUploadItemIsEnable(item.GetChildItem(idx), isEnable);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllUploadItemIsEnable

        #region ResetAllDownloadItemRetainDisabled
        /// <summary>
        /// ResetAllDownloadItemRetainDisabled
        /// </summary>
        /// <param name="item">DownloadItem</param>
        /// <param name="retainDisabled">RetainDisabled</param>
        public static void ResetAllDownloadItemRetainDisabled(DownloadItem item, bool retainDisabled)
        {
            try
            {
                if (null != item)
                {
                    // Writes one RetainDisabled value to the node and to each descendant.
                    item.RetainDisabled = retainDisabled;
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllDownloadItemRetainDisabled(item.GetChildItem(idx), retainDisabled);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllDownloadItemRetainDisabled

        #region ResetAllUploadItemItemRetainDisabled
        /// <summary>
        /// ResetAllUploadItemItemRetainDisabled
        /// </summary>
        /// <param name="item">UploadItem</param>
        /// <param name="retainDisabled">RetainDisabled</param>
        public static void ResetAllUploadItemItemRetainDisabled(UploadItem item, bool retainDisabled)
        {
            try
            {
                if (null != item)
                {
                    // Upload counterpart of ResetAllDownloadItemRetainDisabled, with the same
                    // pre-order walk and the same log for a null node.
                    item.RetainDisabled = retainDisabled;
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllUploadItemItemRetainDisabled(item.GetChildItem(idx), retainDisabled);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllUploadItemItemRetainDisabled

        #region ResetAllDownloadItemIsExpanded
        /// <summary>
        /// ResetALLDownloadItemIsExpanded
        /// </summary>
        /// <param name="item">DownloadItem</param>
        /// <param name="isExpanded">IsExpanded</param>
        public static void ResetAllDownloadItemIsExpanded(DownloadItem item, bool isExpanded)
        {
            try
            {
                if (null != item)
                {
                    // Expands or collapses the node and then each descendant of a download tree.
                    item.IsExpanded = isExpanded;
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllDownloadItemIsExpanded(item.GetChildItem(idx), isExpanded);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllDownloadItemIsExpanded

        #endregion ResetAllDownload

        #region ResetAllItemStatus

        #region ResetAllDownloadItemAllStatus
        /// <summary>
        /// ResetAllDownloadItemAllStatus
        /// </summary>
        /// <param name="item">DownloadItem</param>
        public static void ResetAllDownloadItemAllStatus(DownloadItem item)
        {
            try
            {
                if (null != item)
                {
                    // Calls the node's own ResetStatus and then recurses; which fields that resets
                    // is decided by DownloadItem.
                    item.ResetStatus();
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllDownloadItemAllStatus(item.GetChildItem(idx));
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllDownloadItemAllStatus

        #region ResetAllUploadItemAllStatus
        /// <summary>
        /// ResetAllUploadItemAllStatus
        /// </summary>
        /// <param name="item">UploadItem</param>
        public static void ResetAllUploadItemAllStatus(UploadItem item)
        {
            try
            {
                if (null != item)
                {
                    // Upload counterpart: each node's ResetStatus runs before its children's.
                    item.ResetStatus();
                    for (int idx = 0; idx < item.ChildItemCount; idx++)
                    {
                        ResetAllUploadItemAllStatus(item.GetChildItem(idx));
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "item is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ResetAllUploadItemAllStatus

        #endregion ResetAllItemStatus

        #region ITEM
        #region RefreshItem
        #region RefreshUploadItem
        /// <summary>
        /// 更新UploadItem
        /// </summary>
        /// <param name="uploadItem">上傳的item</param>
        /// <param name="totalParameter">配置表</param>
        /// <param name="enableHiddenParameter">是否啟用隱藏參數</param>
        public static void RefreshUploadItem(
           UploadItem uploadItem,
           Dictionary<string, IParameterItem[]> totalParameter,
           bool enableHiddenParameter)
        {
            try
            {
                // Rebuilds a throwaway tree from the current table and copies only the names into
                // the existing tree, leaving its selection, status and links untouched. A null
                // uploadItem makes the call do nothing, with no log.
                if (null != uploadItem)
                {
                    //首先刷新根節點Language, 否則當改多語言後, 不會刷新根節點
                    uploadItem.Name = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");
                    //若RefreshDdf方法中該方法的是totalParameter不改變結構,則會uploadItem使用遞歸方式更新
                    //若totalParameter是新產生的, 則uploadItem中的checkItem不須保留, 若保留會造成CheckStatus無預期更新
                    UploadItem tempUploadItem = null;
                    // Precondition: the existing tree must have the same shape as the rebuilt one,
                    // because UpdateUploadItemNameByRecursive pairs children by position. If
                    // enableHiddenParameter or the table differs from when the tree was built,
                    // child counts can differ. ElementAt then throws once the rebuilt tree runs
                    // short at some level, and the catch logs it with the names copied so far
                    // kept.
                    if (ParametersUnitLib.GetUploadItem(totalParameter, enableHiddenParameter, out tempUploadItem))
                    {
                        UpdateUploadItemNameByRecursive(
                            uploadItem,
                            tempUploadItem);
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(
                            true,
                            true,
                            ERROR_TITLE_NAME,
                            "RefreshUploadItem get uploadItems failed");
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }

        private static void UpdateUploadItemNameByRecursive(
            UploadItem sourceItem,
            UploadItem targetItem)
        {
            // Copies Name node by node. The loop runs over the source's child count and takes the
            // target child at the same index, so extra children in the target are ignored. There
            // is no catch here; an exception surfaces in RefreshUploadItem.
            sourceItem.Name = targetItem.Name;
            for (int itemIndex = 0; itemIndex < sourceItem.ChildItemCount; itemIndex++)
            {
                UpdateUploadItemNameByRecursive(
                    sourceItem.ChildItems.ElementAt(itemIndex),
                    targetItem.ChildItems.ElementAt(itemIndex));
            }
        }
        #endregion RefreshUploadItem

        #region RefreshDownloadItem
        /// <summary>
        /// 更新DownloadItem
        /// </summary>
        /// <param name="downloadItem">下載的item</param>
        /// <param name="totalParameter">配置表</param>
        /// <param name="enableHiddenParameter">是否啟用隱藏參數</param>
        public static void RefreshDownloadItem(
                DownloadItem downloadItem,
                Dictionary<string, IParameterItem[]> totalParameter,
                bool enableHiddenParameter)
        {
            try
            {
                if (null != downloadItem)
                {
                    //首先刷新根節點Language, 否則當改多語言後, 不會刷新根節點
                    downloadItem.Name = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");
                    //若RefreshDdf方法中該方法的是totalParameter不改變結構,則會downloadItem使用遞歸方式更新
                    //若totalParameter是新產生的, 則downloadItem中的checkItem不須保留, 若保留會造成CheckStatus無預期更新
                    DownloadItem tempDownloadItem = null;
                    // Same scheme as RefreshUploadItem, using GetDownloadItem with the same
                    // enableHiddenParameter; the two trees have to match child for child.
                    if (ParametersUnitLib.GetDownloadItem(totalParameter, enableHiddenParameter, out tempDownloadItem))
                    {
                        UpdateDownloadItemNameByRecursive(
                             downloadItem,
                             tempDownloadItem);
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(
                           true,
                           true,
                           ERROR_TITLE_NAME,
                           "RefreshDownloadItem get downloadItem failed");
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }

        private static void UpdateDownloadItemNameByRecursive(
            DownloadItem sourceItem,
            DownloadItem targetItem)
        {
            // Pairs children by index, like UpdateUploadItemNameByRecursive, and copies only the
            // Name.
            sourceItem.Name = targetItem.Name;
            for (int itemIndex = 0; itemIndex < sourceItem.ChildItemCount; itemIndex++)
            {
                UpdateDownloadItemNameByRecursive(
                    sourceItem.ChildItems.ElementAt(itemIndex),
                    targetItem.ChildItems.ElementAt(itemIndex));
            }
        }
        #endregion RefreshDownloadItem
        #endregion RefreshItem
        #endregion ITEM

        #region ParameterItem
        #region ReplaceSelectedToDefault
        /// <summary>
        /// 將勾選(Select)的參數值置換成預設(Default)值
        /// </summary>
        /// <param name="parametersUnit">ParameterSetting</param>
        public static void ReplaceSelectedToDefault(IParametersUnit parametersUnit)
        {
            try
            {
                if (null != parametersUnit)
                {
                    // Works on the flat list from GetAllParameters, so the order follows the
                    // unit's group paths. Items without IsSelectedParameter set are left
                    // untouched.
                    List<IParameterItem> parameters = GetAllParameters(parametersUnit);
                    if (null != parameters)
                    {
                        if (0 < parameters.Count)
                        {
                            foreach (IParameterItem item in parameters)
                            {
                                if (item.IsSelectedParameter)
                                {
                                    // The error flag is cleared before the new text is assigned.
                                    // This method does not itself run VerifyValueTextToTarget on
                                    // the default text.
                                    item.IsBufferValueTextFormatErrorOrOutOfRange = false;
                                    item.BufferValueText = item.DefaultValueText;
                                }
                            }
                        }
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parameters is null");
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parametersUnit is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ReplaceSelectedToDefault

        #region ReplaceAllToDefault
        /// <summary>
        /// 將全部的參數值置換成預設(Default)值
        /// </summary>
        /// <param name="parametersUnit">ParameterSetting</param>
        public static void ReplaceAllToDefault(IParametersUnit parametersUnit)
        {
            try
            {
                if (null != parametersUnit)
                {
                    // Same as ReplaceSelectedToDefault without the selection test, so hidden and
                    // read-only items are reset as well.
                    List<IParameterItem> parameters = GetAllParameters(parametersUnit);
                    if (null != parameters)
                    {
                        if (0 < parameters.Count)
                        {
                            foreach (IParameterItem item in parameters)
                            {
                                item.IsBufferValueTextFormatErrorOrOutOfRange = false;
                                item.BufferValueText = item.DefaultValueText;
                            }
                        }
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parameters is null");
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parametersUnit is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ReplaceAllToDefault

        #region ReplaceSelectedToActual
        /// <summary>
        /// 將勾選(Select)的參數值置換成實際(Actual)值, 實際(Actual)為設備內真正的Value.
        /// </summary>
        /// <param name="parametersUnit">ParameterSetting</param>
        public static void ReplaceSelectedToActual(IParametersUnit parametersUnit)
        {
            try
            {
                if (null != parametersUnit)
                {
                    // Copies ValueText into BufferValueText for selected items, and null entries
                    // in the list are skipped.
                    List<IParameterItem> parameters = GetAllParameters(parametersUnit);
                    if (null != parameters)
                    {
                        if (0 < parameters.Count)
                        {
                            foreach (IParameterItem item in parameters)
                            {
                                if (null != item)
                                {
                                    if (item.IsSelectedParameter)
                                    {
                                        item.IsBufferValueTextFormatErrorOrOutOfRange = false;
                                        item.BufferValueText = item.ValueText;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parameters is null");
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parametersUnit is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ReplaceSelectedToActual

        #region ReplaceAllToActual
        /// <summary>
        /// 將全部的參數值置換成實際(Actual)值, 實際(Actual)為設備內真正的Value
        /// </summary>
        /// <param name="parametersUnit">ParameterSetting</param>
        public static void ReplaceAllToActual(IParametersUnit parametersUnit)
        {
            try
            {
                if (null != parametersUnit)
                {
                    List<IParameterItem> parameters = GetAllParameters(parametersUnit);
                    if (null != parameters)
                    {
                        if (0 < parameters.Count)
                        {
                            foreach (IParameterItem item in parameters)
                            {
                                if (null != item)
                                {
                                    // The error flag is cleared on each non-null item, but the
                                    // buffer is overwritten only for visible items with a non-null
                                    // ValueText. Hidden items therefore keep their buffer text
                                    // with the flag cleared. Unlike ReplaceSelectedToActual, there
                                    // is no selection test here.
                                    item.IsBufferValueTextFormatErrorOrOutOfRange = false;
                                    if (!item.IsHiddenParameter && null != item.ValueText)
                                    {
                                        item.BufferValueText = item.ValueText;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parameters is null");
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parametersUnit is null");
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }
        #endregion ReplaceAllToActual

        #region UpdateParameterSettingByAssocitionItem
        /// <summary>
        /// 根據某個參數與其他參數的關聯性,來更新其他參數(聯動機制)
        /// </summary>
        /// <param name="associationGroup">ParameterGroup Association</param>
        /// <param name="srcParameterItem">來源ParameterItem</param>
        /// <param name="parameterSetting">設備的配置表</param>
        public static void UpdateParameterSettingByAssocitionItem(
            IAssociationGroup associationGroup,
            IParameterItem srcParameterItem,
            IParametersUnit parameterSetting)
        {
            try
            {
                // Runs only when the group has at least one association item and both the source
                // item and the unit are present. An empty item list fails this test but writes no
                // log, since the else branch reports only nulls.
                if (null != associationGroup
                    && null != associationGroup.AssociationItemsList
                    && 0 < associationGroup.AssociationItemsList.Count
                    && null != srcParameterItem
                    && null != parameterSetting)
                {
                    // The condition is judged on the source item's buffer value. When it is not
                    // met nothing changes, because this method has no branch that undoes an
                    // earlier update.
                    if (NeedUpdateParameterByAssociCondition(associationGroup, srcParameterItem))
                    {
                        // Each association item can name a group, a parameter and a bit, and these
                        // are checked independently rather than as else-if. An item with both
                        // DstGroupNo and DstParamNo updates the whole group and then the parameter
                        // again.
                        foreach (IAssociationItem dstItem in associationGroup.AssociationItemsList)
                        {
                            if (null != dstItem)
                            {
                                //更動群組參數
                                if (dstItem.DstGroupNo != string.Empty)
                                {
                                    List<string> groupNamePathList = parameterSetting.GetGroupNamePathList();
                                    // DstGroupNo is a zero-based index into the unit's group path
                                    // list, not a name. Example: DstGroupNo 2 with paths [A, B, C]
                                    // picks C, and each parameter in C goes through
                                    // UpdateParameterByAssociControl; 3 would log the out-of-range
                                    // message. Convert.ToInt16 throws on text that is not a number
                                    // or does not fit a short, which the outer catch logs, ending
                                    // the loop over the remaining items.
                                    short groupNamePathIndex = Convert.ToInt16(dstItem.DstGroupNo);
                                    if (null != groupNamePathList && (groupNamePathList.Count - 1) >= groupNamePathIndex)
                                    {
                                        IParameterGroup paraGroup = parameterSetting.GetGroupbyNamePath(groupNamePathList[groupNamePathIndex]);
                                        if (null != paraGroup)
                                        {
                                            if (0 < paraGroup.Parameters.Length)
                                            {
                                                foreach (IParameterItem param in paraGroup.Parameters)
                                                {
                                                    UpdateParameterByAssociControl(
                                                            associationGroup,
                                                            param,
                                                            parameterSetting);
                                                }
                                            }
                                        }
                                    }
                                    else if (null == groupNamePathList)
                                    {
                                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "groupNamePathList is null");
                                    }
                                    else if ((groupNamePathList.Count - 1) < groupNamePathIndex)
                                    {
                                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "groupNamePathList.Count-1 < groupNamePathIndex");
                                    }
                                }
                                if (dstItem.DstParamNo != string.Empty && string.IsNullOrEmpty(dstItem.DstBitNo))
                                {
                                    // A plain parameter target is looked up by Id through the
                                    // unit's GetParameterById, with true as the second argument. A
                                    // null result is passed on, and UpdateParameterByAssociControl
                                    // ignores it.
                                    IParameterItem dstParameter = parameterSetting.GetParameterById(dstItem.DstParamNo, true);
                                    UpdateParameterByAssociControl(
                                        associationGroup,
                                        dstParameter,
                                        parameterSetting);
                                }
                                //更動Bit參數
                                if (dstItem.DstParamNo != string.Empty && !string.IsNullOrEmpty(dstItem.DstBitNo))
                                {
                                    // A bit target is addressed by the Id form parameter.bit.
                                    // Example: DstParamNo P2-10 with DstBitNo 3 looks up P2-10.3,
                                    // the same Id scheme UpdateParameterByAssociControl uses to
                                    // walk the bits of a Section.
                                    IParameterItem dstParameter = parameterSetting.GetParameterById(dstItem.DstParamNo + "." + dstItem.DstBitNo, true);
                                    UpdateParameterByAssociControl(
                                        associationGroup,
                                        dstParameter,
                                        parameterSetting);
                                }
                            }
                            else if (null == dstItem)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "dstItem is null");
                            }
                        }
                    }
                }
                else
                {
                    if (null == associationGroup)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "associationGroup is null");
                    }
                    else if (null == associationGroup.AssociationItemsList)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "associationGroup.AssociationItemsList is null");
                    }
                    if (null == srcParameterItem)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "srcParameterItem is null");
                    }
                    if (null == parameterSetting)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parameterSetting is null");
                    }
                }
            }
            catch (Exception ep)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ep);
            }
        }

        #region NeedUpdateParameterByAssociCondition
        /// <summary>
        /// 判斷是否達到關連條件
        /// </summary>
        /// <param name="associationGroup">ParameterGroup Association</param>
        /// <param name="srcParameterItem">來源ParameterItem</param>
        /// <returns>bool</returns>
        public static bool NeedUpdateParameterByAssociCondition(IAssociationGroup associationGroup, IParameterItem srcParameterItem)
        {
            bool doesSatisfyCondition = false;
            try
            {
                if (null != associationGroup && null != srcParameterItem)
                {
                    // Both bounds stay 0 when their text is empty, so a condition that only sets
                    // SrcValueText1 leaves the second bound at 0. A bad number or IP text throws
                    // into the catch, which logs and returns false.
                    string strSrcValueText1 = string.Empty;
                    string strSrcValueText2 = string.Empty;
                    double doubleBufferValue = 0.0;
                    double doubleSrcValueText1 = 0.0;
                    double doubleSrcValueText2 = 0.0;

                    strSrcValueText1 = associationGroup.SrcValueText1;
                    strSrcValueText2 = associationGroup.SrcValueText2;

                    // The source value comes from GetBufferValueByFieldType, so strings compare by
                    // length, enums by their mapped value and IP addresses as 32-bit numbers. The
                    // bound texts are read as plain numbers in those same terms, except for IP
                    // types, where they are dotted addresses.
                    doubleBufferValue = GetBufferValueByFieldType(srcParameterItem);

                    //比較時, IP值要用UInt32轉換後的值(方便比大小), 因此先作轉換
                    if ((srcParameterItem.FieldType == FieldType.IPAddress)
                        || (srcParameterItem.FieldType == FieldType.IP_Class_C)
                        || (srcParameterItem.FieldType == FieldType.IP_Class_B)
                        )
                    {
                        if (string.Empty != strSrcValueText1)
                        {
                            byte[] bytes1 = IPAddress.Parse(strSrcValueText1).GetAddressBytes();
                            Array.Reverse(bytes1);
                            doubleSrcValueText1 = BitConverter.ToUInt32(bytes1, 0);
                        }

                        if (string.Empty != strSrcValueText2)
                        {
                            byte[] bytes2 = IPAddress.Parse(strSrcValueText2).GetAddressBytes();
                            Array.Reverse(bytes2);
                            doubleSrcValueText2 = BitConverter.ToUInt32(bytes2, 0);
                        }
                    }
                    else
                    {
                        if (string.Empty != strSrcValueText1)
                        {
                            doubleSrcValueText1 = Convert.ToDouble(strSrcValueText1);
                        }

                        if (string.Empty != strSrcValueText2)
                        {
                            doubleSrcValueText2 = Convert.ToDouble(strSrcValueText2);
                        }
                    }

                    // Only Between and NotBetween use SrcValueText2; the six comparison cases test
                    // against SrcValueText1 alone. A Condition not listed falls to default and
                    // leaves the result false.
                    switch (associationGroup.Condition)
                    {
                        //=範圍內
                        case AssociationCondition.Between:
                            // CheckValueRange returns an empty string when the value is in range.
                            // The arguments are (value, first bound, second bound), in the same
                            // order VerifyValueTextToTarget passes (value, maximum, minimum). Here
                            // SrcValueText2 takes the maximum slot.
                            if (string.IsNullOrEmpty(ValidateService.CheckValueRange(
                                doubleBufferValue,
                                doubleSrcValueText2,
                                doubleSrcValueText1)))
                            {
                                doesSatisfyCondition = true;
                            }
                            else
                            {
                                doesSatisfyCondition = false;
                            }
                            break;
                        //=範圍外
                        case AssociationCondition.NotBetween:
                            // For Outer the bounds are passed in the same order as Inner
                            // (SrcValueText2 first), and the condition holds when CheckValueRange
                            // reports a message.
                            if (!string.IsNullOrEmpty(ValidateService.CheckValueRange(doubleBufferValue,
                                doubleSrcValueText2,
                                doubleSrcValueText1)))
                            {
                                doesSatisfyCondition = true;
                            }
                            else
                            {
                                doesSatisfyCondition = false;
                            }
                            break;
                        //=
                        case AssociationCondition.EqualTo:
                            // Example: a source buffer of 5 with SrcValueText1 5 satisfies EqualTo
                            // and LargerThanOrEqualTo, but not LargerThan or NotEqualTo.
                            if (doubleBufferValue == doubleSrcValueText1)
                            {
                                doesSatisfyCondition = true;
                            }
                            else
                            {
                                doesSatisfyCondition = false;
                            }
                            break;
                        //!=
                        case AssociationCondition.NotEqualTo:
                            if (doubleBufferValue != doubleSrcValueText1)
                            {
                                doesSatisfyCondition = true;
                            }
                            else
                            {
                                doesSatisfyCondition = false;
                            }
                            break;
                        //>
                        case AssociationCondition.LargerThan:
                            if (doubleBufferValue > doubleSrcValueText1)
                            {
                                doesSatisfyCondition = true;
                            }
                            else
                            {
                                doesSatisfyCondition = false;
                            }
                            break;
                        //<
                        case AssociationCondition.SmallThan:
                            if (doubleBufferValue < doubleSrcValueText1)
                            {
                                doesSatisfyCondition = true;
                            }
                            else
                            {
                                doesSatisfyCondition = false;
                            }
                            break;
                        //>=  
                        case AssociationCondition.LargerThanOrEqualTo:
                            if (doubleBufferValue >= doubleSrcValueText1)
                            {
                                doesSatisfyCondition = true;
                            }
                            else
                            {
                                doesSatisfyCondition = false;
                            }
                            break;
                        //<=  
                        case AssociationCondition.SmallThanOrEqualTo:
                            if (doubleBufferValue <= doubleSrcValueText1)
                            {
                                doesSatisfyCondition = true;
                            }
                            else
                            {
                                doesSatisfyCondition = false;
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    if (null == associationGroup)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "associationGroup is null");
                    }
                    if (null == srcParameterItem)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "srcParameterItem is null");
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
            return doesSatisfyCondition;
        }
        #endregion NeedUpdateParameterByAssociCondition

        #region GetBufferValueByFieldType
        private static double GetBufferValueByFieldType(IParameterItem parameterItem)
        {
            // Field types not named in any branch, and any failure during conversion, give 0.
            double bufferValue = 0;
            try
            {
                if (null != parameterItem)
                {
                    if (parameterItem.FieldType == FieldType.Float
                        || parameterItem.FieldType == FieldType.Double
                        || parameterItem.FieldType == FieldType.Int8
                        || parameterItem.FieldType == FieldType.Int16_B
                        || parameterItem.FieldType == FieldType.Int16
                        || parameterItem.FieldType == FieldType.Int24
                        || parameterItem.FieldType == FieldType.Int32_W
                        || parameterItem.FieldType == FieldType.Int32_B
                        || parameterItem.FieldType == FieldType.Int32
                        || parameterItem.FieldType == FieldType.Decimal
                        || parameterItem.FieldType == FieldType.Section
                        || parameterItem.FieldType == FieldType.Hid_Float
                        || parameterItem.FieldType == FieldType.Hid_Double
                        )
                    {
                        if (0 > parameterItem.BufferValueText.ToUpper().IndexOf('X'))
                        {
                            bufferValue = Convert.ToDouble(parameterItem.BufferValueText);
                        }
                        else
                        {
                            bufferValue = long.Parse(parameterItem.BufferValueText.Substring(2, parameterItem.BufferValueText.Length - 2), System.Globalization.NumberStyles.HexNumber);
                        }
                    }
                    else if (parameterItem.FieldType == FieldType.AnyString
                        || parameterItem.FieldType == FieldType.Any
                        || parameterItem.FieldType == FieldType.Password
                        || parameterItem.FieldType == FieldType.PasswordVerify
                        || parameterItem.FieldType == FieldType.HiddenString
                        || parameterItem.FieldType == FieldType.HiddenString_Dec
                        || parameterItem.FieldType == FieldType.Hid_String_64
                        )
                    {
                        // String-like types contribute their length, so LargerThan with
                        // SrcValueText1 0 on a text field means the text is not empty.
                        bufferValue = Convert.ToDouble(parameterItem.BufferValueText.Length);
                    }
                    else if (parameterItem.FieldType == FieldType.Enum8
                        || parameterItem.FieldType == FieldType.Enum16_B
                        || parameterItem.FieldType == FieldType.EnumString
                        || parameterItem.FieldType == FieldType.Enum32_B
                        || parameterItem.FieldType == FieldType.Hid_EnumString)
                    {
                        // Enum text is mapped through ComboboxItem to its value. Text that is not
                        // a key leaves 0, which then satisfies EqualTo 0.
                        if (parameterItem.ComboboxItem.ContainsKey(parameterItem.BufferValueText))
                        {
                            bufferValue = Convert.ToDouble(parameterItem.ComboboxItem[parameterItem.BufferValueText]);
                        }
                    }
                    else if (parameterItem.FieldType == FieldType.IPAddress
                        || parameterItem.FieldType == FieldType.IP_Class_C
                        || parameterItem.FieldType == FieldType.IP_Class_B)
                    {
                        // Same byte reversal as for the bounds, so the item and its limits are
                        // compared in the same numeric form.
                        byte[] bytes = IPAddress.Parse(parameterItem.BufferValueText).GetAddressBytes();
                        Array.Reverse(bytes);
                        bufferValue = BitConverter.ToUInt32(bytes, 0);
                    }
                    else if (parameterItem.FieldType == FieldType.Boolean)
                    {
                        bufferValue = Convert.ToDouble(parameterItem.BufferValueText);
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
            return bufferValue;
        }
        #endregion GetBufferValueByFieldType

        #region UpdateParameterByAssociControl
        private static void UpdateParameterByAssociControl(
            IAssociationGroup associationGroup,
            IParameterItem parameterItem,
            IParametersUnit parameterSetting)
        {
            try
            {
                // A null target, as from a failed Id lookup, is skipped silently.
                if (null != parameterItem)
                {
                    //更動Bit參數
                    if (parameterItem.FieldType == FieldType.Section)
                    {
                        int idx = 0;
                        // A Section target is applied to its bits, found by probing the Ids Id.0,
                        // Id.1 and so on until the unit's GetParameterById, with false as the
                        // second argument, returns null. The Section item itself is not changed.
                        // Example: Section P3-00 with bits P3-00.0 to P3-00.7 updates eight items
                        // and stops at the failed lookup of P3-00.8. A gap in the numbering ends
                        // the walk early.
                        for (IParameterItem bitItem = parameterSetting.GetParameterById(
                                parameterItem.Id + "." + idx.ToString(), false);
                            null != bitItem;
                            idx++, bitItem = parameterSetting.GetParameterById(
                                parameterItem.Id + "." + idx.ToString(), false))
                        {
                            switch (associationGroup.Control)
                            {
                                case AssociationControl.Value:
                                    // A non-empty DstValueText is written to the bit as it is,
                                    // without the hex handling used for ordinary items.
                                    if (associationGroup.DstValueText != string.Empty)
                                    {
                                        bitItem.BufferValueText = associationGroup.DstValueText;
                                    }
                                    else
                                    {
                                        // Force PropertyChanged all the time 
                                        bool valueReadOnly = bitItem.IsReadOnly;
                                        // The pair leaves IsReadOnly at the value it had before.
                                        bitItem.IsReadOnly = !valueReadOnly;
                                        bitItem.IsReadOnly = valueReadOnly;
                                    }
                                    break;
                                // In the code, Show sets read-only and Enable clears it, while
                                // Hide and Normal switch IsHiddenParameter. A Control not listed
                                // changes nothing.
                                case AssociationControl.Show:
                                    bitItem.IsReadOnly = true;
                                    break;
                                case AssociationControl.Enable:
                                    bitItem.IsReadOnly = false;
                                    break;
                                case AssociationControl.Hide:
                                    bitItem.IsHiddenParameter = true;
                                    break;
                                case AssociationControl.Normal:
                                    bitItem.IsHiddenParameter = false;
                                    break;
                            }
                        }
                    }
                    //更動一般參數
                    else
                    {
                        //下拉選單需另外作Condition這條
                        if (parameterItem.FieldType == FieldType.Enum8 ||
                            parameterItem.FieldType == FieldType.EnumString ||
                            parameterItem.FieldType == FieldType.Enum32_B)
                        {
                            switch (associationGroup.Control)
                            {
                                case AssociationControl.Value:
                                    // This branch covers Enum8, EnumString and Enum32_B; Enum16_B
                                    // and Hid_EnumString take the ordinary branch below. For
                                    // Value, a ComboGrpNo narrows the choice list; otherwise a
                                    // DstValueText selects an entry by its value.
                                    if (!string.IsNullOrEmpty(associationGroup.ComboGrpNo))
                                    {
                                        Dictionary<string, object> comboItem = new Dictionary<string, object>();
                                        // The third part of each tuple lists group numbers
                                        // separated by '|', each either one number or an inclusive
                                        // range a-b, and an entry is kept when one of its tokens
                                        // covers ComboGrpNo. Example: ComboGrpNo 4 keeps an entry
                                        // tagged 1|3-5 through its 3-5 token, and drops one tagged
                                        // 2|6. Tokens that do not parse, or have more than two
                                        // parts, match nothing.
                                        List<(string, object, string)> comboItemWithGrp = parameterItem.ComboboxItemWithGrpNo?.FindAll(
                                            item => (item.Item3.Split('|')).FirstOrDefault(
                                                x =>
                                                {
                                                    string[] flagArray = x.Split('-');
                                                    if (flagArray.Length == 1)
                                                    {
                                                        if (int.TryParse(flagArray[0], out int value))
                                                        {
                                                            return value == Convert.ToInt32(associationGroup.ComboGrpNo);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (flagArray.Length == 2 &&
                                                           int.TryParse(flagArray[0], out int valueFirst) &&
                                                           int.TryParse(flagArray[1], out int valueSecond))
                                                        {
                                                            return Convert.ToInt32(associationGroup.ComboGrpNo) >= valueFirst &&
                                                                   Convert.ToInt32(associationGroup.ComboGrpNo) <= valueSecond;
                                                        }
                                                    }

                                                    return false;
                                                }
                                                ) != null);
                                        // Dictionary.Add throws if two kept entries share the same
                                        // display text in Item1. The catch then logs, and the list
                                        // is left unchanged.
                                        foreach ((string, object, string) comboItemTuple in comboItemWithGrp)
                                        {
                                            comboItem.Add(comboItemTuple.Item1, comboItemTuple.Item2);
                                        }

                                        // When no entry matches, break skips UpdateComboBoxItem,
                                        // so the current list is kept.
                                        if (comboItemWithGrp.Count == 0)
                                        {
                                            break;
                                        }
                                        parameterItem.UpdateComboBoxItem(comboItem);
                                    }
                                    else if (associationGroup.DstValueText != string.Empty)
                                    {
                                        // DstValueText holds the numeric value of the wanted
                                        // entry, as hex after a 0x prefix or as decimal. Hex text
                                        // that fails to parse leaves 0. Example: 0x0A looks for
                                        // the entry whose value is 10.
                                        double idx = 0;
                                        if (associationGroup.DstValueText.ToLower().Contains("0x"))
                                        {
                                            int.TryParse(associationGroup.DstValueText.Substring(2, associationGroup.DstValueText.Length - 2),
                                                 System.Globalization.NumberStyles.HexNumber, null, out int tempParser);
                                            idx = tempParser;
                                        }
                                        else
                                        {
                                            double.TryParse(associationGroup.DstValueText,
                                                out idx);
                                        }

                                        // Values are compared after a cast to double. With no
                                        // match, FirstOrDefault gives the default pair, whose Key
                                        // is null, and that null is assigned.
                                        KeyValuePair<string, object> kvp = parameterItem.ComboboxItem.Where(
                                            x => (double)x.Value == idx).FirstOrDefault();

                                        parameterItem.BufferValueText = kvp.Key;
                                    }
                                    else
                                    {
                                        // Force PropertyChanged all the time 
                                        bool valueReadOnly = parameterItem.IsReadOnly;
                                        parameterItem.IsReadOnly = !valueReadOnly;
                                        parameterItem.IsReadOnly = valueReadOnly;
                                    }
                                    break;
                                case AssociationControl.Show:
                                    parameterItem.IsReadOnly = true;
                                    break;
                                case AssociationControl.Enable:
                                    parameterItem.IsReadOnly = false;
                                    break;
                                case AssociationControl.Hide:
                                    parameterItem.IsHiddenParameter = true;
                                    break;
                                case AssociationControl.Normal:
                                    parameterItem.IsHiddenParameter = false;
                                    break;
                            }
                        }
                        else
                        {
                            switch (associationGroup.Control)
                            {
                                case AssociationControl.Value:
                                    if (associationGroup.DstValueText != string.Empty)
                                    {
                                        string bufferValue = associationGroup.DstValueText;
                                        // Hex DstValueText is converted through the type named by
                                        // ParameterType and then written back as decimal text.
                                        // Example: U8 0xFF becomes 255; S16 0xFFFF becomes -1,
                                        // because short.Parse reads hex as two's complement; Float
                                        // 0x3F800000 becomes 1. A ParameterType not listed leaves
                                        // convertValue at 0, and 0 is written.
                                        if (associationGroup.DstValueText.ToLower().Contains("0x"))
                                        {
                                            double convertValue = 0;
                                            string tempFlag = bufferValue.Substring(2, bufferValue.Length - 2);
                                            switch (parameterItem.ParameterType)
                                            {
                                                case ParameterType.S32:
                                                    convertValue = long.Parse(tempFlag,
                                                        System.Globalization.NumberStyles.HexNumber);
                                                    break;
                                                case ParameterType.U8:
                                                    convertValue = byte.Parse(tempFlag,
                                                        System.Globalization.NumberStyles.HexNumber);
                                                    break;
                                                case ParameterType.S16:
                                                    convertValue = short.Parse(tempFlag,
                                                        System.Globalization.NumberStyles.HexNumber);
                                                    break;
                                                case ParameterType.U16:
                                                    convertValue = ushort.Parse(tempFlag,
                                                        System.Globalization.NumberStyles.HexNumber);
                                                    break;
                                                case ParameterType.Int32_W:
                                                    convertValue = int.Parse(tempFlag,
                                                        System.Globalization.NumberStyles.HexNumber);
                                                    break;
                                                case ParameterType.U32: //IP
                                                    convertValue = uint.Parse(tempFlag,
                                                        System.Globalization.NumberStyles.HexNumber);
                                                    break;
                                                case ParameterType.Float:
                                                    convertValue = ConvertHexStringToFloat(tempFlag);
                                                    break;
                                                case ParameterType.Fl64:
                                                    convertValue = ConvertHexStringToDouble(tempFlag);
                                                    break;

                                            }
                                            // double.ToString uses the current culture, so a
                                            // fractional result comes out with that culture's
                                            // decimal separator.
                                            bufferValue = convertValue.ToString();
                                        }
                                        parameterItem.BufferValueText = bufferValue;
                                    }
                                    else
                                    {
                                        // Force PropertyChanged all the time 
                                        bool valueReadOnly = parameterItem.IsReadOnly;
                                        parameterItem.IsReadOnly = !valueReadOnly;
                                        parameterItem.IsReadOnly = valueReadOnly;
                                    }
                                    break;
                                case AssociationControl.Show:
                                    parameterItem.IsReadOnly = true;
                                    break;
                                case AssociationControl.Enable:
                                    parameterItem.IsReadOnly = false;
                                    break;
                                case AssociationControl.Hide:
                                    parameterItem.IsHiddenParameter = true;
                                    break;
                                case AssociationControl.Normal:
                                    parameterItem.IsHiddenParameter = false;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }
        }

        #region ConvertHexStringToFloat
        private static float ConvertHexStringToFloat(string inHexString)
        {
            string hexString = inHexString;

            // Reads the text two hex digits at a time into bytes, most significant first, then
            // reverses them so BitConverter on a little-endian machine sees the bits in that
            // order. Example: 3F800000 gives 3F 80 00 00, reversed to 00 00 80 3F, which decodes
            // to 1.0f. ToSingle reads the first four bytes, so with longer text only its last
            // eight digits count; fewer than eight digits leave too few bytes, and the throw is
            // logged by the caller's catch.
            byte[] b = Enumerable.Range(0, hexString.Length).Where(x => 0 == x % 2).Select(x => Convert.ToByte(hexString.Substring(x, 2), 16)).ToArray();
            Array.Reverse(b);
            return BitConverter.ToSingle(b, 0);
        }
        #endregion ConvertHexStringToFloat

        #region ConvertHexStringToDouble

        private static double ConvertHexStringToDouble(string inHexString)
        {
            string hexString = inHexString;

            byte[] b = Enumerable.Range(0, hexString.Length).Where(x => 0 == x % 2).Select(x => Convert.ToByte(hexString.Substring(x, 2), 16)).ToArray();
            Array.Reverse(b);
            return BitConverter.ToDouble(b, 0);
        }
        #endregion ConvertHexStringToDouble
        #endregion UpdateParameterByAssociControl

        #region NeedUpdateByOtherAssociWithSameDstAndControl
        private static bool NeedUpdateByOtherAssociWithSameDstAndControl(
            IAssociationItem srcAssociationItem,
            AssociationControl srcAssociationControl,
            IParameterItem srcParameterItem,
            IParametersUnit parameterSetting)
        {
            // Goes through the other parameters of the unit. For each of their association groups
            // that targets the same destination with the same control, as judged by
            // IsSameDstAndControl, it evaluates that group's condition against that parameter. The
            // result starts at true, and each evaluation is ORed into it.
            bool needUpdate = true;
            try
            {
                if (null != srcAssociationItem
                    && null != parameterSetting)
                {
                    // The unit's own GetAllParameters is called with the unit as its argument.
                    // Items are compared by reference, so only the exact source object is
                    // excluded.
                    var allDstParameterItems = parameterSetting.GetAllParameters(parameterSetting);
                    foreach (IParameterItem dstParameterItem in allDstParameterItems)
                    {
                        if (dstParameterItem != srcParameterItem)
                        {
                            var assocations = dstParameterItem.AssociationItemsList;
                            foreach (IAssociationGroup otherAssociationGroup in assocations)
                            {
                                //找出有相同的DstGroupNo && DstParamNo
                                if (IsSameDstAndControl(srcAssociationItem, srcAssociationControl, otherAssociationGroup))
                                {
                                    needUpdate |= NeedUpdateParameterByAssociCondition(otherAssociationGroup, dstParameterItem);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (null == srcAssociationItem)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "srcAssociationItem is null");
                    }
                    if (null == parameterSetting)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "parameterSetting is null");
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return needUpdate;
        }

        #region IsSameDstAndControl
        private static bool IsSameDstAndControl(
            IAssociationItem srcAssociationItem,
            AssociationControl srcAssociationControl,
            IAssociationGroup otherAssociationGroup)
        {
            bool isSame = false;
            try
            {
                if (null != srcAssociationItem
                    && null != otherAssociationGroup
                    && null != otherAssociationGroup.AssociationItemsList
                    && 0 < otherAssociationGroup.AssociationItemsList.Count)
                {
                    foreach (IAssociationItem associationItem in otherAssociationGroup.AssociationItemsList)
                    {
                        // True when at least one item of the other group names the same bit, group
                        // and parameter as srcAssociationItem, and the other group's Control
                        // equals srcAssociationControl. The loop does not stop at the first match.
                        // An empty item list returns false without a log.
                        if (srcAssociationItem.DstBitNo == associationItem.DstBitNo &&
                            srcAssociationItem.DstGroupNo == associationItem.DstGroupNo &&
                            srcAssociationItem.DstParamNo == associationItem.DstParamNo &&
                            srcAssociationControl == otherAssociationGroup.Control
                            )
                        {
                            isSame = true;
                        }
                    }
                }
                else
                {
                    if (null == srcAssociationItem)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "srcAssociationItem is null");
                    }
                    if (null == otherAssociationGroup)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "otherAssociationGroup is null");
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", e);
            }

            return isSame;
        }
        #endregion IsSameDstAndControl
        #endregion NeedUpdateByOtherAssociWithSameDstAndControl
        #endregion UpdateParameterSettingByAssocitionItem
        #endregion ParameterItem
        #endregion Action

        #region ParamItemVerify
        /// <summary>
        /// 驗證修改的參數值是否符合ddf限制
        /// </summary>
        /// <param name="targetParameter"></param>
        /// <param name="inValueText"></param>
        /// <returns>是否符合</returns>
        public static bool VerifyValueTextToTarget(IParameterItem targetParameter, string inValueText)
        {

            // Returns false at the first rule the candidate text breaks, and true otherwise.
            // Unlike the helpers above it has no try/catch, so a null targetParameter, null texts
            // or limit texts that cannot be parsed throw to the caller.
            string strMaximumText = targetParameter.MaximumText;
            string strMinimumText = targetParameter.MinimumText;
            string strBufferValueText = inValueText;
            double doubleBufferValue = 0.0;
            double doubleMaximumValue = 0.0;
            double doubleMinimumValue = 0.0;
            // Numeric field types, including Section and the integer-string types, go through
            // format rules and then a range check against MaximumText and MinimumText.
            if (targetParameter.FieldType == FieldType.Int8 ||
                targetParameter.FieldType == FieldType.Int16 ||
                targetParameter.FieldType == FieldType.Int24 ||
                targetParameter.FieldType == FieldType.Int32 ||
                targetParameter.FieldType == FieldType.Int64 ||
                targetParameter.FieldType == FieldType.Int16_B ||
                targetParameter.FieldType == FieldType.Int32_B ||
                targetParameter.FieldType == FieldType.Int32_W ||
                targetParameter.FieldType == FieldType.Section ||
                targetParameter.FieldType == FieldType.UIntegerString ||
                targetParameter.FieldType == FieldType.IntegerString ||
                targetParameter.FieldType == FieldType.Float ||
                targetParameter.FieldType == FieldType.Double ||
                targetParameter.FieldType == FieldType.Decimal ||
                targetParameter.FieldType == FieldType.Hid_Float ||
                targetParameter.FieldType == FieldType.Hid_Double
                )
            {
                double tryParseResult;
                string tempText = string.Empty;
                // Text without an X in either case is treated as decimal; text containing one goes
                // to the hex branch below.
                if (-1 == strBufferValueText.ToUpper().IndexOf('X'))
                {
                    // Refuses text that ends in the decimal separator, such as 12. when the
                    // separator is a dot. Empty or blank text is refused here too, because IndexOf
                    // then returns -1, which equals the trimmed length minus one.
                    if (strBufferValueText.Trim().ToUpper().IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) == strBufferValueText.Trim().Length - 1)
                    {
                        return false;
                    }

                    // tempText is the input with its decimal separators removed, so 12.5 becomes
                    // 125.
                    if (strBufferValueText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator))
                    {
                        foreach (string splitItem in strBufferValueText.Split(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator.ToCharArray()))
                        {
                            tempText += splitItem;
                        }
                    }
                    else
                    {
                        tempText = strBufferValueText;
                    }

                    //負號要分開，否則負號會造成失敗。
                    if (strBufferValueText.Contains('-'))
                    {
                        // Rebuilds tempText from the original input with only the minus signs
                        // removed, putting any separator back; -12.5 becomes 12.5 for the TryParse
                        // below.
                        string[] array = strBufferValueText.Split('-');
                        string tempArray = string.Empty;
                        foreach (string splitItem in array)
                        {
                            tempArray += splitItem;
                        }
                        tempText = tempArray;
                    }

                    //數值轉成功: 1.整數型(tempText為""會造成不通過, 因此要先判斷, 整數型""沒必要通過,應該是要防止"." 2.浮點數(弱型別1.1.=true) 
                    if (!double.TryParse(tempText, out tryParseResult) &&
                        strBufferValueText.ToString() != UIFrameworkManager.LanguageManager.CurrentDecimalSeparator &&
                        strBufferValueText.ToString() != "-")
                    {
                        // Text that fails to parse is refused here. An empty tempText returns at
                        // the first test and any other text at the second, since no minus sign is
                        // left in tempText by this point.
                        if (string.Empty == tempText)
                        {
                            return false;
                        }

                        if (!tempText.Contains("-"))
                        {
                            return false;
                        }
                    }
                    else if (IsDecimalsNumber(targetParameter) &&
                        strBufferValueText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) &&
                        ((strBufferValueText.Length - strBufferValueText.IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator)) != (targetParameter.MaximumText.Length - targetParameter.MaximumText.IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator)) ||
                        strBufferValueText.IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) == 0) &&
                        !IsPrecisionDecimalsNumber(targetParameter))
                    {
                        // Reached for a Float-style decimal (decimal, but not Double or Decimal)
                        // whose separator sits at a different distance from the end than in
                        // MaximumText, or at the start. Example: MaximumText 100.00 gives 3
                        // (length 6 minus index 3); 12.50 also gives 3 and passes, while 12.5
                        // gives 2 and .50 starts with the separator, so both are refused.
                        return false;
                    }
                    else if (!IsDecimalsNumber(targetParameter)
                        && strBufferValueText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator)
                        && !IsPrecisionDecimalsNumber(targetParameter)
                        || (strBufferValueText.ToString() == UIFrameworkManager.LanguageManager.CurrentDecimalSeparator
                        || (IsDecimalsNumber(targetParameter)
                        && !strBufferValueText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator)
                        && !IsPrecisionDecimalsNumber(targetParameter)))
                        )
                    {
                        // Refused here: a separator in an integer type, the separator on its own,
                        // or a Float-style decimal typed without a separator. Example: with
                        // MaximumText 100.00, 12 is refused for a Float item but passes for a
                        // Double item, since precision types skip both separator rules.
                        return false;
                    }
                    else if ((!targetParameter.MinimumText.Contains('-') &&
                        !targetParameter.MaximumText.Contains('-') &&
                        strBufferValueText.Contains('-')) || strBufferValueText.ToString() == "-" ||
                        (strBufferValueText.Contains('-') && strBufferValueText.IndexOf('-') == strBufferValueText.Length - 1))
                    {
                        // A minus sign is refused when neither limit text contains one, and a bare
                        // minus or a trailing one is refused too. Example: limits 0 and 100 refuse
                        // -5, while limits -10 and 10 accept -5 but refuse 5-.
                        return false;
                    }
                    else
                    {
                        doubleBufferValue = Convert.ToDouble(strBufferValueText);
                        doubleMaximumValue = Convert.ToDouble(strMaximumText);
                        doubleMinimumValue = Convert.ToDouble(strMinimumText);
                    }
                }
                else
                {
                    // Hex text containing '@' skips the parsing below, so the three values stay 0
                    // for the range check.
                    if (strBufferValueText.Contains('@'))
                    {
                        string[] array = strBufferValueText.Split('@');
                        string tempArray = string.Empty;
                        foreach (string splitItem in array)
                        {
                            tempArray += splitItem;
                        }
                        tempText = tempArray;
                    }
                    else
                    {
                        // A lowercase x in the input is allowed only when DefaultValueText
                        // contains one too. The test is case-sensitive, so an uppercase X is not
                        // checked by it.
                        if (strBufferValueText.Contains('x') && (!targetParameter.DefaultValueText.Contains('x')))
                        {
                            return false;
                        }
                        // The count of characters from the x to the end has to match
                        // MaximumText's. Example: MaximumText 0x00FF gives 5; 0x00A0 also gives 5
                        // and passes, while 0xA0 gives 3 and is refused.
                        if (targetParameter.DefaultValueText.Contains("x") && strBufferValueText.Contains("x") && strBufferValueText.Length - strBufferValueText.IndexOf('x') != targetParameter.MaximumText.Length - targetParameter.MaximumText.IndexOf('x'))
                        {
                            return false;
                        }
                        if (strBufferValueText.Length >= 2 && strMaximumText.Length >= 2 && strMinimumText.Length >= 2)
                        {
                            // Digits are parsed after the first two characters of each text are
                            // skipped, so the prefix is taken to sit at the start. Texts shorter
                            // than two characters skip parsing and keep 0.
                            doubleBufferValue = long.Parse(strBufferValueText.Substring(2, strBufferValueText.Length - 2), System.Globalization.NumberStyles.HexNumber);
                            doubleMaximumValue = long.Parse(strMaximumText.Substring(2, strMaximumText.Length - 2), System.Globalization.NumberStyles.HexNumber);
                            doubleMinimumValue = long.Parse(strMinimumText.Substring(2, strMinimumText.Length - 2), System.Globalization.NumberStyles.HexNumber);
                            // The input has to be exactly as long as MaximumText, so 0x00A0
                            // against 0x00FF passes this test.
                            if (strBufferValueText.Length != strMaximumText.Length)
                            {
                                return false;
                            }
                        }
                    }
                }

                //檢查是否有超出範圍
                if (!string.IsNullOrEmpty(ValidateService.CheckValueRange(doubleBufferValue, doubleMaximumValue, doubleMinimumValue)))
                {
                    // Example: hex 0x00A0 gives 160, which lies between 0x0000 and 0x00FF and
                    // passes; decimal 150 against limits 0 and 100 is refused here.
                    return false;
                }

            }
            else if (targetParameter.FieldType == FieldType.AnyString
                || targetParameter.FieldType == FieldType.Any
                || targetParameter.FieldType == FieldType.Password
                || targetParameter.FieldType == FieldType.PasswordVerify
                || targetParameter.FieldType == FieldType.HiddenString
                || targetParameter.FieldType == FieldType.HiddenString_Dec
                || targetParameter.FieldType == FieldType.Hid_String_64)
            {
                // String-like types are checked by length. With MinimumText 1 and MaximumText 8,
                // abc (length 3) passes and an empty text (length 0) is refused.
                doubleBufferValue = Convert.ToDouble(strBufferValueText.Length);
                doubleMaximumValue = Convert.ToDouble(strMaximumText);
                doubleMinimumValue = Convert.ToDouble(strMinimumText);

                if (!string.IsNullOrEmpty(ValidateService.CheckValueRange(doubleBufferValue, doubleMaximumValue, doubleMinimumValue)))
                {
                    return false;
                }
            }
            else if (targetParameter.FieldType == FieldType.Enum8
                || targetParameter.FieldType == FieldType.Enum16_B
                || targetParameter.FieldType == FieldType.Enum32_B
                || targetParameter.FieldType == FieldType.EnumString
                || targetParameter.FieldType == FieldType.Hid_EnumString)
            {
                bool isHaveEnum = false;
                // The text must match a ComboboxItem key exactly, which is the display text rather
                // than the numeric value; a null ComboboxItem refuses every text.
                if ((null != targetParameter.ComboboxItem) && targetParameter.ComboboxItem.ContainsKey(strBufferValueText))
                {
                    isHaveEnum = true;
                }
                else
                {
                    isHaveEnum = false;
                }

                if (false == isHaveEnum)
                {
                    return false;
                }
            }
            else if (targetParameter.FieldType == FieldType.IPAddress
                || targetParameter.FieldType == FieldType.IP_Class_C
                || targetParameter.FieldType == FieldType.IP_Class_B)
            {
                if (string.IsNullOrEmpty(strBufferValueText))
                {
                    return false;
                }
                else
                {
                    IPAddress ipAddress;
                    // Both the regex and IPAddress.TryParse must accept the text. The regex
                    // demands four dotted decimal parts from 0 to 255, allowing leading zeros up
                    // to three digits, which rules out forms TryParse accepts, such as a bare 10
                    // or IPv6 text.
                    bool bstrIP = System.Text.RegularExpressions.Regex.IsMatch(strBufferValueText, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
                    if (IPAddress.TryParse(strBufferValueText, out ipAddress) && bstrIP)
                    {
                        byte[] bytes1 = ipAddress.GetAddressBytes();
                        Array.Reverse(bytes1);
                        doubleBufferValue = BitConverter.ToUInt32(bytes1, 0);

                        byte[] bytes2 = IPAddress.Parse(strMaximumText).GetAddressBytes();
                        Array.Reverse(bytes2);
                        doubleMaximumValue = BitConverter.ToUInt32(bytes2, 0);

                        byte[] bytes3 = IPAddress.Parse(strMinimumText).GetAddressBytes();
                        Array.Reverse(bytes3);
                        doubleMinimumValue = BitConverter.ToUInt32(bytes3, 0);

                        if (!string.IsNullOrEmpty(ValidateService.CheckValueRange(doubleBufferValue, doubleMaximumValue, doubleMinimumValue)))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Field types not covered by any branch, such as Boolean, are accepted without checks.
            return true;
        }
        #endregion ParamItemVerify
        #endregion Action
        #endregion Control

        #region Log
        /// <summary>
        /// 寫入Error Log
        /// </summary>
        /// <param name="needWriteToLogFile">是否要寫入Log檔案</param>
        /// <param name="needWriteToDebug">是否要輸出VS的Debug欄位</param>
        /// <param name="ownTitle">Title標題,用此參數來做出Error Log所屬的來源類別</param>
        /// <param name="otherMessage">其他訊息,預設為空字串""</param>
        /// <param name="ex">Exception變數</param>
        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            StackTrace st = new StackTrace();
            // Frame 1 of a fresh StackTrace is the direct caller, so the message names the method
            // that called this one, not WriteErrorLogMessage itself.
            System.Reflection.MethodBase methodBase = st.GetFrame(1).GetMethod();
            string className = methodBase.ReflectedType.Name;
            string methodName = methodBase.Name;
            // Example: a null groups in GetGroupbyName produces
            // [ParameterSetting]ParametersUnitLib/GetGroupbyName: groups is null. With an empty
            // otherMessage the text ends after the colon and space.
            string exceptionMessage = ownTitle + className + "/" + methodName + ": " + otherMessage;

            // When an exception is given it goes to LogService.Error alongside the text. With
            // needWriteToLogFile false, this method writes nothing in either branch.
            if (null == ex)
            {
                if (true == needWriteToLogFile)
                {
                    LogService.Error(exceptionMessage);
                }
            }
            else
            {
                if (true == needWriteToLogFile)
                {
                    LogService.Error(exceptionMessage, ex);
                }
            }
        }
        #endregion Log
    }
}
