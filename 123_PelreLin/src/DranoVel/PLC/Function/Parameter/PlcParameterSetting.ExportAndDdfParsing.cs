/*
 * Imports and exports the device's parameter setting as encrypted XML files picked through file
 * dialogs, and builds the parameter groups either from a per-language configuration held in
 * PlcConfiguration.TotalConfiguration or from the device description data read through
 * PlcResource. Export writes device information and then this setting's own XML into one root.
 * Import decrypts a file, checks each root's DeviceDescription against the current resource, and
 * parses a match into a new, separate PlcParameterSetting. ParserDdfXml fills groups, the
 * read-grouping dictionary, the association list and totalParameter, then wires parameter events
 * and sets group visibility. ReloadParserDdfXml rebuilds groups for a new language and copies
 * names and configuration onto the existing groups by position.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Plc.Function.Parameter.Utility.FileFormatManager;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using System;
using System.Windows;
using PelreLin.DranoVel.UIFramework;
using System.Windows.Forms;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using DeviceFile = PelreLin.DranoVel.IO.File;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class PlcParameterSetting : PlcNodeBase, ICredential, IPlcParameterSetting
    {
        #region  - [Public Method] -
		/// <summary>
		/// Import 出來的 compare parameter
		/// </summary>
		/// <param name="compareFilePath">匯入檔案的path</param>
		/// <returns></returns>
		public IParametersUnit ImportCompareParameters(out string compareFilePath)
        {
            // Stays null unless a node matches, so null comes back on cancel, a missing file, a
            // mismatch, a null decrypted document or an exception.
            IParametersUnit importedParam = null;
			string filePath = string.Empty;
            OpenFileDialog fileDialog = new OpenFileDialog();
            // string.Format with no arguments returns the text unchanged, so the dialog lists only
            // .diapar files.
            string filter = string.Format(@"Parameter files|*.diapar");
            fileDialog.Filter = filter;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                filePath = fileDialog.FileName;
                // With no extension, ".par" is appended before the existence check, so a chosen
                // name "setting" is looked up as "setting.par".
                if (!System.IO.Path.HasExtension(filePath))
                {
                    filePath = filePath + ".par"; //如果選擇檔案沒有副檔名時並且取消顯示副檔名,自動加入預設副檔名
                }
				//If file exists, import the file data and set it into parameter setting.
				if (DeviceFile.IsExist_File(filePath))
                {
                    try
                    {
                        // When decryption yields null, nothing is imported and no message is added
                        // to the error list.
                        XDocument doc = CryptionService.DecryptXml(filePath);
                        if (doc != null)
                        {
                            // Every NODE_NAME element in the file is checked. Each match replaces
                            // importedParam and adds its own success message, so with several
                            // matches the last one is returned. Each mismatch adds an error
                            // message.
                            foreach (XElement node in doc.Descendants(NODE_NAME))
                            {
                                // With no DeviceDescription child, the next line throws. The catch
                                // below turns that into the inappropriate-file message.
                                var deviceDescriptionNodeR = node.Element("DeviceDescription");
                                var moduleCodeString = deviceDescriptionNodeR.Attribute("ProductCode")?.Value;
                                var productClassString = deviceDescriptionNodeR.Attribute("ProductClass")?.Value;
                                var currentVersionIString = deviceDescriptionNodeR.Attribute("CurrentVersion")?.Value;
                                // All three attributes must equal the current resource's product
                                // code, product class code and current version as strings. A
                                // missing attribute gives null and does not match a non-null
                                // resource value.
                                if (moduleCodeString == PlcResource.DeviceDescription.Product.ProdCode &&
                                    productClassString == PlcResource.DeviceDescription.Product.ProdClassCode &&
                                    currentVersionIString == PlcResource.DeviceDescription.CurrentVersion)
                                {
                                    if (node != null)
                                    {
                                        // A new instance is built on the same PlcResource, so this
                                        // setting's own values are left unchanged and the caller
                                        // gets a separate copy for comparison.
                                        importedParam = new PlcParameterSetting(PlcResource);
                                        importedParam.ParserXml(node);

                                        // Reports the success in the Build error list and brings
                                        // that list into view.
                                        ErrorListManager.AddItem
                                            (ErrorListType.Build,
                                            ErrorListItemType.Information,
                                            UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL"),
                                            UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
                                            DeviceName, string.Empty);
                                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                                    }
                                        
                                }
                                else
                                {
                                    // The node belongs to another product, class or version, so it
                                    // is reported as an inappropriate file and skipped.
                                    ErrorListManager.AddItem
                                        (ErrorListType.Build,
                                        ErrorListItemType.Error,
                                        UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"),
                                        UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
                                        DeviceName, string.Empty);
                                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while decrypting or parsing is shown as the same
                        // inappropriate-file message, and the exception text is logged.
                        ErrorListManager.AddItem
                                    (ErrorListType.Build,
                                    ErrorListItemType.Error,
                                    UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"),
                                    UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
                                    DeviceName, string.Empty);
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);

                        LogService.Error(ex.Message);
                    }
                }
			}
            // Set after the dialog closes in every case. It is empty when the dialog was cancelled
            // and holds the chosen path (with ".par" added when needed) even if the import failed.
            compareFilePath = filePath;
            return importedParam;
		}

        /// <summary>
        /// Cancelling the dialog does nothing. Success adds an information message, and any
        /// exception is shown in the Build error list and logged. The caller gets no result.
        /// ExportParametersWithDialogResult is the variant that returns the outcome.
        /// </summary>
        public void ExportParameters()
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                string filter = string.Format(@"Parameter files|*.diapar");
                saveFileDialog.Filter = filter;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string path = saveFileDialog.FileName;
                    XDocument myXDoc =
                        new XDocument(
                            new XDeclaration("1.0", "utf-8", "yes"),
                            new XComment("Plc parameter file"));

                    XElement rootXElement =
                        new XElement(
                            NODE_NAME);

                    // Device information goes into the root before the parameters.
                    // ImportCompareParameters checks each NODE_NAME element through its
                    // DeviceDescription child.
                    PlcResource.AppendDeviceInforXML(rootXElement);

                    // The root is attached now and filled afterwards. The document holds this same
                    // element, so what AppendXml adds later is part of the saved file.
                    myXDoc.Add(rootXElement);

                    // Delegates to PlcParamFormatManager.Save. ParserXml reads the same layout
                    // back through PlcParamFormatManager.Load.
                    AppendXml(rootXElement);

                    // Encrypts the whole document and writes it to the chosen path.
                    // ImportCompareParameters reverses this with CryptionService.DecryptXml.
                    CryptionService.EncryptXml(myXDoc, path);

                    ErrorListManager.AddItem
                            (ErrorListType.Build,
                            ErrorListItemType.Information,
                            UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXPORTSUCCESSFUL"),
                            UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
                            DeviceName, string.Empty);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                }
            }
            catch (Exception ex)
            {
                ErrorListManager.AddItem
                            (ErrorListType.Build,
                            ErrorListItemType.Error,
                            ex.Message,
                            UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
                            DeviceName, string.Empty);
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);

                LogService.Error(ex.Message);
            }
        }
        /// <summary>
        /// Same export steps as ExportParameters, but it returns true once the file is written,
        /// null when the dialog is cancelled and false after an exception. No success message is
        /// added.
        /// </summary>
        public bool? ExportParametersWithDialogResult()
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                string filter = string.Format(@"Parameter files|*.diapar");
                saveFileDialog.Filter = filter;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string path = saveFileDialog.FileName;
                    XDocument myXDoc =
                        new XDocument(
                            new XDeclaration("1.0", "utf-8", "yes"),
                            new XComment("Plc parameter file"));

                    XElement rootXElement =
                        new XElement(
                            NODE_NAME);

                    PlcResource.AppendDeviceInforXML(rootXElement);

                    myXDoc.Add(rootXElement);

                    AppendXml(rootXElement);

                    CryptionService.EncryptXml(myXDoc, path);
                    return true;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                ErrorListManager.AddItem
                            (ErrorListType.Build,
                            ErrorListItemType.Error,
                            ex.Message,
                            UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
                            DeviceName, string.Empty);
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);

                LogService.Error(ex.Message);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 獲得廠商自定義參數讀取規則相關的數據
        /// 參數一對一/分組讀取，key為次數，value為參數編號
        /// </summary>
        /// <param name="readParaXElement">所有參數數據</param>
        /// <param name="paramRW_Dic"></param>
        void GetParamRWGroupingData(XElement readParaXElement, out Dictionary<int, List<int>> paramRW_Dic)
		{
            // A new dictionary is always created, so the caller gets an empty one when the element
            // or its PARAM_NAME child is null.
            paramRW_Dic = new Dictionary<int, List<int>>();
            var para = readParaXElement?.Element(PARAM_NAME);
            if (para != null)
            {
                int count = 0;
                // Descendants walks nested elements at every depth, and each one gets its own key.
                var descendants = para.Descendants();
                foreach (var node in descendants ?? Enumerable.Empty<XElement>())
                {
                    List<int> list = new List<int>(); 
                    // ParamNo is a '|'-separated list of single numbers or ranges. For example
                    // "1|3-5|9" gives [1, 3, 4, 5, 9]. An element without ParamNo still gets an
                    // entry with an empty list.
                    var digital = node.Attribute("ParamNo")?.Value.Split('|');
                    foreach (var str in digital ?? Enumerable.Empty<string>())
                    {
                        var strings = str.Split('-');
                        // A single number. If TryParse fails, j is 0 and 0 is added.
                        if (strings.Count() == 1)//index
                        {
                            int.TryParse(strings[0], out int j);
                            list.Add(j);
                        }
                        else//區間
                        {
                            // An inclusive range such as "3-5", which adds 3, 4 and 5. When the
                            // start is greater than the end, nothing is added, and any text after
                            // a second '-' is ignored.
                            int.TryParse(strings[0], out int i);
                            int.TryParse(strings[1], out int j);
                            for (var index = i; index <= j; index++)
                            {
                                list.Add(index);
                            }
                        }
                    }

                    // Keys are zero-based positions in document order, so the third descendant is
                    // stored under key 2.
                    paramRW_Dic.Add(count, list);
                    count++;
                }
              
            }
        }
		#region [Override]
		/// <summary>
		/// [Override PlcNodeBase] GetLatestProjectStructure
		/// </summary>
		/// <returns></returns>
		public override object GetLatestProjectStructure()
        {
            // Builds the project-file form of this setting through PlcParamFormatManager.
            return PlcParamFormatManager.GetLatestProjectParameterSetting(this);
        }
        
        /// <summary>
        /// [Override PlcNodeBase] LoadProjectStructure
        /// </summary>
        /// <param name="projectDevice"></param>
        public override void LoadProjectStructure(Project_Device projectDevice)
        {
            // The base class loads its part of the device first, then the ParameterSetting section
            // is applied to this instance.
            base.LoadProjectStructure(projectDevice);
            PlcParamFormatManager.Load(this, projectDevice.ParameterSetting);
        }

        /// <summary>
        /// Loads into the instance passed in, not into this one.
        /// </summary>
        public void LoadProjectStructureForHWModule(PlcParameterSetting plcParameterSetting, Project_ParameterSetting project_ParameterSetting)
        {
            PlcParamFormatManager.Load(plcParameterSetting, project_ParameterSetting);
        }

        /// <summary>
        /// [Override PlcNodeBase] AppendXml
        /// </summary>
        /// <param name="source"></param>
        public override void AppendXml(XElement source)
        {
            PlcParamFormatManager.Save(this, source);
        }

        /// <summary>
        /// [Override PlcNodeBase] ParserXml
        /// </summary>
        /// <param name="source"></param>
        public override void ParserXml(XElement source)
        {
            // Used by ImportCompareParameters on a fresh instance to read one NODE_NAME element.
            PlcParamFormatManager.Load(this, source);
        }

        public void ParserDdfXml()
        {
            //Step1.讀取multilanguage.xml 取得文件中是否有cftxt的資料
            bool isOfflineConfiguration = false;
            // The default KeyValuePair has a null Key and Value. It is only read when
            // isOfflineConfiguration is true.
            var multiLanguageConfiguration = new KeyValuePair<string, Dictionary<PlcParameterGroup, List<PlcConfiguration>>>();
            if(PlcConfiguration.TotalConfiguration.Count > 0)
            {
                var languageCulture = UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
                // TotalConfiguration is looked up first by the current culture name, then by
                // product code. Both keys must exist for the configuration path to be used.
                isOfflineConfiguration = PlcConfiguration.TotalConfiguration.ContainsKey(languageCulture) &&
                 PlcConfiguration.TotalConfiguration[languageCulture].ContainsKey(PlcResource.DeviceDescription.Product.ProdCode);
                
                if(isOfflineConfiguration)
                    multiLanguageConfiguration = PlcConfiguration.TotalConfiguration[languageCulture][PlcResource.DeviceDescription.Product.ProdCode].ElementAt(0);
            }

            //Step2.檢視是否有"提供出來的文件" 與 版號一致
            if (isOfflineConfiguration && multiLanguageConfiguration.Key == PlcResource.DeviceDescription.CurrentVersion)
            {
                //Step3.1 Re-Initial parameterGroup
                if (ProductParamRW_Dic.ContainsKey(PlcResource.DeviceDescription.Product.ProdCode))
                    paramRW_Dic = ProductParamRW_Dic[PlcResource.DeviceDescription.Product.ProdCode];

                foreach (var parameterDeviceDescriptionData in multiLanguageConfiguration.Value)
                {
                    // Each group is built straight from a configuration entry, and a shallow copy
                    // of it goes into groups.
                    PlcParameterGroup parameterGroup = new PlcParameterGroup(parameterDeviceDescriptionData);
                    groups.Add(parameterGroup.ShallowCopy());
                }
            }
            else
            {
                //Step3.2 Re-Initial parameterGroup
                XElement deviceDescriptionDetail = PlcResource.ReadParameterData();
                // ReadParameterData can return null. The null-conditional then leaves
                // parameterGroups null, and the group loop is skipped.
                IEnumerable<XElement> parameterGroups = deviceDescriptionDetail?.Descendants("ParameterGroup");

                // The grouping is always recomputed here, but it is stored under the product code
                // only the first time. A later parse of the same product code keeps the stored
                // dictionary.
                paramRW_Dic = null;
                GetParamRWGroupingData(deviceDescriptionDetail ,out paramRW_Dic);

                if (!ProductParamRW_Dic.ContainsKey(PlcResource.DeviceDescription.Product.ProdCode))
                    ProductParamRW_Dic.Add(PlcResource.DeviceDescription.Product.ProdCode, paramRW_Dic);

                if (deviceDescriptionDetail != null && parameterGroups != null)
                {
                    foreach (XElement parameterGroup in parameterGroups)
                    {
                        PlcParameterGroup groupParameter = new PlcParameterGroup(
                            PlcResource.DeviceDescription.Product.ProdCode,
                            PlcResource.DeviceDescription.CurrentVersion,
                            parameterGroup,
                            registerList,
                            paramRW_Dic);

                        groups.Add(groupParameter.ShallowCopy());
                    }
                }

                // Only the first OrphanParameterGroup element is used, and it is added after all
                // regular groups. The && evaluates Any() only when the detail is non-null, so a
                // null sequence is never enumerated.
                IEnumerable<XElement> orphanParameterGroupNodes = deviceDescriptionDetail?.Descendants("OrphanParameterGroup");
                if (deviceDescriptionDetail != null && orphanParameterGroupNodes.Any())
                {
                    PlcParameterGroup orphanParameterGroup = new PlcParameterGroup(
                        PlcResource.DeviceDescription.Product.ProdCode,
                        PlcResource.DeviceDescription.CurrentVersion,
                        orphanParameterGroupNodes.ElementAt(0),
                        registerList,
                        paramRW_Dic);

                    groups.Add(orphanParameterGroup.ShallowCopy());
                }
            }

            //Step3.3 Re-Initial _currentAssociationList
            if (_associationGroupDict.TryGetValue((PlcResource.DeviceDescription.Product.ProdCode, PlcResource.DeviceDescription.CurrentVersion), out var associationList))
            {
                _currentAssociationList = associationList;
            }
            else
            {
                XElement deviceDescriptionDetail = PlcResource.ReadParameterData();
                var associationGroupNodes = deviceDescriptionDetail?.Element("Association")?.Descendants("AssociationGroup");
                if (deviceDescriptionDetail != null && associationGroupNodes != null && associationGroupNodes.Any())
                {
                    ParserDdfAssociationGroupNodesXml(associationGroupNodes);
                }

            }

            if (Groups != null)
            {
                foreach (var groupItem in Groups)
                {
                    try
                    {
                        // An exception from Add is logged and the loop goes on, so the group's
                        // visibility and event wiring are still set.
                        totalParameter.Add(groupItem.Name, groupItem.Parameters);
                    }
                    catch (Exception ex)
                    {
                        LogService.Error("PlcParameterSetting: ParserDdfXml() occur exception...\n" + ex?.ToString());
                    }

                    // The orphan group is always fully hidden and never half-hidden, and its
                    // parameters get no event handlers.
                    if (groupItem.IsOrphanParameterGroup)
                    {
                        groupItem.IsHiddenParameterGroup = true;
                        groupItem.IsHalfHiddenParameterGroup = false;
                    }
                    else
                    {
                        foreach (PlcParameter parameterItem in groupItem.Parameters)
                        {
                            // Each parameter reports setting-view requests, value changes and
                            // association changes back to this object.
                            parameterItem.ShowSettingTriggered += ShowParameterSettingView;
                            parameterItem.OnParameterValuesChanged += OnParameterValuesChanged;
                            parameterItem.OnAssociateParametersChanged += OnAssociateParametersChanged;

                            if (parameterItem.IsBitParmeterChildren)
                            {
                                // Bit-child parameters are linked to their parent parameter here.
                                this.SetBitParentParam(parameterItem);
                            }
                        }

                        // Visibility is adjusted only when ProductFunction is All. With RTU, every
                        // group is hidden except attribute 0x11, and 0x12 is also shown when the
                        // remote fieldbus is CANopen. Without RTU, groups with 0x11 or 0x12 are
                        // hidden and the others keep their current state. For example, an RTU on
                        // CANopen shows both 0x11 and 0x12.
                        if (ProductFunction == HWProductFunction.All)
                        {
                            if (IsRTU)
                            {
                                groupItem.IsHiddenParameterGroup = true;
                                if (groupItem.Attribute == 0x11)
                                {
                                    groupItem.IsHiddenParameterGroup = false;
                                }
                                switch (RemoteFieldbus)
                                {
                                    case FieldbusType.CANopen:
                                        {
                                            if (groupItem.Attribute == 0x12)
                                            {
                                                groupItem.IsHiddenParameterGroup = false;
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                if (groupItem.Attribute == 0x11 || groupItem.Attribute == 0x12)
                                {
                                    groupItem.IsHiddenParameterGroup = true;
                                }
                            }                              
                        }                        
                    }
                }

                // The selected group is rebuilt from this setting, and customerParameterGroup is
                // cleared so it holds only this one entry.
                selectedParameterGroup = new SelectedParameterGroup(this);
                customerParameterGroup.Clear();
                customerParameterGroup.Add(selectedParameterGroup.Name, selectedParameterGroup);
            }
        }

        /// <summary>
        /// 使用者切換語系時呼叫這隻函式
        /// </summary>
        public void ReloadParserDdfXml()
        {
            // Association change notifications are held back while parameters are rewritten. The
            // finally block turns them back on and runs one refresh.
            _isSuspendAssociationChangeNotify = true;
            try
            {
                // The new groups are only a source of translated names and configuration. They are
                // never put into groups, so existing parameter objects and their event
                // subscriptions stay in place.
                List<PlcParameterGroup> newGroups = new List<PlcParameterGroup>();

                //Step1.讀取multilanguage.xml 取得文件中是否有cftxt的資料
                bool isOfflineConfiguration = false;
                var multiLanguageConfiguration = new KeyValuePair<string, Dictionary<PlcParameterGroup, List<PlcConfiguration>>>();
                if (PlcConfiguration.TotalConfiguration.Count > 0)
                {
                    var languageCulture = UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
                    isOfflineConfiguration = PlcConfiguration.TotalConfiguration.ContainsKey(languageCulture) &&
                     PlcConfiguration.TotalConfiguration[languageCulture].ContainsKey(PlcResource.DeviceDescription.Product.ProdCode);

                    if (isOfflineConfiguration)
                        multiLanguageConfiguration = PlcConfiguration.TotalConfiguration[languageCulture][PlcResource.DeviceDescription.Product.ProdCode].ElementAt(0);
                }

                //Step2.檢視是否有"提供出來的文件" 與 版號一致
                if (isOfflineConfiguration && multiLanguageConfiguration.Key == PlcResource.DeviceDescription.CurrentVersion)
                {
                    // Unlike ParserDdfXml, no shallow copies are made and the read-grouping cache
                    // is not touched.
                    foreach (var parameterDeviceDescriptionData in multiLanguageConfiguration.Value)
                    {
                        PlcParameterGroup parameterGroup = new PlcParameterGroup(parameterDeviceDescriptionData);
                        newGroups.Add(parameterGroup);
                    }
                }
                else
                {
                    //Step3.2 Re-Initial parameterGroup
                    XElement deviceDescriptionDetail = PlcResource.ReadParameterData();
                    IEnumerable<XElement> parameterGroups = deviceDescriptionDetail?.Descendants("ParameterGroup");

                    // The grouping goes into a local dictionary, so paramRW_Dic and the
                    // per-product cache stay unchanged.
                    GetParamRWGroupingData(deviceDescriptionDetail, out Dictionary<int, List<int>> reloadParamRW_Dic);
					if (deviceDescriptionDetail != null && parameterGroups != null)
                    {
                        foreach (XElement parameterGroup in parameterGroups)
                        {
                            PlcParameterGroup groupParameter = new PlcParameterGroup(
                                PlcResource.DeviceDescription.Product.ProdCode,
                                PlcResource.DeviceDescription.CurrentVersion,
                                parameterGroup,
                                registerList,
                                reloadParamRW_Dic);

                            newGroups.Add(groupParameter);
                        }
                    }

                    IEnumerable<XElement> orphanParameterGroupNodes = deviceDescriptionDetail?.Descendants("OrphanParameterGroup");
                    if (deviceDescriptionDetail != null && orphanParameterGroupNodes.Any())
                    {
                        PlcParameterGroup orphanParameterGroup = new PlcParameterGroup(
                            PlcResource.DeviceDescription.Product.ProdCode,
                            PlcResource.DeviceDescription.CurrentVersion,
                            orphanParameterGroupNodes.ElementAt(0),
                            registerList,
                            reloadParamRW_Dic);

                        newGroups.Add(orphanParameterGroup);
                    }

                }

                //Step3.3 Re-Initial _currentAssociationList
                if (_associationGroupDict.TryGetValue((PlcResource.DeviceDescription.Product.ProdCode, PlcResource.DeviceDescription.CurrentVersion), out var associationList))
                {
                    _currentAssociationList = associationList;
                }
                else
                {
                    XElement deviceDescriptionDetail = PlcResource.ReadParameterData();
                    var associationGroupNodes = deviceDescriptionDetail?.Element("Association")?.Descendants("AssociationGroup");
                    if (deviceDescriptionDetail != null && associationGroupNodes != null && associationGroupNodes.Any())
                    {
                        ParserDdfAssociationGroupNodesXml(associationGroupNodes);
                    }
                }

                if (Groups != null)
                {
                    var orgGroups = groups.ToArray();
                    var newGroups2 = newGroups.ToArray();
                    // Old and new groups are paired by index, so both must come in the same order.
                    // If the counts differ, nothing is updated and no change events are raised.
                    if (orgGroups.Length == newGroups2.Length)
                    {
                        for (int i = 0; i < orgGroups.Length; i++)
                        {
                            var oldGroup = orgGroups[i];
                            var newGroup = newGroups2[i];

                            // Moves the existing parameter array from the old group name to the
                            // translated name, so totalParameter keeps the same parameter objects
                            // under the new key before the group itself is renamed.
                            var groupParameters = totalParameter[oldGroup.Name];
                            totalParameter.Remove(oldGroup.Name);
                            totalParameter[newGroup.Name] = groupParameters;
                            oldGroup.Name = newGroup.Name;

                            // Parameters are paired by index and bounded by the old group's
                            // length. A shorter new group throws inside this loop, and the outer
                            // catch logs it.
                            for (int j = 0; j < oldGroup.Parameters.Length; j++)
                            {
                                if (oldGroup.Parameters[j] is PlcParameter oldParam
                                    && newGroup.Parameters[j] is PlcParameter newParam)
                                {
                                    // Taking the new Configure brings in the translated texts. The
                                    // combo box items are rebuilt from it, and a non-empty
                                    // ValueText is set again from BufferValueText.
                                    oldParam.Configure = newParam.Configure;
                                    oldParam.UpdateComboBoxItem(oldParam.Configure.ComboboxItem);
                                    if (!string.IsNullOrEmpty(oldParam.ValueText))
                                    {
                                        oldParam.ValueText = oldParam.BufferValueText;
                                    }

                                }
                            }
                        }

                        if (parameterSettingView != null)
                        {
                            if (parameterSettingView.DataContext is PlcParameterSettingViewModel viewModel)
                            {
                                // The view model reload runs synchronously on the UI dispatcher,
                                // because this method may be called from another thread.
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    viewModel.ReloadParameterViewModel(this);
                                }));
                            }
                        }

                        // Reset tells listeners to re-read the whole group and parameter lists
                        // rather than apply single changes.
                        GroupListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                        ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }
                }

            }
            catch (Exception ex)
            {
                LogService.Error("LanguageManager_LanguageChanged(): ReloadParserDdfXml() occur exception...\n" + ex?.ToString());
            }
            finally
            {
                // Runs even after an exception, so notifications are never left suspended.
                _isSuspendAssociationChangeNotify = false; //Restore notify ability
                // One refresh after the reload applies association rules to the updated
                // parameters.
                DoUpdateParameterSettingByAssociationItem(); //Trigger all parameter refreshing
            }
        }

        /// <summary>
        /// Parses the DDF association group nodes XML.
        /// </summary>
        /// <param name="associationGroupNodesXml">The association group nodes XML.</param>
        private void ParserDdfAssociationGroupNodesXml(IEnumerable<XElement> associationGroupNodesXml)
        {
            // Returns without effect when the sequence is null.
            if (associationGroupNodesXml != null)
            {
                List<IAssociationGroup> associationGroupsList = new List<IAssociationGroup>();
                foreach (var associationGroupNode in associationGroupNodesXml)
                {
                    // Every attribute is required, and a missing one throws a
                    // NullReferenceException. Control and Condition are parsed as integers and
                    // cast to enums, so non-numeric text throws a FormatException. In
                    // ReloadParserDdfXml this is caught and logged; ParserDdfXml has no catch
                    // around it.
                    AssociationGroup associationGroup = new AssociationGroup
                    {
                        SrcParamNo = associationGroupNode.Attribute("SrcParamNo").Value,
                        SrcBitNo = associationGroupNode.Attribute("SrcBitNo").Value,
                        SrcValueText1 = associationGroupNode.Attribute("SrcValueText1").Value,
                        SrcValueText2 = associationGroupNode.Attribute("SrcValueText2").Value,
                        DstValueText = associationGroupNode.Attribute("DstValueText").Value,
                        Control = (AssociationControl)int.Parse(associationGroupNode.Attribute("Control").Value),
                        Condition = (AssociationCondition)int.Parse(associationGroupNode.Attribute("Condition").Value),
                        ComboGrpNo = associationGroupNode.Attribute("ComboGrpNo").Value,
                    };

                    // Descendants never returns null, so AssociationItemsList is always created,
                    // and it is empty when a group has no items.
                    var associationItemNodes = associationGroupNode?.Descendants("AssociationItem");
                    if (associationItemNodes != null)
                    {
                        associationGroup.AssociationItemsList = new List<IAssociationItem>();
                        foreach (var associationItemNode in associationItemNodes)
                        {

                            AssociationItem associationItem = new AssociationItem
                            {
                                DstBitNo = associationItemNode.Attribute("DstBitNo").Value,
                                DstParamNo = associationItemNode.Attribute("DstParamNo").Value,
                                DstGroupNo = associationItemNode.Attribute("DstGroupNo").Value
                            };
                            associationGroup.AssociationItemsList.Add(associationItem);
                        }
                    }


                    associationGroupsList.Add(associationGroup);
                }

                _currentAssociationList = associationGroupsList;
                // Stores the list under (product code, version) for later parses. Add throws if
                // the key exists, which both callers avoid by checking TryGetValue first.
                _associationGroupDict.Add((PlcResource.DeviceDescription.Product.ProdCode, PlcResource.DeviceDescription.CurrentVersion), associationGroupsList);
            }
        }
        #endregion
    }
}
