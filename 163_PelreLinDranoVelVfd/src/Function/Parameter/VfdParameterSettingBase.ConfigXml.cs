/*
 * Loads VFD parameter definitions from configuration, saved-file and DDF XML into this unit's
 * group list `_groups` and its name-keyed dictionary `totalParameter`. `ParserConfigXml` fills
 * caller-supplied containers in place and then rebuilds the user-selected group.
 * `UpdateParamsByParserConfigXml` builds new containers and swaps them in only on success.
 * `ReadParamsByParserSavedFile` writes saved values into parameters that already exist.
 * `ReloadParserDdfXml` updates the existing parameter objects from a cached or freshly read DDF
 * while keeping their ranges and attributes. Each path ends by reloading the view model on the UI
 * thread when a parameter setting view with that view model is attached.
 */
namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    using PelreLin.DranoVel.ErrorCodeDefinition;
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.Product.Function.Parameter;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Xml.Linq;

    /// <summary>
    /// 參數設定介面
    /// </summary>
    public abstract partial class VfdParameterSettingBase : VfdNodeBase, IVfdParameterSetting, IDisposable, IParametersUnit, INotifyPropertyChanged
    {
        /// <summary>
        /// ParserConfigXml
        /// </summary>
        /// <param name="groups">Groups</param>
        /// <param name="totalParameter">totalParameter</param>
        /// <param name="configuationsXml">configuationsXml</param>
        private void ParserConfigXml(List<VfdParameterGroup> groups, Dictionary<string, IParameterItem[]> totalParameter, XElement configuationsXml)
        {
            // The work runs in four stages: build one group per ParameterGroup node, index them by
            // name, notify listeners, then copy parameters flagged as selected into
            // SelectedParameterGroup. Any exception is logged by the catch below and ends the work
            // at that point, so the containers may be left partly filled.
            try
            {
                // All three arguments must be non-null. Otherwise nothing is changed and each null
                // argument is logged separately in the else branch.
                if (groups != null && totalParameter != null && configuationsXml != null)
                {
                    System.Collections.Generic.IEnumerable<XElement> xmlGroupNodes = configuationsXml?.Descendants("ParameterGroup");
                    // The containers are cleared only when at least one ParameterGroup node
                    // exists. An XML without group nodes leaves the current groups and parameters
                    // untouched.
                    if (xmlGroupNodes != null && xmlGroupNodes.Count() > 0)
                    {
                        //清除現有的數值容器
                        groups.Clear();
                        // Both containers belong to the caller and are emptied in place, so any
                        // other holder of the same list or dictionary sees the change.
                        totalParameter.Clear();

                        //依照XML建立Parameter Object、Parameter Group Object以及Parameter的對應關係
                        foreach (XElement grouptXml in xmlGroupNodes)
                        {
                            // Descendants also finds ParameterGroup nodes nested at any depth, so
                            // nested groups become entries of the same flat list.
                            VfdParameterGroup vfdGroup = new VfdParameterGroup(grouptXml);
                            int index = 0;
                            // int.TryParse with default styles also accepts a leading sign or
                            // space, so an ending such as "-1" or " 7" counts as two digits and is
                            // cut off as well.
                            string checkGroupName = vfdGroup.Name.Trim();
                            // A name shorter than two characters is kept as it is. Two trailing
                            // digits are cut off, so "Motor 01" becomes "Motor", unless another
                            // group already has that name.
                            if (checkGroupName.Length >= 2 && int.TryParse(checkGroupName.Substring(checkGroupName.Length - 2), out index)
                                && !groups.Any(g => g.Name == checkGroupName.Substring(0, checkGroupName.Length - 2).Trim()))
                            {
                                // After the digits are cut, the name differs from the groups added
                                // so far, so the Add into totalParameter below finds no duplicate
                                // key for it.
                                checkGroupName = checkGroupName.Substring(0, checkGroupName.Length - 2);
                                vfdGroup.Name = checkGroupName.Trim();
                            }

                            groups.Add(vfdGroup);
                            // Removing the handler before adding it keeps exactly one subscription
                            // of this handler on the group.
                            vfdGroup.OnDataChanged -= VfdParameterGroup_OnDataChanged;
                            vfdGroup.OnDataChanged += VfdParameterGroup_OnDataChanged;
                        }

                        if (groups.Count() > 0)
                        {
                            // Dictionary.Add throws on a repeated group name. The catch then logs
                            // it, and totalParameter keeps only the names added before the repeat.
                            foreach (VfdParameterGroup item in groups)
                            {
                                //產生可用的參數，並加入至IParameterUnit的參數容器
                                totalParameter.Add(item.Name, item.Parameters);
                            }

                            //當參數容器異動時，通知參數設定View做異動
                            InvokeParametersListChanged();

                            //依照Trace過的設定訂出User setting群組的參數
                            foreach (var parameters in totalParameter.Values)
                            {
                                // Parameters are copied into SelectedParameterGroup as they are,
                                // not as copies, so it shares objects with the groups in
                                // totalParameter.
                                foreach (var parameter in parameters)
                                {
                                    VfdParameter _vfdParam = parameter as VfdParameter;
                                    if (_vfdParam != null && _vfdParam.IsSelectedParameter)
                                    {
                                        // Duplicates are detected by Address, not by Id. With
                                        // parameters at addresses 0x0100 and 0x0100 both selected,
                                        // only the first one reached is added. The same holds for
                                        // parameters already in the group before this call.
                                        bool isAddToGroup = false;

                                        //使用者設定群組已有相同定址的參數時，不再重複新增
                                        foreach (var iParameter in SelectedParameterGroup.Parameters)
                                        {
                                            VfdParameter vfdParam = iParameter as VfdParameter;
                                            if (vfdParam != null && vfdParam.Address == _vfdParam.Address)
                                            {
                                                isAddToGroup = true;
                                                break;
                                            }
                                        }

                                        if (!isAddToGroup)
                                        {
                                            SelectedParameterGroup.AddParameterItem(_vfdParam);
                                        }
                                    }
                                }
                            }

                            // The success text is added to the main error list, and the list
                            // layout is shown so the user sees the outcome.
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_SUCCESSFULLY"), string.Empty));
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                        }
                        else
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_FAILED"), string.Empty));
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                        }
                    }
                    else
                    {
                        // An empty node sequence logs nothing here. Only a null sequence is
                        // reported.
                        if (xmlGroupNodes == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlGroupNodes is null");
                        }
                    }
                }
                else
                {
                    // Every null argument gets its own log line, so two null arguments give two
                    // entries.
                    if (groups == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null");
                    }

                    if (totalParameter == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null");
                    }

                    if (configuationsXml == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "configuationsXml is null");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, never rethrown. The caller gets no signal of
                // failure.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }

            if (_parameterSettingView != null)
            {
                if (_parameterSettingView.DataContext is VfdParameterSettingViewModel vm)
                {
                    // This runs after success, failure and caught exceptions alike. It sits
                    // outside the try, so an exception thrown while reloading reaches the caller.
                    // Dispatcher.Invoke waits until the UI thread has run the reload.
                    Application.Current.Dispatcher.Invoke(() => vm.ReloadParameterViewModel(this));
                }
            }
        }

        /// <summary>
        /// 更新參數庫相對應的設定值檔
        /// </summary>
        /// <param name="configuationsXml"></param>
        public bool UpdateParamsByParserConfigXml(XElement configuationsXml)
        {
            // Returns true only when the new containers replace `_groups` and `totalParameter`.
            // Null XML, no group nodes, a repeated group name or any exception gives false and
            // leaves both fields as they were.
            bool ret = false;
            try
            {
                if (configuationsXml != null)
                {
                    // Groups and parameters are built in these local containers first, so a
                    // failure part way leaves the live fields unchanged.
                    List<VfdParameterGroup> savedGroupList = new List<VfdParameterGroup>();
                    Dictionary<string, IParameterItem[]> _totalParameter = new Dictionary<string, IParameterItem[]>();
                    System.Collections.Generic.IEnumerable<XElement> xmlGroupNodes = configuationsXml?.Descendants("ParameterGroup");
                    if (xmlGroupNodes != null && xmlGroupNodes.Count() > 0)
                    {
                        //依照XML建立Parameter Object、Parameter Group Object以及Parameter的對應關係
                        foreach (XElement grouptXml in xmlGroupNodes)
                        {
                            // Groups are built and renamed with the same two-digit trimming rule
                            // as ParserConfigXml. Name collisions are checked only against groups
                            // already in this local list.
                            VfdParameterGroup vfdGroup = new VfdParameterGroup(grouptXml);
                            int index = 0;
                            string checkGroupName = vfdGroup.Name.Trim();
                            if (checkGroupName.Length >= 2 && int.TryParse(checkGroupName.Substring(checkGroupName.Length - 2), out index)
                                && !savedGroupList.Any(g => g.Name == checkGroupName.Substring(0, checkGroupName.Length - 2).Trim()))
                            {
                                checkGroupName = checkGroupName.Substring(0, checkGroupName.Length - 2);
                                vfdGroup.Name = checkGroupName.Trim();
                            }

                            // The change handler is attached before the swap is known to succeed,
                            // so groups of a failed load still hold this unit's handler.
                            savedGroupList.Add(vfdGroup);
                            vfdGroup.OnDataChanged -= VfdParameterGroup_OnDataChanged;
                            vfdGroup.OnDataChanged += VfdParameterGroup_OnDataChanged;
                        }

                        if (savedGroupList.Count() > 0)
                        {
                            // A repeated name throws here, and the catch skips the swap below, so
                            // `ret` stays false.
                            foreach (VfdParameterGroup item in savedGroupList)
                            {
                                //產生可用的參數，並加入至IParameterUnit的參數容器
                                _totalParameter.Add(item.Name, item.Parameters);
                            }

                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", $"UpdateParamsByParserConfigXml Finish");
                        }
                        else
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", $"UpdateParamsByParserConfigXml Fail");
                        }
                    }
                    else
                    {
                        if (xmlGroupNodes == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlGroupNodes is null");
                        }
                    }

                    // The fields are replaced only when the XML held at least one group node, so
                    // an empty configuration leaves the current containers in place.
                    if (savedGroupList.Count > 0 && _totalParameter != null)
                    {
                        // The old list and dictionary are cleared in place before the fields are
                        // pointed at the new ones. Anything still holding the old objects sees
                        // them empty. Unlike ParserConfigXml, SelectedParameterGroup is not
                        // rebuilt and no list-changed event is raised.
                        _groups.Clear();
                        _groups = null;
                        totalParameter.Clear();
                        totalParameter = null;
                        _groups = savedGroupList;
                        totalParameter = _totalParameter;
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                else
                {
                    // Only reached when the XML is null. The states of the current fields are
                    // logged alongside it.
                    if (_groups == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null");
                    }

                    if (totalParameter == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null");
                    }

                    if (configuationsXml == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "configuationsXml is null");
                    }
                }
            }
            catch (Exception ex)
            {
                // `ret` is already false here, because the swap that sets it true is the last step
                // of the try.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }

            // The view model is reloaded even when nothing was swapped, so the view shows the
            // current fields in either case.
            if (_parameterSettingView != null)
            {
                if (_parameterSettingView.DataContext is VfdParameterSettingViewModel vm)
                {
                    Application.Current.Dispatcher.Invoke(() => vm.ReloadParameterViewModel(this));
                }
            }

            return ret;
        }

        /// <summary>
        /// 讀取參數設定檔
        /// </summary>
        /// <param name="savedParamSettingXml"></param>
        public bool ReadParamsByParserSavedFile(XElement savedParamSettingXml)
        {
            // Starts as true and is set to false only by the catch. Null XML, missing group nodes
            // and unmatched groups or parameters still return true.
            bool ret = true;

            try
            {
                if (savedParamSettingXml != null)
                {
                    System.Collections.Generic.IEnumerable<XElement> xmlGroupNodes = savedParamSettingXml?.Descendants("ParameterGroup");

                    if (xmlGroupNodes != null && xmlGroupNodes.Count() > 0)
                    {
                        foreach (var groupXml in xmlGroupNodes)
                        {
                            // A group node without an Id attribute throws here. The catch then
                            // stops processing all remaining groups and returns false. Only groups
                            // already present in `_groups` receive values, and saved groups with
                            // unknown Ids are only logged.
                            VfdParameterGroup group = _groups.FirstOrDefault(x => x.Id == groupXml.Attribute("Id").Value);

                            // Descendants never returns null, so a group with no Param nodes
                            // simply yields an empty loop.
                            System.Collections.Generic.IEnumerable<XElement> paramXml = groupXml.Descendants("Param");

                            if (group != null && paramXml != null)
                            {
                                foreach (XElement paramNode in paramXml)
                                {
                                    // Each Param node is resolved to an existing parameter and
                                    // accepted only if the parameter's Configure.Attribute,
                                    // written in uppercase hex with no padding, four digits or
                                    // eight digits, equals the node's Attribute text. For example,
                                    // 0x1A matches "1A", "001A" or "0000001A", but not "1a". A
                                    // node without an Attribute attribute throws, and the catch
                                    // ends the whole read.
                                    VfdParameter param = null;
                                    // Both "Id" and "ID" spellings are accepted, with "Id" tried
                                    // first.
                                    string paramId = paramNode?.Attribute("Id")?.Value ?? paramNode?.Attribute("ID")?.Value;
                                    int address = -1;
                                    // Only a lowercase "0x" prefix is removed, so "0x1A2B" parses
                                    // to 6699. When the Address attribute is missing or not valid
                                    // hex, TryParse sets address to 0, not -1. Only hex text with
                                    // the top bit set, such as FFFFFFFF, gives a negative value.
                                    int.TryParse(paramNode?.Attribute("Address")?.Value.Replace(@"0x", string.Empty), System.Globalization.NumberStyles.HexNumber, null, out address);

                                    //由ParamID或Address，取得此Param Node設定值相符的參數元件
                                    if (paramId != null)
                                    {
                                        // When an Id is present, the Address is not used for the
                                        // lookup, even if the Id finds nothing.
                                        param = GetParameterById(paramId, false) as VfdParameter;
                                    }
                                    else
                                    {
                                        // A node with no Id is skipped only for a negative
                                        // address. A missing or unreadable Address gives 0, which
                                        // is still looked up.
                                        if (address < 0)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            param = GetParameterByAddress(address) as VfdParameter;
                                        }
                                    }

                                    //若此Param Node設定內容與產生出來的參數元件各屬性直相符時，更新並取代先前的設定值
                                    if (param != null &&
                                        (param.Configure.Attribute.ToString("X") == paramNode.Attribute("Attribute").Value
                                        || param.Configure.Attribute.ToString("X4") == paramNode.Attribute("Attribute").Value
                                        || param.Configure.Attribute.ToString("X8") == paramNode.Attribute("Attribute").Value))
                                    {
                                        // 判斷是否為不同語系的檔案, 同語系則不用轉換BufferValueText
                                        bool isDiffCul = false;
                                        var cultureInfoParse = paramNode.Attribute("CultureInfo");
                                        // The CultureInfo attribute is compared with the current
                                        // decimal separator, so it holds the separator the file
                                        // was written with. For example, a file marked "," read
                                        // while "." is current counts as a different culture.
                                        // Parameters of type decimalDataWithSpace are never
                                        // converted.
                                        if (cultureInfoParse != null && cultureInfoParse.Value != UIFrameworkManager.LanguageManager.CurrentDecimalSeparator
                                            && param.Configure.FieldType != FieldType.decimalDataWithSpace) //分組參數設定不作轉換
                                        {
                                            isDiffCul = true;
                                        }
                                        else
                                        {
                                            isDiffCul = false;
                                        }

                                        var bufferValueText = paramNode.Attribute("BufferValueText");
                                        // A parameter with no saved BufferValueText keeps its
                                        // current value, and processing moves on to the next node.
                                        if (bufferValueText == null)
                                        {
                                            continue;
                                        }

                                        // 同語系或非浮點數格式不作轉換
                                        if (!isDiffCul)
                                        {
                                            // 避免數值超出範圍
                                            if (param.FieldType == FieldType.IEEE754)
                                            {
                                                // An IEEE754 value is stored as its raw integer in
                                                // BufferValue, not as text. Text that does not parse
                                                // as long skips the parameter.
                                                long bufValue = 0;
                                                if (!long.TryParse(bufferValueText.Value, out bufValue))
                                                {
                                                    continue;
                                                }

                                                param.BufferValue = bufValue;
                                            }
                                            else if (param.Configure.FieldType == FieldType.decimalData)
                                            {
                                                double bufValue = 0;
                                                if (!double.TryParse(bufferValueText.Value, out bufValue))
                                                {
                                                    continue;
                                                }

                                                // The text is reformatted to the configured number
                                                // of decimals. For example, "12.5" with DotNumber 2
                                                // becomes "12.50". Text that does not parse as
                                                // double skips the parameter.
                                                param.BufferValueText = bufValue.ToString($"F{param.Configure.DotNumber}");
                                            }
                                            else if (param.FieldType == FieldType.decimalDataWithDotNumber)
                                            {
                                                // The double negation reduces to: the saved text
                                                // differs from the current BufferValueText and
                                                // parses as double. Only then is the value rounded
                                                // to a whole number with Math.Round's default
                                                // midpoint-to-even rule, so "3.6" becomes "4" and
                                                // "2.5" becomes "2".
                                                double bufValue = 0;

                                                // 訊號燈號參數設定, 若buffer不是被改過, 就不作動
                                                if (!(!(bufferValueText.Value != param.BufferValueText)
                                                    || !double.TryParse(bufferValueText.Value, out bufValue)))
                                                {
                                                    bufValue = Math.Round(bufValue);
                                                    param.BufferValueText = bufValue.ToString();
                                                }
                                            }
                                            else
                                            {
                                                // Any other field type takes the saved text
                                                // unchanged and leaves its checking to the
                                                // BufferValueText setter.
                                                param.BufferValueText = bufferValueText.Value;
                                            }
                                        }
                                        else
                                        {
                                            // 異語系參數設定檔轉換, 統一放到Buffer Value Text
                                            if (param.Configure.FieldType == FieldType.decimalData)
                                            {
                                                // Only the separator is swapped. For example, "12,5"
                                                // saved with "," becomes "12.5" when "." is current,
                                                // and it is not reformatted to DotNumber decimals as
                                                // in the same-culture branch.
                                                string text = bufferValueText.Value.Replace(cultureInfoParse.Value, UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                                                param.BufferValueText = text;
                                            }
                                            else if (param.FieldType == FieldType.decimalDataWithDotNumber)
                                            {
                                                double bufValue = 0;

                                                // 訊號燈號參數設定, 若buffer不是被改過, 就不作動
                                                if (!(!(bufferValueText.Value != param.BufferValueText)
                                                        || !double.TryParse(bufferValueText.Value, out bufValue)))
                                                {
                                                    // Same rule as the same-culture case: the value is
                                                    // rounded only when the text changed and parses
                                                    // under the current culture.
                                                    bufValue = Math.Round(bufValue);
                                                    param.BufferValueText = bufValue.ToString();
                                                }
                                            }
                                            else
                                            {
                                                // IEEE754 has no case of its own in this branch, so
                                                // it falls here and its saved text is written to
                                                // BufferValueText rather than BufferValue.
                                                param.BufferValueText = bufferValueText.Value;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (param == null)
                                        {
                                            // The address is printed even when the lookup went by
                                            // Id. In that case it shows whatever the Address
                                            // attribute parsed to, or 0.
                                            LogService.Warn($"Param Address {address.ToString("X4")} can not be found!");
                                        }
                                        else
                                        {
                                            LogService.Warn($"Parameter Id:{param?.Id} configuration is not match.");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Also reached when the group node's Id matches no group in
                                // `_groups`.
                                LogService.Warn("Parameter Group is not match or parameters is null.");
                            }
                        }
                    }
                    else
                    {
                        // An empty group sequence leaves all parameters unchanged and logs
                        // nothing.
                        if (xmlGroupNodes == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlGroupNodes is null");
                        }
                    }
                }
                else
                {
                    // Only reached when the saved XML is null. The current field states are logged
                    // with it, and the method still returns true.
                    if (_groups == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null");
                    }

                    if (totalParameter == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null");
                    }

                    if (savedParamSettingXml == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "configuationsXml is null");
                    }
                }
            }
            catch (Exception ex)
            {
                // Remaining groups and parameters after the failing node are not processed, but
                // values already written stay applied.
                ret = false;
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }

            // The view model is reloaded whether or not the read succeeded, so the view shows
            // whatever values were applied.
            if(_parameterSettingView != null)
            {
                if(_parameterSettingView.DataContext is VfdParameterSettingViewModel vm)
                {
                    Application.Current.Dispatcher.Invoke(() => vm.ReloadParameterViewModel(this));
                }
            }

            return ret;
        }

        /// <summary>
        /// 依照DDF更新VfdParameter參數
        /// </summary>
        public void ReloadParserDdfXml()
        {
            // Rebuilds groups from the DDF, either from the cached configuration or by reading the
            // DDF XML. It then pairs them by position with the existing `_groups`, updating
            // existing parameter objects in place instead of replacing them. The renamed old
            // groups become the new `_groups`.
            try
            {
                if (vfdResource != null && ModuleDDF != null)
                {
                    //產生回傳參數群組列表容器
                    List<VfdParameterGroup> tmpParameterGroups = new List<VfdParameterGroup>();

                    bool hasCachedConfiguration = false;
                    KeyValuePair<string, Dictionary<VfdParameterGroup, List<VfdConfiguration>>> cachedVersion = default(KeyValuePair<string, Dictionary<VfdParameterGroup, List<VfdConfiguration>>>);

                    if (VfdConfiguration.TotalConfiguration.Count > 0)
                    {
                        string currentCulture = UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
                        // The cache is keyed first by culture name, then by product code. A miss
                        // on either level, or an empty cache, forces a read of the DDF XML.
                        hasCachedConfiguration = VfdConfiguration.TotalConfiguration.ContainsKey(currentCulture)
                            && VfdConfiguration.TotalConfiguration[currentCulture].ContainsKey(ModuleDDF.Product.ProdCode);
                        if (hasCachedConfiguration)
                        {
                            // Only the first entry for this product is examined, and it is used
                            // only when its key equals the current DDF version.
                            cachedVersion = VfdConfiguration.TotalConfiguration[currentCulture][ModuleDDF.Product.ProdCode].ElementAt(0);
                        }
                    }

                    if (hasCachedConfiguration && cachedVersion.Key == ModuleDDF.CurrentVersion)
                    {
                        foreach (KeyValuePair<VfdParameterGroup, List<VfdConfiguration>> groupConfiguration in cachedVersion.Value)
                        {
                            VfdParameterGroup group = new VfdParameterGroup(ModuleDDF.Product.ProdCode, ModuleDDF.CurrentVersion, groupConfiguration);
                            tmpParameterGroups.Add(group);
                        }
                    }
                    else
                    {
                        bool multipleGroup = false;
                        // Reading with `_languageType` gives texts in the chosen language. A null
                        // result or no group nodes leaves the group list empty, which skips the
                        // merge below.
                        XElement source = ModuleDDF.ReadParameterData(_languageType);
                        System.Collections.Generic.IEnumerable<XElement> xmlGroupNodes = source?.Descendants("ParameterGroup");
                        if (source != null && xmlGroupNodes != null && xmlGroupNodes.Count() > 0)
                        {
                            // If any group Id contains a backslash, the whole DDF is treated as
                            // multi-level, and prefixes are built from letters instead of "P". A
                            // group node without an Id attribute throws here, and the catch ends
                            // the reload.
                            if (xmlGroupNodes.Any(x => x.Attribute("Id").Value.Contains("\\")))
                            {
                                multipleGroup = true;
                            }

                            foreach (XElement groupNode in xmlGroupNodes)
                            {
                                string prefix = "P";
                                string[] idParse = groupNode.Attribute("Id").Value.Split('\\');
                                int idIntHeader = 0;
                                if (multipleGroup && int.TryParse(idParse[0], out idIntHeader))
                                {
                                    // The leading number picks a letter from 'A' upward: "0" gives
                                    // "A" and "2" gives "C".
                                    char header = (char)(65 + idIntHeader);
                                    prefix = header.ToString();
                                    for (int i = 1; i < idParse.Length; i++)
                                    {
                                        // Each level appends the previous level's last segment
                                        // plus its own number. For Id "1\3\5", the prefix goes
                                        // "B", then "B\B3", then "B\B3\B35".
                                        prefix = prefix + @"\" + (prefix.Split(new[] { '\\' }).LastOrDefault() + idParse[i]);
                                    }
                                }
                                else
                                {
                                    // Without multiple levels the Id holds no backslash, so Id "5"
                                    // becomes "P5". In a multi-level DDF, a first segment that is
                                    // not a number also takes this path, so "X\1" becomes "PX".
                                    prefix = prefix + idParse[0];
                                }

                                // `DoWidestRange` is passed through to the group constructor, so
                                // its effect lies in the parameter building there.
                                VfdParameterGroup group = new VfdParameterGroup(ModuleDDF.Product.ProdCode, ModuleDDF.CurrentVersion, groupNode, prefix, multipleGroup, DoWidestRange);
                                tmpParameterGroups.Add(group);
                            }
                        }
                        else
                        {
                            if (source == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "source is null");
                            }

                            if (xmlGroupNodes == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlGroupNodes is null");
                            }
                        }
                    }

                    // When `_groups` is null, nothing is merged and no events are raised. When the
                    // new list is empty, nothing is merged and nothing more is logged.
                    if (_groups != null && tmpParameterGroups.Count > 0)
                    {
                        for (int i = 0; i < tmpParameterGroups.Count(); i++)
                        {
                            // Old and new groups are paired only by position, so both lists must
                            // hold the groups in the same order. If `_groups` is shorter than the
                            // new list, indexing throws and the catch logs it.
                            VfdParameterGroup oldGroup = _groups.ToArray()[i];
                            VfdParameterGroup newGroup = tmpParameterGroups.ToArray()[i];

                            // The old name must still be a key of `totalParameter`. Otherwise the
                            // indexer throws and the reload stops, with earlier groups already
                            // renamed.
                            var tmpParams = totalParameter[oldGroup.Name];

                            totalParameter.Remove(oldGroup.Name);
                            // The entry is re-keyed under the rebuilt group's name, and its value
                            // is the old parameter array, whose items are updated below.
                            totalParameter[newGroup.Name] = tmpParams;
                            oldGroup.Name = newGroup.Name;

                            // 以新的DDF資訊更新原有參數, 並保留原有參數的內部值
                            var itemList = oldGroup.Parameters.ToList().ConvertAll(o => o as VfdParameter);
                            for (int j = 0; j < tmpParameterGroups.ToArray()[i].Parameters.Count(); j++)
                            {
                                VfdParameter newParameter = tmpParameterGroups.ToArray()[i].Parameters[j] as VfdParameter;
                                // Parameters are paired by Id within the pair of groups. A new
                                // parameter with no old match is not added, and an old parameter
                                // missing from the new DDF stays in the group.
                                VfdParameter oldParameter = itemList.Find(o => o.Id.Equals(newParameter.Id));
                                if (oldParameter != null && newParameter != null)
                                {
                                    //紀錄參數的內部值
                                    short fieldAttribute = oldParameter.Configure.FieldAttribute;
                                    int attribute = oldParameter.Configure.Attribute;
                                    long min = oldParameter.Configure.Minimum;
                                    long max = oldParameter.Configure.Maximum;
                                    long defaultValue = oldParameter.Configure.Default;

                                    // The new DDF configuration is taken over as a whole, and then
                                    // FieldAttribute, Attribute, Minimum, Maximum and Default are
                                    // put back from the old values. Only the other configuration
                                    // parts follow the reloaded DDF.
                                    oldParameter.UpdateConfigure(newParameter.Configure);

                                    //將紀錄的內部值寫回
                                    oldParameter.Configure.FieldAttribute = fieldAttribute;
                                    oldParameter.Configure.Attribute = attribute;
                                    oldParameter.Configure.Minimum = min;
                                    oldParameter.Configure.Maximum = max;
                                    oldParameter.Configure.Default = defaultValue;
                                }
                            }

                            // The slot is given the updated old group, so the list swapped in
                            // below holds the same group objects as before. New groups past the
                            // end of `_groups` never get here, because the indexing above throws
                            // first.
                            tmpParameterGroups[i] = oldGroup;
                        }

                        // The list is swapped, holding the updated old groups in the paired
                        // positions, only after the old parameter objects have been updated in
                        // place. Old parameter objects that were updated remain referenced through
                        // SelectedParameterGroup and any other holders.
                        _groups = tmpParameterGroups;

                        // The view model is reloaded only on this successful merge path, unlike
                        // the other loaders, which reload it in every case.
                        if (_parameterSettingView != null)
                        {
                            //更新分組勾選
                            if (_parameterSettingView.DataContext is VfdParameterSettingViewModel vm)
                            {
                                Application.Current.Dispatcher.Invoke(() => vm.ReloadParameterViewModel(this));
                            }
                        }

                        // Both events use Reset, so listeners must rebuild from the current groups
                        // and parameters rather than apply individual changes.
                        GroupListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                        ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }
                    else
                    {
                        // An empty new group list is not logged here, only a null `_groups`.
                        if (_groups == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null");
                        }
                    }
                }
                else
                {
                    // When `vfdResource` is null, `ModuleDDF` is not checked, so only one of the
                    // two conditions is logged.
                    if (vfdResource == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null");
                    }
                    else if (ModuleDDF == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource.DeviceDescription is null");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged. `_groups` and `totalParameter` may be left with
                // some groups already renamed or updated.
                LogService.Error($"LanguageManager_LanguageChanged(): ReloadParserDdfXml() occur exception...\n" + ex);
            }
        }
    }
}
