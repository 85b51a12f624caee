/*
 * Exports parameter groups to a spreadsheet and builds parameter groups for a drive's parameter
 * setting from its device description. ExportToXlsParameter writes one sheet per group and sizes
 * the columns with CaculateMaxColumnLength, which measures the localized header texts and the text
 * each parameter will show. ParserDdfXml fills _groups in one of two ways: from the cached
 * configuration for the current culture and product when its version matches the module
 * description, or by parsing ParameterGroup elements from the description file. It then registers
 * every group in totalParameter, links bit parameters to their parents and rebuilds the selected
 * group. AppendXml and ParserXml hand project-file saving and loading to VfdParamFormatManager,
 * while the export, width and description methods catch exceptions and log them through
 * ParametersUnitLib.
 */
using DevExpress.Export.Xl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Vfd.Function.Parameter.Utility.FileFormatManager;
using PelreLin.DranoVel.Product.DescriptionFile;
using System.Text;
using System.Globalization;
using PelreLin.DranoVel.UIFramework;



namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    public abstract partial class VfdParameterSettingBase : VfdNodeBase, IVfdParameterSetting, IDisposable, IParametersUnit, INotifyPropertyChanged
    {
        /// <summary>
        /// Writes one worksheet per group: a header row of localized column names, then one row of
        /// ten cells per parameter. When the document or the dictionary is null it only logs; an
        /// empty dictionary is skipped without any log, since only null is reported.
        /// </summary>
        private void ExportToXlsParameter(IXlDocument document, Dictionary<string, IParameterItem[]> parameters)
        {
            try
            {
                if (document != null && parameters != null && parameters.Count > 0)
                {
                    // The first formatting marks default-value cells of parameters whose value
                    // differs from their default; the second colors the header cells.
                    XlCellFormatting blueCellFormatting = new XlCellFormatting();
                    blueCellFormatting.Fill = XlFill.SolidFill(XlColor.FromArgb(250, 250, 0));
                    XlCellFormatting greenCellFormatting = new XlCellFormatting();
                    greenCellFormatting.Fill = XlFill.SolidFill(XlColor.FromArgb(0, 148, 148));
                    // exportpara is what gets written; in the nested case it holds the groups
                    // merged by the first segment of their group index.
                    Dictionary<string, IParameterItem[]> exportpara = new Dictionary<string, IParameterItem[]>();
                    int idx = 0;
                    bool hasSeparatorGroup = false;
                    // A backslash in any key means groups are nested, and each top-level segment
                    // then becomes one sheet. Example: groups whose first parameter has group
                    // index "A\B" and "A\C" both land under "A", with their arrays concatenated in
                    // dictionary order.
                    if (parameters.Any(x => x.Key.Contains(@"\")))
                    {
                        hasSeparatorGroup = true;
                        foreach (var group in parameters)
                        {
                            // Reads the first parameter of each group, so an empty array throws
                            // here and the outer catch ends the export after logging.
                            var groupName = (group.Value[0] as VfdParameter)?.groupIndex.Split(new char[] { '\\' }).FirstOrDefault();
                            if (exportpara.ContainsKey(groupName))
                            {
                                exportpara[groupName] = exportpara[groupName].Concat(group.Value).ToArray();
                            }
                            else
                            {
                                exportpara.Add(groupName, group.Value);
                            }
                        }
                    }
                    else
                    {
                        // Without nesting, the input dictionary is used as it is.
                        exportpara = parameters;
                    }

                    foreach (var group in exportpara)
                    {
                        Dictionary<string, int> obj = new Dictionary<string, int>();
                        // In the flat case groupIndex, taken from the first parameter, is expected
                        // to look like "P3" so that its number can be parsed.
                        string groupIndex = (group.Value[0] as VfdParameter)?.groupIndex;
                        int resultValue = -1;
                        // In the flat case the sheet number starts as the group's position idx and
                        // is then replaced by the number in the group index: "P03" becomes "03"
                        // and parses to 3. A failed parse leaves resultValue at 0, because
                        // int.TryParse sets its out value to zero, so that sheet becomes "Group0".
                        if (!hasSeparatorGroup)
                        {
                            resultValue = idx;
                            if (!string.IsNullOrEmpty(groupIndex))
                            {
                                var parseStatus = int.TryParse(groupIndex.Replace("P", ""), out resultValue);
                                if (parseStatus == false)
                                {
                                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groupNumber parse failed");
                                }
                            }
                            else
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groupIndex is null");
                            }
                        }
                        // Returns one entry per column, mapping header text to the longest text
                        // length, in the same order in which the cells below are written.
                        obj = CaculateMaxColumnLength(group, groupIndex);
                        using (IXlSheet xlSheet = document.CreateSheet())
                        {
                            // The sheet name is "Group" plus the parsed number in the flat case,
                            // e.g. "Group3", or plus the merged top-level key in the nested case,
                            // e.g. "GroupA".
                            if (!hasSeparatorGroup) xlSheet.Name = "Group" + resultValue.ToString();
                            else xlSheet.Name = "Group" + group.Key;
                            foreach (KeyValuePair<string, int> kvp1 in obj)
                            {
                                using (IXlColumn column = xlSheet.CreateColumn())
                                {
                                    // Adds two characters of padding beyond the longest text; e.g.
                                    // a longest description of 30 characters gives width 32.
                                    column.WidthInCharacters = (float)(kvp1.Value + 2);
                                }
                            }
                            // Header row: the dictionary keys are the localized column names,
                            // written in the same enumeration order as the widths above.
                            using (IXlRow row = xlSheet.CreateRow())
                            {
                                foreach (KeyValuePair<string, int> kvp1 in obj)
                                {
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = kvp1.Key;
                                        cell.ApplyFormatting(greenCellFormatting);
                                    }
                                }
                            }
                            // index2 numbers the parameters within the sheet for the flat-case
                            // name column.
                            var index2 = 0;
                            foreach (VfdParameter para in group.Value)
                            {
                                using (IXlRow row = xlSheet.CreateRow())
                                {
                                    // Nested groups show the parameter's own Id; flat groups show
                                    // a generated name such as "03-00", "03-01", built from the
                                    // two-digit group number and the parameter's position.
                                    if (hasSeparatorGroup)
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = para.Id;
                                        }
                                    }
                                    else
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = resultValue.ToString("00") + "-" + index2.ToString("00");
                                        }
                                    }
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = para.AddressText;
                                    }
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = para.Description;
                                    }
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = para.Unit;
                                    }
                                    // Value-type parameters write their numeric buffer, actual and
                                    // default values with the invariant culture, so the output
                                    // does not follow the user's regional settings; other field
                                    // types use their prepared texts.
                                    if (para.FieldType == FieldType.Value)
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = para.BufferValue.ToString(CultureInfo.InvariantCulture);
                                        }
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = para.Value.ToString(CultureInfo.InvariantCulture);
                                        }
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = para.Configure.Default.ToString(CultureInfo.InvariantCulture);
                                            // Only the default column is highlighted, and only
                                            // when the parameter's value differs from its default.
                                            if (para.IsNotEqualToDefaultValue)
                                            {
                                                cell.ApplyFormatting(blueCellFormatting);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = para.BufferValueText;
                                        }
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = para.ValueText;
                                        }
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = para.DefaultValueText;
                                            if (para.IsNotEqualToDefaultValue)
                                            {
                                                cell.ApplyFormatting(blueCellFormatting);
                                            }
                                        }
                                    }

                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = para.MinimumText;
                                    }
                                    using (IXlCell cell = row.CreateCell())
                                    {
                                        cell.Value = para.MaximumText;
                                    }
                                    // The last column states the access mode;
                                    // CaculateMaxColumnLength measures the same two words so the
                                    // width fits.
                                    if (para.IsReadOnly)
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = "Read-Only";
                                        }
                                    }
                                    else
                                    {
                                        using (IXlCell cell = row.CreateCell())
                                        {
                                            cell.Value = "Writable";
                                        }
                                    }
                                }
                                index2++;
                            }
                        }
                        // idx counts the sheets written and only feeds the flat-case fallback
                        // number when a group index is missing.
                        idx++;
                        obj = null;
                    }
                }
                else
                {
                    // Both conditions are checked, so a call with both arguments null logs two
                    // messages.
                    if (document == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "document is null");
                    }
                    if (parameters == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameters is null");
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", e);
            }
        }


        /// <summary>
        /// Builds the width table for one sheet: it seeds each localized header text with its own
        /// length, then raises each entry to the longest text any parameter will show in that
        /// column. Header strings must be distinct, since Add on an existing key throws; the catch
        /// then logs, and the partly filled table is still returned.
        /// </summary>
        private Dictionary<string, int> CaculateMaxColumnLength(KeyValuePair<string, IParameterItem[]> group, string groupIdx)
        {
            var _maxLength = new Dictionary<string, int>();
            try
            {
                // The order of these Add calls is the header order the export uses, matching the
                // cell order of each data row.
                _maxLength.Add(UIFrameworkManager.LanguageManager.GetString("BOP_NAME"), UIFrameworkManager.LanguageManager.GetString("BOP_NAME").Length);
                _maxLength.Add(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ADDRESS"), UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ADDRESS").Length);
                _maxLength.Add(UIFrameworkManager.LanguageManager.GetString("BOP_DESCRIPTION"), UIFrameworkManager.LanguageManager.GetString("BOP_DESCRIPTION").Length);
                _maxLength.Add(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_UNIT"), UIFrameworkManager.LanguageManager.GetString("CMS_PAR_UNIT").Length);
                _maxLength.Add(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_INPUTVALUE"), UIFrameworkManager.LanguageManager.GetString("CMS_PAR_INPUTVALUE").Length);
                _maxLength.Add(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ACTUALVALUE"), UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ACTUALVALUE").Length);
                _maxLength.Add(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DEFAULTVALUE"), UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DEFAULTVALUE").Length);
                _maxLength.Add(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MINIMUM"), UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MINIMUM").Length);
                _maxLength.Add(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MAXIMUM"), UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MAXIMUM").Length);
                _maxLength.Add(UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ATTRIBUTE"), UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ATTRIBUTE").Length);
                int idx = 0;
                foreach (IParameterItem para in group.Value)
                {
                    // The name column is measured as groupIdx plus "-" and a two-digit position;
                    // e.g. "P03" at position 4 gives "P03-04", length 6.
                    _maxLength[UIFrameworkManager.LanguageManager.GetString("BOP_NAME")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("BOP_NAME")], (groupIdx + "-" + idx.ToString("00")).Length);
                    _maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ADDRESS")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ADDRESS")], para.AddressText.Length);
                    _maxLength[UIFrameworkManager.LanguageManager.GetString("BOP_DESCRIPTION")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("BOP_DESCRIPTION")], para.Description.Length);
                    _maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_UNIT")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_UNIT")], para.Unit.Length);
                    // The input column is measured from BufferValueText for every parameter,
                    // including Value-type ones that the export writes as numbers.
                    _maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_INPUTVALUE")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_INPUTVALUE")], para.BufferValueText.Length);
                    // An empty actual-value text counts as one character.
                    if (string.IsNullOrEmpty(para.ValueText))
                    {
                        _maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ACTUALVALUE")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ACTUALVALUE")], 1);
                    }
                    else
                    {
                        _maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ACTUALVALUE")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ACTUALVALUE")], para.ValueText.Length);
                    }
                    _maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DEFAULTVALUE")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DEFAULTVALUE")], para.DefaultValueText.Length);
                    _maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MINIMUM")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MINIMUM")], para.MinimumText.Length);
                    _maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MAXIMUM")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MAXIMUM")], para.MaximumText.Length);
                    // Mirrors the attribute text written by the export so that the widths agree.
                    string attribution = string.Empty;
                    if (para.IsReadOnly)
                    {
                        attribution = "Read-Only";
                    }
                    else
                    {
                        attribution = "Writable";
                    }
                    _maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ATTRIBUTE")] = Math.Max(_maxLength[UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ATTRIBUTE")], attribution.Length);
                    idx++;
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", e);
            }
            return _maxLength;
        }


        /// <summary>
        /// Serialization is handed entirely to VfdParamFormatManager.Save, which receives this
        /// whole setting and the target element.
        /// </summary>
        public override void AppendXml(XElement source)//將參數存檔至Project File中
        {
            VfdParamFormatManager.Save(this, source);
        }


        /// <summary>
        /// Loads parameter values from a project element together with the device's firmware
        /// version text, then refreshes an open view.
        /// </summary>
        public override void ParserXml(XElement source)
        {
            VfdParamFormatManager.Load(this, source, vfdResource.FirmwareVersionText);
            // If a view exists, its view model is reloaded from this setting on the UI thread;
            // Dispatcher.Invoke blocks until the reload finishes, so a caller on a worker thread
            // waits for it.
            if (_parameterSettingView != null)
            {
                VfdParameterSettingViewModel vm;
                vm = _parameterSettingView.DataContext as VfdParameterSettingViewModel;
                if (vm != null) Application.Current.Dispatcher.Invoke(() => { vm.ReloadParameterViewModel(this); });
            }
        }

        /// <summary>
        /// Fills _groups from the module's description, registers every group's parameters in
        /// totalParameter, links bit parameters to their parents and rebuilds the selected group.
        /// It needs both vfdResource and ModuleDDF and otherwise only logs.
        /// </summary>
        private void ParserDdfXml()
        {
            try
            {
                bool hasSeparatorGroup = false;
                if (vfdResource != null && ModuleDDF != null)//讀取DDF上資料
                {
                    bool hasChangedCfg = false;
                    var tempD = new KeyValuePair<string, Dictionary<VfdParameterGroup, List<VfdConfiguration>>>();
                    // TotalConfiguration is keyed by culture name and then by product code; the
                    // first entry under that product holds a version key and the group
                    // configurations, and only that first entry is considered.
                    if (VfdConfiguration.TotalConfiguration.Count > 0)
                    {
                        var currectKey = UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
                        // hasChangedCfg is true only when both the current culture and the product
                        // code are present in the cache.
                        hasChangedCfg = VfdConfiguration.TotalConfiguration.ContainsKey(currectKey) && VfdConfiguration.TotalConfiguration[currectKey].ContainsKey(ModuleDDF.Product.ProdCode);
                        if (hasChangedCfg) tempD = VfdConfiguration.TotalConfiguration[currectKey][ModuleDDF.Product.ProdCode].ElementAt(0);
                    }
                    // The cached configuration is reused only if its version equals the module's
                    // current version; otherwise the description file is parsed again.
                    if (hasChangedCfg && tempD.Key == ModuleDDF.CurrentVersion)
                    {
                        _groups.Clear();
                        foreach (var parameterGroup in tempD.Value)
                        {
                            VfdParameterGroup y = new VfdParameterGroup(ModuleDDF.Product.ProdCode, ModuleDDF.CurrentVersion, parameterGroup);
                            // Each group is deep-copied, and only the copy is stored and
                            // subscribed; removing the handler before adding it keeps a single
                            // subscription.
                            var copyGroup = y.DeepCopy();
                            _groups.Add(copyGroup);
                            copyGroup.OnDataChanged -= VfdParameterGroup_OnDataChanged;
                            copyGroup.OnDataChanged += VfdParameterGroup_OnDataChanged;
                        }
                    }
                    else
                    {
                        // Reads the parameter data for the current language type; every
                        // ParameterGroup element anywhere below it becomes one group.
                        XElement source = this.ModuleDDF.ReadParameterData(this._languageType);
                        IEnumerable<XElement> xmlGroupNodes = source?.Descendants("ParameterGroup");
                        if (source != null && xmlGroupNodes != null && xmlGroupNodes.Count() > 0)
                        {
                            // A single backslash in any group Id switches every group to separator
                            // titles.
                            if (xmlGroupNodes.Any(x => x.Attribute("Id").Value.Contains(@"\")))
                            {
                                hasSeparatorGroup = true;
                            }
                            this._groups.Clear();
                            foreach (XElement node in xmlGroupNodes)//Parser各群組
                            {
                                // Flat groups get "P" plus the Id, e.g. Id "5" gives "P5". With
                                // separators, a numeric first segment becomes a letter counted
                                // from 'A', and each further segment is appended to the last part
                                // of the title so far. Example: Id "1\2\3" gives "B", then "B\B2",
                                // then "B\B2\B23". A non-numeric first segment falls back to "P"
                                // plus that segment.
                                string groupTitle = "P";
                                var groupSplit = node.Attribute("Id").Value.Split(new char[] { '\\' });
                                int index = 0;
                                if (hasSeparatorGroup && int.TryParse(groupSplit[0], out index))
                                {
                                    var correntG = (char)('A' + index);
                                    groupTitle = correntG.ToString();
                                    for (int i = 1; i < groupSplit.Length; i++)
                                    {
                                        groupTitle += @"\" + groupTitle.Split(new char[] { '\\' }).LastOrDefault() + groupSplit[i];
                                    }
                                }
                                else
                                {
                                    groupTitle += groupSplit[0];
                                }
                                // The constructor receives the computed title, the separator flag
                                // and DoWidestRange; as in the cached path, only the deep copy is
                                // kept and subscribed.
                                VfdParameterGroup t = new VfdParameterGroup(ModuleDDF.Product.ProdCode, ModuleDDF.CurrentVersion, node, groupTitle, hasSeparatorGroup, DoWidestRange);
                                var copyGroup = t.DeepCopy();
                                this._groups.Add(copyGroup);
                                copyGroup.OnDataChanged -= VfdParameterGroup_OnDataChanged;
                                copyGroup.OnDataChanged += VfdParameterGroup_OnDataChanged;    
                            }
                        }
                        else
                        {
                            // When the source is present but has no ParameterGroup elements,
                            // neither message is logged.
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
                    // Runs for either source. totalParameter.Add throws if a group name is already
                    // present, which the outer catch logs and which stops the remaining
                    // registration.
                    if (this._groups != null && this._groups.Count() > 0)
                    {
                        foreach (var group in _groups)
                        {
                            this.totalParameter.Add(group.Name, group.Parameters);
                            foreach (VfdParameter para in group.Parameters)
                            {
                                if (para != null)
                                {
                                    // Only parameters whose configuration marks them as bit
                                    // children are linked; a null Configure counts as not a child.
                                    if (para.Configure?.IsBitParmeterChildren == true)
                                    {
                                        SetBitParentParam(para);
                                    }
                                }
                            }
                        }
                        // The selected group is rebuilt from this setting after all groups are
                        // registered and becomes the only entry of customerParameterGroup; its
                        // CollectionChanged is wired to the same handler as the groups' data
                        // changes.
                        selectedParameterGroup = new SelectedParameterGroup(this);
                        customerParameterGroup.Clear();
                        customerParameterGroup.Add(selectedParameterGroup.Name, (ParameterCustomerGroup)selectedParameterGroup);
                        selectedParameterGroup.CollectionChanged -= VfdParameterGroup_OnDataChanged;
                        selectedParameterGroup.CollectionChanged += VfdParameterGroup_OnDataChanged;
                    }
                    else if (this._groups == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null");
                    }
                }
                else
                {
                    // Only the first missing dependency is logged.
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
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", e);
            }
        }
        /// <summary>
        /// Links a bit parameter to the parameter whose Id equals its own Id up to the last '.',
        /// e.g. "3.05.2" looks up "3.05". The link is set only when that parameter exists and is
        /// itself a Bit field; otherwise nothing changes. An Id with no '.' makes Substring throw,
        /// which the caller's catch logs.
        /// </summary>
        private void SetBitParentParam(IParameterItem bitParam)
        {
            string parentId = bitParam.Id.Substring(0, bitParam.Id.LastIndexOf('.'));
            var parentParam = GetParameterById(parentId, false);
            if (parentParam != null && parentParam.FieldType == FieldType.Bit)
            {
                bitParam.SetParentParameter(parentParam);
            }
        }
    }
}
