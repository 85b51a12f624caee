/*
 * Keeps the parameter-setting node's groups, custom groups and device checks in step with imports,
 * language changes and user actions. When the UI language changes, it renames the groups in
 * totalParameter and _groups and refreshes parameter descriptions from the language's cached
 * configuration. Imported rows, keyed by row number with a list of column texts, become a tree of
 * ParameterGroup and Param XML elements, or are written back onto existing groups with decimal
 * padding. Custom groups in customerParameterGroup are rebuilt, created or removed, and each
 * change raises collection and data-changed events. The pre-download and pre-upload checks look at
 * the connection and device state before any transfer. Failures are caught and go to the log or
 * the UI error list instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.DDF;
using ModuleDDF=PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Vfd.Function;
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Windows;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    public abstract partial class VfdParameterSettingBase : VfdNodeBase,IVfdParameterSetting
    {
        /// <summary>
        /// Error and Abnormal take the default values 0 and 1, while Normal is set to 3, so no
        /// member has the value 2; code that stores or compares the numbers must use these values.
        /// </summary>
        protected enum PreCsvParamCheckResult : ushort
        {
            /// <summary>
            /// Error and cancle import parameter
            /// </summary>
            Error,
            /// <summary>
            /// Abnormal but do import
            /// </summary>
            Abnormal,
            /// <summary>
            /// CSV format is normal
            /// </summary>
            Normal = 3
        }

        #region Method

        /// <summary>
        /// Returns true only when a configuration exists for the current culture and product code
        /// (cached or reloaded here), totalParameter is not empty, and every group was processed;
        /// any exception gives false.
        /// </summary>
        public bool ChangeParametersDescription()
        {
            bool result = false;
            try
            {
                //Check if available to get PCM XML content
                if (VfdConfiguration.TotalConfiguration.Count > 0)
                {
                    // The key is a string and the value maps each group in the new language to its
                    // configurations; only the first entry for the product is used.
                    KeyValuePair<string, Dictionary<VfdParameterGroup, List<VfdConfiguration>>> newData;

                    // The culture name is the dictionary key, for example "en-US" for English
                    // (United States).
                    string language = UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
                    // True means descriptions for this language and product are already cached, so
                    // no XML reload is needed.
                    bool isReload = VfdConfiguration.TotalConfiguration.ContainsKey(language) && VfdConfiguration.TotalConfiguration[language].ContainsKey(ModuleDDF.Product.ProdCode);
                    if (!isReload) // PCM XML Dictionar has change Language
                    {
                        // A reload happens only when parameters are loaded; with nothing loaded
                        // there is nothing to relabel, and the method returns false.
                        if (totalParameter != null && totalParameter.Any())
                        {
                            ReloadParserDdfXml();
                            // The lookup below indexes TotalConfiguration by language and product
                            // code without checking again; if the reload did not add that entry,
                            // the indexer throws and the catch makes the method return false.
                            isReload = true;
                        }
                    }

                    if (isReload)
                    {
                        if (totalParameter != null && totalParameter.Any()) // ChangeParameterDescription after Reload
                        {
                            newData = VfdConfiguration.TotalConfiguration[language][ModuleDDF.Product.ProdCode].ElementAt(0);
                            // Groups are matched by Id and not by Name, because the name is the
                            // text that changes with the language.
                            foreach (VfdParameterGroup group in _groups)
                            {
                                VfdParameterGroup data = newData.Value.Keys.FirstOrDefault(x => (x).Id == group.Id);

                                // totalParameter is keyed by the group's current (old-language)
                                // name; when no key matches, FirstOrDefault returns a default pair
                                // whose Value is null, and the rename is skipped.
                                KeyValuePair<string, IParameterItem[]> oldData = totalParameter.FirstOrDefault(x => x.Key == group.Name);
                                if (oldData.Value != null)
                                {
                                    if (totalParameter.ContainsKey(oldData.Key))
                                    {
                                        // Dictionary keys cannot be changed in place, so the entry
                                        // is removed and added again under the translated name,
                                        // keeping the same parameter array; Add throws if another
                                        // group already uses that name.
                                        totalParameter.Remove(oldData.Key);
                                        totalParameter.Add(data.Name, oldData.Value);
                                        (group).Name = data.Name;
                                    }
                                }

                                // Descriptions are matched by register address; a parameter with
                                // no address match in the new configuration keeps its old
                                // description.
                                foreach (IParameterItem parameter in group.Parameters)
                                {
                                    IParameterItem configuration = data.Parameters.FirstOrDefault(x => x.Address == parameter.Address);
                                    if (configuration != null)
                                    {
                                        (parameter as VfdParameter).Configure.Description = configuration != null ? configuration.Description : null;
                                    }
                                }
                            }
                            result = true;
                        }
                    }
                }
            }
            catch (Exception) { }
            return result;
        }

        /// <summary>
        /// parser new xml schema file.
        /// </summary>
        /// <param name="importFile">imported file.</param>
        /// <returns>XElement</returns>
        private XElement ParserVFDSoftParameterData(IDictionary<int, IList<string>> importFile)
        {
            // The root element is returned in every case, so callers get an empty element for an
            // empty or null import and a partial tree after an exception.
            var paramsSettingXmlRet = new XElement(NODE_NAME);
            try
            {
                if (importFile != null && importFile.Count > 0)
                {
                    // groupId counts the group header rows seen so far; the Id attribute written
                    // is groupId - 1, so the first group gets Id 0.
                    int groupId = 0;
                    int parameterId = 0;
                    XElement pramGroupXml = null;

                    // Each row's columns are read by position: 0 selection mark, 1 number, 2
                    // address, 3 description or group name, 4 unit, 5 buffer value, 6 default
                    // value, 7 minimum, 8 maximum, 12 attribute.
                    foreach (var file in importFile)
                    {
                        string[] s = null;
                        var device = string.Empty;
                        // s is set only when column 1 contains '-'; a row counts as a parameter
                        // row further down only if that split gives exactly two parts.
                        if (file.Value[1].Contains("-".ToCharArray().FirstOrDefault()))
                        {
                            s = file.Value[1].Split("-".ToCharArray().FirstOrDefault());
                        }

                        // A row with '*' in both columns 1 and 2 is a group header; it resets the
                        // parameter count and starts a new group element.
                        if (file.Value[1].Contains("*") && file.Value[2].Contains("*"))
                        {
                            parameterId = 0;
                            //Group and parameter has same "pr" number, they must be according Future_List.cvg's setting parameter hierarchy.
                            var tmpGroup = file.Value[3].Split("-".ToCharArray().FirstOrDefault());
                            if (tmpGroup.Length == 2)
                            {
                                device = tmpGroup[1];
                            }
                            else if (tmpGroup.Length > 2)
                            {
                                for (int i = 1; i < tmpGroup.Length; i++)
                                {
                                    if (i == 1)
                                    {
                                        device += tmpGroup[i];
                                    }
                                    else
                                    {
                                        device += "-" + tmpGroup[i];
                                    }
                                }
                            }
                            else
                            {
                                device = file.Value[3];
                            }

                            groupId++;
                            //Add ParamGp element(add if new element build)
                            if (groupId != 0 && pramGroupXml != null)
                            {
                                // The group built so far is added to the root only when the next
                                // header arrives, because until then more Param rows may still be
                                // added to it.
                                paramsSettingXmlRet.Add(pramGroupXml);
                            }

                            pramGroupXml = new XElement(
                             "ParameterGroup",
                             new XAttribute("Id", groupId - 1),
                             new XAttribute("Attribute", string.Empty),
                             new XAttribute("Name", device));
                        }

                        if (s != null && s.Length == 2)
                        {
                            string group = file.Value[0];
                            bool isSelected = false;
                            // Any 'V' in column 0 marks the parameter as selected; every other
                            // text leaves it unselected.
                            if (group.Contains("V"))
                            {
                                isSelected = true;
                            }

                            var addr = file.Value[2].Split('H');

                            // The address column holds hex with an 'H' suffix; the text before the
                            // first 'H' gets a "0x" prefix, so "1234H" becomes "0x1234".
                            var address = "0x" + addr[0];
                            var description = file.Value[3];
                            // A '#' anywhere in the unit column means the parameter has no unit,
                            // and an empty string is written.
                            var unit = file.Value[4].Contains("#") ? string.Empty : file.Value[4];

                            var bfValueTxt = file.Value[5].Split('H');
                            string BufferValueTxt = string.Empty;
                            // Value columns 5 to 8 use the same rule: text containing 'H' is hex
                            // and is rewritten, so "00FFH" becomes "0x00FF", while text without
                            // 'H', such as "12.5", is copied as it is.
                            if (file.Value[5].Contains('H'))
                            {
                                BufferValueTxt = "0x" + bfValueTxt[0];
                            }
                            else
                            {
                                BufferValueTxt = file.Value[5];
                            }

                            var valueTxt = file.Value[6].Split('H');
                            string ValueText = string.Empty;
                            if (file.Value[6].Contains('H'))
                            {
                                ValueText = "0x" + valueTxt[0];
                            }
                            else
                            {
                                ValueText = file.Value[6];
                            }

                            var Mintxt = file.Value[7].Split('H');
                            string MinText = string.Empty;
                            if (file.Value[7].Contains('H'))
                            {
                                MinText = "0x" + Mintxt[0];
                            }
                            else
                            {
                                MinText = file.Value[7];
                            }

                            var Maxtxt = file.Value[8].Split('H');
                            string MaxText = string.Empty;
                            if (file.Value[8].Contains('H'))
                            {
                                MaxText = "0x" + Maxtxt[0];
                            }
                            else
                            {
                                MaxText = file.Value[8];
                            }
                            // Column 12 is parsed as a decimal integer and written as hex, so
                            // "255" becomes "0xFF"; text that is not a number throws and ends the
                            // import in the catch block.
                            var att = "0x" + long.Parse(file.Value[12]).ToString("X");

                            var ParamXml = new XElement(
                                              "Param",
                                              new XAttribute("IsSelectedParameter", isSelected),
                                              new XAttribute("Address", address),

                                              new XAttribute("Description", description), new XAttribute("Unit", unit),
                                              new XAttribute("BufferValueText", BufferValueTxt), new XAttribute("DefaultValueText", ValueText),
                                              new XAttribute("MinimumText", MinText),
                                              new XAttribute("MaximumText", MaxText),
                                              new XAttribute("Attribute", att));


                            // Adds the parameter to the group started by the most recent header
                            // row.
                            pramGroupXml.Add(ParamXml);
                            parameterId++;
                        }
                    }
                    //Add ParamGp element(add if element !=null)
                    if (groupId != 0 && pramGroupXml != null)
                    {
                        // The last group has no following header to flush it, so it is added here
                        // after the loop.
                        paramsSettingXmlRet.Add(pramGroupXml);
                    }
                }
                else
                {
                    // A non-null but empty import only reports the error-list entry; only a null
                    // import is also written to the log.
                    if (importFile == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(needWriteToDebug: true, needWriteToLogFile: true, ownTitle: "[ParameterSetting]", otherMessage: "importFile is null", ex: null);
                    }
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                }
            }
            catch (Exception ex)
            {
                // On an exception, the groups already added to the root are kept, but the group
                // still being built is not added.
                ParametersUnitLib.WriteErrorLogMessage(needWriteToDebug: true, needWriteToLogFile: true, ownTitle: "[ParameterSetting]", otherMessage: "", ex: ex);
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Err_Caption_File_Imported"), ""));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
            }
            return paramsSettingXmlRet;
        }

        /// <summary>
        /// Parser BufferValueText and ValueText data of parameters .This is only for new xml schema file.
        /// </summary>
        /// <param name="groups">The group that need to parser for parameters .</param>
        /// <param name="data">new xml file data.(KeyValue1 uses for groupIndex: 0 means ParameterGroup-Basic etc;KeyValue2 uses for ParameterIndex:0 means the first parameter in the group;
        ///  Tuple1 uses for BufferValueText;
        ///  Tuple2 uses for ValueText;
        ///  Tuple3 uses for SelectedItem.).</param>
        /// <returns>true means no noting wrong;false means something wrong</returns>
        private bool ParserBufferValueTextAndValueTextAndSelectedItem(VfdParameterGroup[] groups,
                                                                      IDictionary<int, Dictionary<int, Tuple<string, string, bool>>> data)
        {
            // Stays true unless an input is null or an exception occurs; a parameter that is not a
            // VfdParameter is only reported in the error list and does not change the result.
            var ret = true;
            try
            {
                if (groups != null && data != null)
                {
                    // groupIndex is used both as the position in the groups array and as the key
                    // into data, so the array order must match the group numbering used when data
                    // was built.
                    for (int groupIndex = 0; groupIndex < groups.Length; groupIndex++)
                    {
                        if (data.Keys.Contains(groupIndex) && groups.Where(s => s.Id == groupIndex.ToString()) != null && groups[groupIndex].Parameters != null)
                        {
                            for (int parameterIndex = 0; parameterIndex < groups[groupIndex].Parameters.Length; parameterIndex++)
                            {
                                var currentParameter = data[groupIndex];
                                // Builds the parameter Id from the group and the parameter's
                                // position, in the same format VfdConfiguration uses.
                                var tempID = VfdConfiguration.SetIdFormat(groups[groupIndex], parameterIndex);
                                // The imported value is applied only when data has an entry for
                                // this parameter position; positions not found in the import keep
                                // their current values.
                                if (data[groupIndex].Count > parameterIndex &&
                                    currentParameter.ContainsKey(parameterIndex) &&
                                    groups[groupIndex].Parameters.Where(s => s.Id == tempID) != null)
                                {
                                    if (groups[groupIndex].Parameters[parameterIndex] is VfdParameter)
                                    {
                                        // When the default value has a decimal point, the imported
                                        // buffer and value texts are padded to the same number of
                                        // decimals so that all three display alike.
                                        if (groups[groupIndex].Parameters[parameterIndex].DefaultValueText.Contains('.'))
                                        {
                                            // Counts the digits after the point in the default
                                            // text, for example 2 for "10.00".
                                            int defaultLength = groups[groupIndex].Parameters[parameterIndex].DefaultValueText.Split('.').ElementAt(1).Length;
                                            int dataLength = 0;
                                            int valueLength = 0;
                                            var buffer = currentParameter[parameterIndex].Item1;
                                            var val = currentParameter[parameterIndex].Item2;
                                            var dataStr = currentParameter[parameterIndex].Item1.Split('.');
                                            if (dataStr.Length > 1)
                                            {
                                                dataLength = dataStr[1].Length;
                                            }
                                            else
                                            {
                                                // Inserting at the end of the string appends; a
                                                // whole number like "5" first becomes "5.".
                                                buffer = buffer.Insert(buffer.Length, ".");
                                                dataLength = 0;
                                            }

                                            // Pads with trailing zeros up to the default's
                                            // decimals: with defaultLength 2, "5." becomes "5.00"
                                            // and "5.1" becomes "5.10"; "5.123" is left unchanged
                                            // because the loop count is negative.
                                            for (int i = 0; i < defaultLength - dataLength; i++)
                                            {
                                                buffer = buffer.Insert(buffer.Length, "0");
                                            }
                                            (groups[groupIndex].Parameters[parameterIndex] as VfdParameter).BufferValueText = buffer;

                                            // The value text is padded in the same way as the
                                            // buffer text, using the same default decimal count.
                                            var valStr = currentParameter[parameterIndex].Item2.Split('.');
                                            if (valStr.Length > 1)
                                            {
                                                valueLength = valStr[1].Length;
                                            }
                                            else
                                            {
                                                val = val.Insert(val.Length, ".");
                                                valueLength = 0;
                                            }

                                            for (int i = 0; i < defaultLength - valueLength; i++)
                                            {
                                                val = val.Insert(val.Length, "0");
                                            }
                                            (groups[groupIndex].Parameters[parameterIndex] as VfdParameter).ValueText = val;
                                        }
                                        else
                                        {
                                            (groups[groupIndex].Parameters[parameterIndex] as VfdParameter).BufferValueText = currentParameter[parameterIndex].Item1;
                                            (groups[groupIndex].Parameters[parameterIndex] as VfdParameter).ValueText = currentParameter[parameterIndex].Item2;
                                        }
                                        // The imported selection flag is applied whether or not
                                        // padding took place.
                                        groups[groupIndex].Parameters[parameterIndex].IsSelectedParameter = currentParameter[parameterIndex].Item3;
                                    }
                                    else
                                    {
                                        // The error message is built from the parameter Id plus
                                        // two localized strings, so the user can see which
                                        // parameter was not updated.
                                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error,
                                                                                   groups[groupIndex].Parameters[parameterIndex].Id +
                                                                                   " " +
                                                                                   UIFrameworkManager.LanguageManager.GetString("BOP_MENU_UPDATE") + " " +
                                                                                   UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"),
                                                                                   ""));
                                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Each null input is logged separately, so both entries appear when both are
                    // missing.
                    ret = false;
                    if (groups == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(needWriteToDebug: true, needWriteToLogFile: true, ownTitle: "[ParameterSetting]", otherMessage: "groups is null", ex: null);
                    }
                    if (data == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(needWriteToDebug: true, needWriteToLogFile: true, ownTitle: "[ParameterSetting]", otherMessage: "data is null", ex: null);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(needWriteToDebug: true, needWriteToLogFile: true, ownTitle: "[ParameterSetting]", otherMessage: "", ex: ex);
                // Parameters updated before the exception keep their new values; nothing is rolled
                // back.
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Parser custom parameter group from file
        /// </summary>
        /// <param name="cdata">custom parameter group from file</param>
        private void ParserCustomGroup(Dictionary<string, Dictionary<string, Tuple<string, string, bool>>> cdata)
        {
            // Any exception here is ignored, so a failed custom-group import leaves whatever state
            // existed at the point of failure.
            try
            {
                List<KeyValuePair<string, Dictionary<string, Tuple<string, string, bool>>>> datalist = cdata.ToList();
                if (cdata != null)
                {
                    //Clear ditionary for import customer groups
                    var selectedListgp = customerParameterGroup.First(o => o.Key == SELECTEDLIST).Value;
                    // Every custom group except the selected list is dropped, so the import
                    // replaces the user's custom groups instead of merging with them.
                    customerParameterGroup.Clear();
                    customerParameterGroup.Add(SELECTEDLIST, selectedListgp);

                    // The first Groups.Length entries are taken to be the standard groups and are
                    // skipped; with 10 standard groups and 13 entries, only entries 10 to 12
                    // become custom groups.
                    for (int i = Groups.Length; i < datalist.Count; i++)
                    {
                        var keyValuePair = datalist[i];
                        string groupName = keyValuePair.Key;
                        if (keyValuePair.Key != SELECTEDLIST)
                        {
                            var temp = new ParameterCustomerGroup(this, groupName);
                            temp.ParserCsv(keyValuePair);
                            // Adding a name already in the dictionary throws, and the remaining
                            // entries are then skipped without any message.
                            customerParameterGroup.Add(temp.Name, temp);
                            // Removing the handler before adding it means the group ends up with
                            // exactly one subscription, even if the same handler was already
                            // attached.
                            temp.CollectionChanged -= VfdParameterGroup_OnDataChanged;
                            temp.CollectionChanged += VfdParameterGroup_OnDataChanged;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Left-pads the decimal text with zeros to two characters: 5 gives "05", 12 gives "12",
        /// and 123 stays "123"; ToUpper changes nothing for digit-only text.
        /// </summary>
        private string FillZero(int dec)
        {
            string tmpdec = dec.ToString();
            string str = "";
            for (int i = 0; i < (2 - tmpdec.Length); i++)
            {
                str += "0";
            }
            return (str + tmpdec).ToUpper();
        }


        /// <summary>
        /// Returns the new group, or null when the name is already in use or creation throws.
        /// </summary>
        public IParameterCustomerGroup CreateCustomerGroup(string groupName)
        {
            ParameterCustomerGroup cusGroup = null;
            try
            {
                // A duplicate name is not an exception; it only adds a localized error entry and
                // shows the error list.
                if (!customerParameterGroup.ContainsKey(groupName))
                {
                    cusGroup = ParametersUnitLib.CreateCustomerGroup(groupName, customerParameterGroup, this);
                    // Listeners are notified with an Add action for the single new group, then the
                    // node raises its own data-changed event.
                    CustomerGroupCollectionChanged?.Invoke(
                        this,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new IParameterCustomerGroup[] { cusGroup }));
                    RaiseOnDataChanged(this, null);
                    // Changes made inside the new group are then forwarded through
                    // VfdParameterGroup_OnDataChanged.
                    cusGroup.CollectionChanged += VfdParameterGroup_OnDataChanged;
                }
                else
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_CUSTOMIZED_NAME_REPEAT"), ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(needWriteToDebug: true, needWriteToLogFile: true, ownTitle: "[ParameterSetting]", otherMessage: "", ex: ex);
            }
            return cusGroup;
        }

        /// <summary>
        /// If the helper throws, or returns null for a name it does not know, the exception is
        /// logged and no event is raised.
        /// </summary>
        public void RemoveCustomerGroup(string groupName)
        {
            try
            {
                ParameterCustomerGroup groupItem = ParametersUnitLib.RemoveCustomerGroup(groupName, customerParameterGroup);
                // The handler is detached before the Remove notification so that the removed group
                // no longer raises this node's data-changed event.
                groupItem.CollectionChanged -= VfdParameterGroup_OnDataChanged;
                CustomerGroupCollectionChanged?.Invoke(
                    this,
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new IParameterCustomerGroup[] { groupItem }));
                RaiseOnDataChanged(this, null);
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(needWriteToDebug: true, needWriteToLogFile: true, ownTitle: "[ParameterSetting]", otherMessage: "", ex: ex);
            }
        }

        /// <summary>
        /// The reset logic is handled by ParametersUnitLib, which receives this node.
        /// </summary>
        public void ReplaceSelectedToDefault()
        {
            ParametersUnitLib.ReplaceSelectedToDefault(this);
        }

        /// <summary>
        /// Replace group and parameters from list to default list from DDF.
        /// </summary>
        public void ReplaceAllToDefault()
        {
            ParametersUnitLib.ReplaceAllToDefault(this);
        }

        /// <summary>
        /// The checks run in order: device resource, connection, oscilloscope capture, run status.
        /// warningMessage is always returned empty here.
        /// </summary>
        public bool PreDownloadCheck(out string errorMessage, out string warningMessage)
        {
            var ret = true;
            errorMessage = string.Empty;
            warningMessage = string.Empty;
            try
            {
                // With no resource or no communication object, the result is false and both
                // messages stay empty.
                if (vfdResource == null || vfdResource?.Communication == null)
                {
                    return false;
                }

                // A lost connection gives false at once with the communication-failure text.
                if (!IsConnected)
                    {
                    ret = false;
                    errorMessage = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    return false;
                }

                // While an oscilloscope capture is running, an information box is shown and the
                // result is false with no error message, so callers must not rely on the text
                // being set.
                if (vfdResource.FunctionExecutionStatus.IsAvailble && vfdResource.FunctionExecutionStatus.GetFunctionExecutionStatus(FuncExe.OscilloscopeCapturing))
                {
                    var title = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MSG_PARAMETERSETTING_SCOPECAPTURING"), title, MessageBoxImage.Information);
                    return false;
                }
                bool isRunning = false;
                // The run status read can fail, which gives a device-settings error; if it
                // succeeds and the drive is running, the run-warning text is returned instead.
                if (!vfdResource.CheckRunStatus(out isRunning))
                {
                    ret = false;
                    errorMessage = vfdResource.DeviceName + "-" + UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                }
                else if (isRunning)
                {
                    ret = false;
                    errorMessage = vfdResource.DeviceName + "-" + UIFrameworkManager.LanguageManager.GetString("CMS_PAE_VFD_RUN_WARNING");
                }
            }
            catch (Exception ex)
            {
                ret = false;
                ParametersUnitLib.WriteErrorLogMessage(needWriteToDebug: true, needWriteToLogFile: true, ownTitle: "[ParameterSetting]", otherMessage: "", ex: ex);
            }
            return ret;
        }

        /// <summary>
        /// Like the pre-download check, except that a running drive is allowed and the connected
        /// device must be verified instead.
        /// </summary>
        public bool PreUploadCheck(out string errorMessage, out string warningMessage)
        {
            var ret = true;
            errorMessage = string.Empty;
            warningMessage = string.Empty;
            try
            {
                if (vfdResource == null || vfdResource?.Communication == null)
                {
                    return false;
                }

                if (!IsConnected)
                {
                    ret = false;
                    errorMessage = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    return false;
                }

                if (vfdResource.FunctionExecutionStatus.IsAvailble && vfdResource.FunctionExecutionStatus.GetFunctionExecutionStatus(FuncExe.OscilloscopeCapturing))
                {
                    var title = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MSG_PARAMETERSETTING_SCOPECAPTURING"), title, MessageBoxImage.Information);
                    return false;
                }

                // A mismatch on the first verification is retried once before the check fails.
                bool result = vfdResource.Communication.VerifyConnectedDevice() == VerifyDeviceResultType.Matched;
                if (!result) result = vfdResource.Communication.VerifyConnectedDevice() == VerifyDeviceResultType.Matched;
                if (!result)
                {
                    ret = false;
                    errorMessage = vfdResource.DeviceName + "-" + UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                }
            }
            catch (Exception ex)
            {
                ret = false;
                ParametersUnitLib.WriteErrorLogMessage(needWriteToDebug: true, needWriteToLogFile: true, ownTitle: "[ParameterSetting]", otherMessage: "", ex: ex);
            }
            return ret;
        }

        public void InvokeCustomerGroupCollectionChanged()
        {
            // Reset tells listeners to rebuild their whole view of the custom groups, not to apply
            // a single change.
            CustomerGroupCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void InvokeParametersListChanged()
        {
            // Raises a Reset notification so that views of the parameter list reload it
            // completely.
            ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion
    }
}
