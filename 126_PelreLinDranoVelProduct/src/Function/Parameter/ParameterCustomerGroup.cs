/*
 * Keeps the ordered, duplicate-free list of parameter items that belong to one named, user-made
 * group, and raises CollectionChanged for each single item added or removed. Items are added
 * directly, or resolved through the IParametersUnit from ids (XML, project data) or hex addresses
 * (CSV tuples, Param XML nodes); each of those load paths adds through AddParameterItem. Name also
 * serves as DisplayName and Id. Most public methods catch exceptions and log them through
 * ParametersUnitLib instead of throwing. After Dispose the list and unit are null, so later adds,
 * gets and removes only log.
 */
namespace PelreLin.DranoVel.Product.Function.Parameter
{
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.SignalIO;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// 客戶參數群組
    /// </summary>
    public class ParameterCustomerGroup : NotifyPropertyChangedModel, IParameterCustomerGroup
    {
        /// <summary>
        /// AppendXml writes one element with this name per item and ParserXml reads the same name
        /// back, so both sides must change together.
        /// </summary>
        public const string PARAMETER_NODE_NAME = "Parameter";

        private IParametersUnit parametersUnit;
        /// <summary>
        /// List order is the group order that GetParameterItem, InsertParameterItem and
        /// RemoveParameterItemAt index into.
        /// </summary>
        private List<IParameterItem> parameterList = new List<IParameterItem>();
        /// <summary>
        /// Keeps the cleanup in Dispose(bool) to a single run, so the finalizer after an explicit
        /// Dispose() does nothing.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// 客戶參數群組
        /// </summary>
        /// <param name="parametersUnit">參數選擇小幫手</param>
        /// <param name="name">群組名稱</param>
        public ParameterCustomerGroup(IParametersUnit parametersUnit, string name)
        {
            this.parametersUnit = parametersUnit;
            this.Name = name;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #region Public Property

        public string DisplayName
        {
            get { return this.Name; }
        }

        public string Name
        {
            get
            {
                return this.GetProperty(() => this.Name);
            }

            set
            {
                this.SetProperty(() => this.Name, value);
                // DisplayName and Id are read from Name, so bindings to them hear of a rename only
                // through these explicit notifications.
                this.RaisePropertyChanged(() => this.DisplayName);
                this.RaisePropertyChanged(() => this.Id);
            }
        }

        public string Id
        {
            get { return this.Name; }
        }

        public IParameterItem[] Parameters
        {
            // ToArray builds a new array on each call, so changing the returned array does not
            // change the group.
            get { return this.parameterList.ToArray(); }
        }

        public short Attribute
        {
            get { return 0; }
        }

        /// <summary>
        /// 是否為隱藏參數群組
        /// </summary>
        public bool IsHiddenParameterGroup
        {
            get { return false; }
        }

        /// <summary>
        ///  是否為準隱藏參數群組
        /// </summary>
        public bool IsHalfHiddenParameterGroup { get { return false; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Finalizes an instance of the <see cref="ParameterCustomerGroup" /> class.
        /// </summary>
        ~ParameterCustomerGroup()
        {
            // Dispose(bool) ignores its flag, so the finalizer does the same field clearing as
            // Dispose().
            this.Dispose(false);
        }

        #endregion

        #region Interface

        #region Protected

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                // Going through the Name setter still raises change notifications for Name,
                // DisplayName and Id; CollectionChanged is cleared afterwards, and no Remove
                // notifications are raised for the dropped items.
                this.Name = null;
                this.parameterList = null;
                this.parametersUnit = null;
                this.CollectionChanged = null;
                this.disposedValue = true;
            }
        }

        #endregion

        #region Public

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// 新增一個參數
        /// </summary>
        public void AddParameterItem(IParameterItem parameterItem)
        {
            try
            {
                if (parameterItem != null && this.parameterList != null)
                {
                    // Duplicates are judged by Equals and skipped without a log or an event, so
                    // adding the same item twice leaves one entry and one Add notification.
                    if (!this.parameterList.Exists(s => s.Equals(parameterItem)))
                    {
                        this.parameterList.Add(parameterItem);

                        this.OnParameterItemAdded(parameterItem);
                    }
                }
                else
                {
                    // Each cause is checked on its own, so when both are null both messages are
                    // logged.
                    if (parameterItem == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterItem is null");
                    }

                    if (this.parameterList == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterList is null");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// 依據index取得parameter
        /// </summary>
        public IParameterItem GetParameterItem(int index)
        {
            IParameterItem targetParameter = null;

            try
            {
                // An empty list returns null without a log; an index outside 0..Count-1 throws
                // ArgumentOutOfRangeException, which is caught and logged, and null is returned,
                // e.g. index 5 on a three-item list.
                if (this.parameterList != null && this.parameterList.Count > 0)
                {
                    targetParameter = this.parameterList[index];
                }
                else if (this.parameterList == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterList is null");
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }

            return targetParameter;
        }

        /// <summary>
        /// 插入一個參數
        /// </summary>
        public void InsertParameterItem(int index, IParameterItem parameterItem)
        {
            try
            {
                if (parameterItem != null && this.parameterList != null)
                {
                    // The duplicate check runs before Insert, so a duplicate is skipped even with
                    // an invalid index.
                    if (!this.parameterList.Exists(s => s.Equals(parameterItem)))
                    {
                        // Valid indexes are 0..Count; outside that Insert throws, the catch logs
                        // it, and no item is added or announced.
                        this.parameterList.Insert(index, parameterItem);

                        this.OnParameterItemAdded(parameterItem);
                    }
                }
                else
                {
                    if (parameterItem == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterItem is null");
                    }

                    if (this.parameterList == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterList is null");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// 依據傳入的parameter移除參數
        /// </summary>
        /// <param name="parameterItem">通道參數結構</param>
        public void RemoveParameterItem(IParameterItem parameterItem)
        {
            try
            {
                // An empty list, or an item not in the list, ends here silently: neither case
                // logs.
                if (parameterItem != null && this.parameterList != null && this.parameterList.Count > 0)
                {
                    if (this.parameterList.Exists(s => s.Equals(parameterItem)))
                    {
                        // Remove drops the first entry equal by Equals, matching the Exists test
                        // above; with no duplicates that is the only one.
                        this.parameterList.Remove(parameterItem);

                        this.OnParameterItemRemoved(parameterItem);
                    }
                }
                else
                {
                    if (parameterItem == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterItem is null");
                    }

                    if (this.parameterList == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterList is null");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// 依據index移除容器內通道參數結構
        /// </summary>
        public void RemoveParameterItemAt(int index)
        {
            try
            {
                if (this.parameterList != null && this.parameterList.Count > 0)
                {
                    // ElementAt throws for an index outside 0..Count-1, which this method's catch
                    // logs; a valid index goes through RemoveParameterItem, so the usual Remove
                    // notification is raised.
                    var para = this.parameterList.ElementAt(index);

                    this.RemoveParameterItem(para);
                }
                else if (this.parameterList == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterList is null");
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// 移除目前容器內的所有通道結構
        /// </summary>
        public void ClearParameterList()
        {
            // Unlike the add and remove methods, this raises no CollectionChanged notification.
            this.parameterList?.Clear();
        }

        public virtual void AppendXml(XElement source)
        {
            try
            {
                // Each non-null item becomes a child element carrying only its Id, in list order;
                // items Id A and B give two Parameter children, A then B. An empty list writes and
                // logs nothing.
                if (source != null && this.parameterList.Count > 0)
                {
                    foreach (var parameterItem in this.parameterList)
                    {
                        if (parameterItem != null)
                        {
                            var parameterNode = new XElement(PARAMETER_NODE_NAME, new XAttribute("Id", parameterItem.Id));

                            source.Add(parameterNode);
                        }
                        else
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameter is null");
                        }
                    }
                }
                else
                {
                    if (source == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        public virtual void ParserXml(XElement source)
        {
            try
            {
                if (source != null)
                {
                    // Descendants searches the whole subtree, so Parameter elements nested at any
                    // depth under source are read.
                    var paraNodes = source.Descendants(PARAMETER_NODE_NAME);

                    if (paraNodes != null && paraNodes.Count() > 0 && this.parametersUnit != null)
                    {
                        foreach (var nod in paraNodes)
                        {
                            // A node without an Id attribute throws here; the catch logs it, items
                            // added from earlier nodes stay, and later nodes are skipped.
                            var paraId = nod.Attribute("Id").Value;

                            // If the lookup returns null, AddParameterItem logs it and the loop
                            // moves on to the next node.
                            var itm = this.parametersUnit.GetParameterById(paraId);

                            this.AddParameterItem(itm);
                        }
                    }
                    else
                    {
                        if (paraNodes == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "paraNodes is null");
                        }

                        if (this.parametersUnit == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
                        }
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        public virtual void Load(Project_CustomerParameterGroup parameterCustomerGroup)
        {
            // This method has no try/catch, so a null argument, a null ParameterList or a null
            // unit throws to the caller instead of being logged.
            if (parameterCustomerGroup.ParameterList.Any())
            {
                foreach (var param in parameterCustomerGroup.ParameterList)
                {
                    var paraItem = this.parametersUnit.GetParameterById(param.Id);

                    if (paraItem != null)
                    {
                        this.AddParameterItem(paraItem);
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "para is null");
                    }
                }
            }
        }

        /// <summary>
        /// 解析客戶參數CSV檔
        /// </summary>
        /// <param name="group">groupName, key_Address, (groupName, paraName, Attribute)</param>
        public void ParserCsv(KeyValuePair<string, Dictionary<string, System.Tuple<string, string, bool>>> group)
        {
            try
            {
                if (this.parametersUnit != null)
                {
                    // A null dictionary is passed over without a log.
                    if (group.Value != null)
                    {
                        foreach (var param in group.Value)
                        {
                            // The key is read as hex after every "H" is removed: "1A2BH" becomes
                            // "1A2B", which is 6699.
                            int numberBase = 16;

                            // A key that is not valid hex throws FormatException; the catch logs
                            // it and skips the remaining keys, while keys already added stay.
                            int address = Convert.ToInt32(param.Key.Replace("H", ""), numberBase);

                            var paraItem = this.parametersUnit.GetParameterByAddress(address);

                            if (paraItem != null)
                            {
                                // The flag from the tuple's third item is set on the shared item
                                // before the duplicate check, so it is updated even when the item
                                // is already in the group.
                                paraItem.IsSelectedParameter = param.Value.Item3;

                                this.AddParameterItem(paraItem);
                            }
                            else
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "para is null");
                            }
                        }
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// 解析客戶參數CSV檔
        /// </summary>
        /// <param name="source">Element="Param", Attribute:Address</param>
        public void ParserCsv(XElement source)
        {
            try
            {
                var paraNodes = source?.Descendants("Param");

                // If source is null, paraNodes is null and this loop throws. The catch logs it.
                // Any failure also skips every remaining Param node, while nodes added before it
                // stay in the group.
                foreach (var paraNode in paraNodes)
                {
                    if (paraNode.Attribute("Address") != null)
                    {
                        // Both marker forms give the same number: "0x1F" and "1FH" each become
                        // "1F", which is 31.
                        string add = "";

                        // "0x" is tested first and the test is case-sensitive, so only these exact
                        // markers are stripped.
                        if (paraNode.Attribute("Address").Value.Contains("0x"))
                        {
                            add = paraNode.Attribute("Address").Value.Replace("0x", "");
                        }
                        else if (paraNode.Attribute("Address").Value.Contains("H"))
                        {
                            add = paraNode.Attribute("Address").Value.Replace("H", "");
                        }

                        int numberBase = 16;

                        int To_DeciaValue = Convert.ToInt32(add, numberBase);

                        // No check for a null parametersUnit is made here; that throws, and the
                        // catch below logs it.
                        var targParameter = this.parametersUnit.GetParameterByAddress(To_DeciaValue);

                        // A null lookup result goes to AddParameterItem, which logs it and adds
                        // nothing.
                        this.AddParameterItem(targParameter);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        #endregion

        #endregion

        #region 方法

        /// <summary>
        /// Event: OnParameterItemAdded
        /// </summary>
        /// <param name="parameterItem">parameter</param>
        private void OnParameterItemAdded(IParameterItem parameterItem)
        {
            try
            {
                // The list has already changed when this fires; an exception thrown by a handler
                // is caught and logged here, so the add still stands.
                this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<IParameterItem> { parameterItem }));
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Event: OnParameterItemRemoved
        /// </summary>
        /// <param name="parameterItem">parameter</param>
        private void OnParameterItemRemoved(IParameterItem parameterItem)
        {
            try
            {
                // The Remove arguments carry the removed item but no index, so a listener cannot
                // tell from the event which position it held.
                this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<IParameterItem> { parameterItem }));
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        #endregion
    }
}
