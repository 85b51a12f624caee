/*
 * Supplies autocomplete suggestions for the CFC editor and drives online monitoring of the
 * registers shown on the canvas. For suggestions, GetSpecifyDataTypeIdentifierSuggestedList calls
 * GetMatchedItems. GetMatchedItems picks search modules from the selected graphic element and its
 * pin connections, then resolves each module through TryGetSearchLogic. For monitoring, Update
 * first refreshes the values of the visible monitoring rectangles (UpdateMonitorValueInsight),
 * then rescans them and sends their register list to the monitor adaptor (ScanDeviceInsight).
 * Force, release and trigger requests go straight to the device's communication process manager.
 * The isUiUpdating flag keeps two updates from overlapping.
 */
using Dalssoft.DiagramNet;
using Obledex.GraphicEngine.CFC;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Address;
using Addressing = PelreLin.DranoVel.Programming.Address.Addressing;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;
namespace PelreLin.DranoVel.Programming.CFCDevelopEditor
{
    public partial class CFCEditViewModel : DeviceDocumentPanelViewModel, IDebugFunction, IDebugable, IFindReplace, IBatchReplaceRegister, IObserver, IOnlineEditFunction, ISetRegisterable, IToolBoxFunction, IApiToolBoxFunction, ILibraryFunction, IShowToolBox, ICommandRerouter, IPouEditor, IVarEditor, IDisposable, IFindAllReference
    {
        #region Members

        /// <summary>
        /// Turns the matched completion data into suggested items sorted by text, each with an
        /// image id chosen from its completion kind. An empty type list widens the search to every
        /// elementary data type instead of yielding nothing. The result is never null: if nothing
        /// matches or autocomplete is off, it is an empty list.
        /// </summary>
        private IEnumerable<Obledex.GraphicEngine.CFC.Intellisense.ISuggestedItem> GetSpecifyDataTypeIdentifierSuggestedList(string prefix, IEnumerable<BaseType> datatypes)
        {
            var resultList = new List<Obledex.GraphicEngine.CFC.Intellisense.ISuggestedItem>();
            var targetTypes = datatypes.ToList();
            // With no target types, every name of ElementaryDataType is parsed back into its enum
            // value and wrapped in an ElementaryType, so matching runs against all elementary
            // types.
            if (targetTypes.Count == 0)
            {
                foreach (var typeName in Enum.GetNames(typeof(ElementaryDataType)))
                {
                    if (Enum.TryParse(typeName, out ElementaryDataType datatype))
                    {
                        targetTypes.Add(new ElementaryType(datatype));
                    }
                }
            }
            // GetMatchedItems returns an empty set rather than null in every shown path, so the
            // null check only guards the call.
            var result = GetMatchedItems(prefix, targetTypes);
            if (result != null)
            {
                if (result.Any())
                {
                    foreach (var item in result.OrderBy(x => x.Text))
                    {
                        // Generic is the default, so any completion kind not listed in the switch
                        // below still gets an image.
                        var imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Generic;
                        switch (item.Type)
                        {
                            case CompletionDataType.Variable:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.ABC;
                                break;

                            case CompletionDataType.StartofVariable:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.CB;
                                break;

                            case CompletionDataType.GlobalVariable:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.VarTable;
                                break;

                            case CompletionDataType.Generic:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Generic;
                                break;

                            case CompletionDataType.API:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.API;
                                break;

                            case CompletionDataType.Label:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Label;
                                break;

                            case CompletionDataType.Method:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Method;
                                break;

                            case CompletionDataType.Keyword1:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Keyword;
                                break;

                            case CompletionDataType.Attribute:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Attribute;
                                break;

                            case CompletionDataType.Property:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Property;
                                break;

                            case CompletionDataType.Field:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Field;
                                break;

                            case CompletionDataType.Rtc:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Rtc;
                                break;

                            case CompletionDataType.Event:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Event_;
                                break;

                            case CompletionDataType.Class:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Class;
                                break;

                            case CompletionDataType.Macro:
                                imgId = Obledex.GraphicEngine.CFC.Intellisense.ImgId.Macro;
                                break;
                        }
                        // A null Description stays null through the conditional access, so items
                        // without a description are still added.
                        Obledex.GraphicEngine.CFC.Intellisense.SuggestedItem suggestedItem = new Obledex.GraphicEngine.CFC.Intellisense.SuggestedItem(item.Text, item.Description?.ToString(), imgId);
                        resultList.Add(suggestedItem);
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// Collects completion data for the typed text from the search modules that fit the
        /// selected element. It returns an empty set when inputText is null, when targetTypes is
        /// empty, or when variable-table autocomplete is switched off in the options. Items from
        /// every module are merged into one set, and any entry whose text starts with "%" is
        /// removed at the end.
        /// </summary>
        private HashSet<ICSharpCode.AvalonEdit.CodeCompletion.ICompletionData> GetMatchedItems(string inputText, IEnumerable<BaseType> targetTypes)
        {
            // Fixed command names offered only when the block type name of a function block
            // graphic is being edited. The FB trigger names are added only inside a FUNCTION_BLOCK
            // POU.
            string[] cmd_ContactCoil = { "OUT", "AND", "OR", "RST" };
            string[] cmd_FBTrigger = { "FB_NP", "FB_PN" };

            var mergedCompletionData = new HashSet<ICompletionData>();
            if (inputText != null && targetTypes.Any() && VariableTableSettingOption.Instance().IsVariableTableAutocomplete)
            {
                // Passed to the graphic-language search logic as NeedExtendSearchTimerCounter.
                // CheckAnonymousVariable sets it through its out parameter; otherwise it is true
                // only when the connected block is MOV.
                bool addEnumCount = false;
                var requestSearchModules = new HashSet<SearchLogicType>();
                var selectedElement = CfcContainer.GraphicControl.Designer.SelectedElement;
                // On a function block graphic, the instance name field searches only FB instances
                // and the block type field searches API block names. Any other part of the block
                // adds no module, so the result is empty.
                if (selectedElement.Parent is CAVFBGraphic fBGraphic)
                {
                    if (selectedElement.Equals(fBGraphic.InstanceNameElement))
                    {
                        requestSearchModules.Add(SearchLogicType.OnlyFbInstance);
                    }
                    else if (selectedElement.Equals(fBGraphic.BlockTypeNameElement))
                    {
                        requestSearchModules.Add(SearchLogicType.ApiBlockName);
                    }
                }
                else if (selectedElement is CAVVariableGraphic varGraph)
                {
                    // A variable graphic's suggestions depend on what its pin is wired to. An
                    // unconnected pin falls back to the general graphic-language search.
                    if (varGraph.GraphObject is IPinBase pinBaseObject)
                    {
                        var connectionList = pinBaseObject.ConnectionList;
                        if (!connectionList.Any())
                        {
                            requestSearchModules.Add(SearchLogicType.IspGraphicLang);
                        }
                        else
                        {
                            // Every connection adds a module, so a pin wired to several blocks
                            // merges their searches. addEnumCount is overwritten on each pass, so
                            // the last block variable decides the flag.
                            foreach (IPinBase connected in connectionList)
                            {
                                if (connected is BlockVariable blockVariable)
                                {
                                    // Anonymous variables use the general graphic-language search.
                                    // Named block parameters use the module that
                                    // IspApiSearchLogicMapping assigns to the pair of block type
                                    // and formal parameter.
                                    if (CheckAnonymousVariable(blockVariable, out addEnumCount))
                                    {
                                        requestSearchModules.Add(SearchLogicType.IspGraphicLang);
                                    }
                                    else
                                    {
                                        string blockName = blockVariable.ParentBlock.TypeName;
                                        string parameterName = blockVariable.FormalParameter;
                                        var searchLogicType = IspApiSearchLogicMapping.GetSearchLogicType(blockName, parameterName);

                                        // For SFCRUN step parameters, the typed text is qualified
                                        // with the expression of the InVariable wired to input S1.
                                        // For example, expression "Main" and input "St" search for
                                        // "Main.St". If S1 is unconnected or not an InVariable,
                                        // the text is left as typed.
                                        if (searchLogicType == SearchLogicType.OnlyStepVariable && blockName == "SFCRUN")
                                        {
                                            var inVar = blockVariable.ParentBlock.InputVariables.FirstOrDefault(x => x.FormalParameter.Equals("S1"))?.ConnectionList.FirstOrDefault() as InVariable;
                                            if (inVar != null)
                                            {
                                                inputText = $"{inVar.Expression}.{inputText}";
                                            }
                                        }
                                        addEnumCount = blockName == "MOV";
                                        requestSearchModules.Add(searchLogicType);
                                    }
                                }
                            }
                        }
                    }
                }
                // One buffer is reused for all modules and passed by ref. It is cleared after
                // every module, even when no logic was found, so no module's results leak into the
                // next.
                var tempCompletionDataCollection = new List<ICompletionData>();
                foreach (var requestSearch in requestSearchModules)
                {
                    if (TryGetSearchLogic(requestSearch, out var logic))
                    {
                        // The flag is set each time before searching, so it reflects the current
                        // selection and not an earlier call.
                        if (logic is IspGraphicLanguageSearchLogic)
                        {
                            (logic as IspGraphicLanguageSearchLogic).NeedExtendSearchTimerCounter = addEnumCount;
                        }
                        logic.TryGetMatchedItems(inputText, targetTypes, ref tempCompletionDataCollection);
                        if (tempCompletionDataCollection.Any())
                        {
                            mergedCompletionData.UnionWith(tempCompletionDataCollection);
                        }
                    }
                    tempCompletionDataCollection.Clear();
                }

                // API command names are matched by case-insensitive prefix. For example, input "o"
                // yields OR and OUT. In a function block POU, "fb" also yields FB_NP and FB_PN.
                // Each is added with the description "[API] " plus its name.
                if (requestSearchModules.Contains(SearchLogicType.ApiBlockName))
                {
                    var candidates = cmd_ContactCoil.ToList();
                    if (curPou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        candidates.AddRange(cmd_FBTrigger);
                    }
                    foreach (var cand in candidates.Where((x) => x.StartsWith(inputText, StringComparison.OrdinalIgnoreCase)))
                    {
                        mergedCompletionData.Add(new CompletionData(cand, string.Format("[API] {0}", cand),
                            CompletionDataType.API));
                    }
                }

                // The filter runs after the API commands are added, so nothing the search logics
                // return with a leading "%" reaches the suggestion list.
                mergedCompletionData.RemoveWhere((data) => data.Text.StartsWith("%"));
            }
            return mergedCompletionData;
        }

        /// <summary>
        /// Looks up the search logic by the integer value of the enum, so the order of searchLogics
        /// must follow SearchLogicType's numbering. An index past the end, or an element that is
        /// not an ISearchLogic of ICompletionData, gives false with a null logic.
        /// </summary>
        private bool TryGetSearchLogic(SearchLogicType type, out ISearchLogic<ICompletionData> searchLogic)
        {
            searchLogic = null;
            if (searchLogics.Any() && searchLogics.ElementAtOrDefault((int)type) is ISearchLogic<ICompletionData> selectLogics)
            {
                searchLogic = selectLogics;
                return true;
            }
            return false;
        }
        #endregion Members

        #region Fields

        public event System.Action<ISetRegisterModel> SetRegisterPaneEvent;

        #endregion Fields

        #region Property
        /// <summary>
        /// True only when the device is in online edit mode and the editor has no fbInstance. In
        /// that case an empty OnlineEditTarget accepts any editor; otherwise the target must equal
        /// this editor's name.
        /// </summary>
        private bool CheckOnlineEditTarget
        {
            get
            {
                if (deviceInfoObject != null && deviceInfoObject.IsOnlineEditMode)
                {
                    if (fbInstance != null)
                    {
                        return false;
                    }

                    if (string.IsNullOrEmpty(deviceInfoObject.OnlineEditTarget))
                    {
                        return true;
                    }
                    else
                    {
                        return deviceInfoObject.OnlineEditTarget.Equals(GetEditorName());
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        /// <summary>
        /// A new StringType is created on each access. Only its Length is used, as the ASCII read
        /// length when a monitored address has no known variable type.
        /// </summary>
        private StringType defaultDeviceMonitoringWithAscii =>
            new StringType(3);

        #region IPouEditor

       
        /// <summary>
        /// Runs a scan so the registers now in view are sent to the monitor adaptor. The returned
        /// list is discarded here.
        /// </summary>
        public void AddToMonitor()
        {
            ScanDeviceInsight();
        }

        #endregion IPouEditor

        #region IOnlineEditFunction Members

        public bool OnlineEditStartEnabled
        {
            get { return this.GetProperty(() => OnlineEditStartEnabled); }
            set { this.SetProperty(() => OnlineEditStartEnabled, value); }
        }

        public bool OnlineEditEnabled
        {
            get { return this.GetProperty(() => OnlineEditEnabled); }
            set { this.SetProperty(() => OnlineEditEnabled, value); }
        }

        public event EventHandler IsOnlineChanged;

        /// <summary>
        /// IsOnlineChanged fires only on a real change, so assigning the current value raises no
        /// event.
        /// </summary>
        public bool IsOnline
        {
            get { return this.isOnline; }
            set
            {
                if (value != this.isOnline)
                {
                    this.isOnline = value;

                    if (IsOnlineChanged != null) { IsOnlineChanged(this, EventArgs.Empty); }
                }
            }
        }

        /// <summary>
        /// Does nothing while the editor is off screen. Values for the current rectangles are read
        /// before the rescan resends the register list. isUiUpdating keeps a nested or overlapping
        /// call from running a second refresh during the first.
        /// </summary>
        public void Update()
        {
            if (!IsShowOnScreen) {
                return;
            }
            if (!isUiUpdating) {
                isUiUpdating = true;
                UpdateMonitorValueInsight();
                ScanDeviceInsight();
                isUiUpdating = false;
            }
        }

        /// <summary>
        /// Works as a toggle: leaves online edit mode if the device is in it, otherwise asks to
        /// enter. It does nothing when there is no device.
        /// </summary>
        public void OnlineEditStart()
        {
            if (deviceInfoObject == null) return;
            if (deviceInfoObject.IsOnlineEditMode)
                deviceInfoObject.OnlineEditFunction.LeaveOnlineEditMode();
            else
                deviceInfoObject.OnlineEditFunction.TryEnterOnlineEditMode();
        }

        /// <summary>
        /// Hands over to the device's online edit function to start the online change of the edited
        /// content.
        /// </summary>
        public void DownloadOnlineEditContent()
        {
            deviceInfoObject.OnlineEditFunction.StartOnlineChanged();
        }
        #endregion IOnlineEditFunction Members

      

        #region Monitor
        /// <summary>
        /// Sends a rising-edge trigger for the named register. It is a no-op when DeviceInfoObject
        /// is null.
        /// </summary>
        internal void RisingTriggerExecute(string register)
        {
            DeviceInfoObject?.MonitorAdaptor.CommunicationProcessMgr.ExeControllerRegisterRisingTrigger(register);
        }

        /// <summary>
        /// Same as RisingTriggerExecute, but for the falling edge.
        /// </summary>
        internal void FallingTriggerExecute(string register)
        {
            DeviceInfoObject?.MonitorAdaptor.CommunicationProcessMgr.ExeControllerRegisterFallingTrigger(register);
        }

        /// <summary>
        /// Sends the same kind of one-entry list as LockExecute, through the same
        /// ExeForceSetResetBit call, but with RegisterCommand 65535 instead of 1 or 0.
        /// </summary>
        internal void UnLockExecute(string address)
        {
            List<RegisterDataInfo> ReleaseInfoList = new List<RegisterDataInfo>();
            RegisterDataInfo ReleaseInfo = new RegisterDataInfo();
            ReleaseInfo.RegisterName = address;
            ReleaseInfo.RegisterCommand = 65535;
            ReleaseInfoList.Add(ReleaseInfo);
            DeviceInfoObject?.MonitorAdaptor.CommunicationProcessMgr.ExeForceSetResetBit(ReleaseInfoList);
        }

        /// <summary>
        /// Forces one bit register: state true sends command 1 and false sends 0, in a single-entry
        /// list.
        /// </summary>
        internal void LockExecute(string address, bool state)
        {
            List<RegisterDataInfo> ForceInfoList = new List<RegisterDataInfo>();
            RegisterDataInfo ForceInfo = new RegisterDataInfo();
            ForceInfo.RegisterName = address;
            if (state == true)
                ForceInfo.RegisterCommand = 1;
            else
                ForceInfo.RegisterCommand = 0;
            ForceInfoList.Add(ForceInfo);
            DeviceInfoObject?.MonitorAdaptor.CommunicationProcessMgr.ExeForceSetResetBit(ForceInfoList);
        }

        /// <summary>
        /// Asks the device to release every forced bit in one call, rather than one register at a
        /// time as UnLockExecute does.
        /// </summary>
        internal void UnLockAllExecute()
        {
            DeviceInfoObject?.MonitorAdaptor.CommunicationProcessMgr.ExeReleaseAllForceBitValue();
        }

        /// <summary>
        /// Builds the register names for every visible monitoring rectangle and sends them to the
        /// monitor adaptor. Without a device or controller it returns an empty list and sends
        /// nothing. Otherwise the list is sent even when empty.
        /// </summary>
        private IEnumerable<string> ScanDeviceInsight()
        {
            var list = new List<string>();
            if (deviceInfoObject == null || Controller == null)
            {
                return list;
            }
            var moniRectList = Controller.ScanAndUpdateMonitorGraphicsInSight();
            foreach (SolsaVel.Programming.CFC.GraphicObject.MonitoringRect moniRect in moniRectList)
            {

                // Skipped: rectangles whose owner does not carry monitoring data, rectangles with
                // an empty RealDevice, and those for which TryGetDisplayBit fails.
                if (moniRect.Owner is SolsaVel.Programming.CFC.GraphicObject.IGraphObjWithMonitoringRect moniVar && !string.IsNullOrEmpty(moniRect.RealDevice))
                {
                    if (!TryGetDisplayBit(moniVar, moniRect.RealDevice, out var displayBit, out var displayFormat, out var varType)) { continue; }
                    // A string variable with a positive length at a valid address is expanded into
                    // one register per word. Every other rectangle sends its RealDevice unchanged.
                    if (varType is StringType strType && strType.Length > 0 && addressManager.ValidateAddressFormat(moniRect.RealDevice, out Addressing addressing))
                    {
                        // Two characters per word, rounded up. Length 5 gives 5 / 2 = 2, plus 1
                        // for the remainder, so 3 words.
                        int strLen = strType.Length;
                        int wordCount = strLen / 2;
                        if (strLen % 2 > 0)
                        {
                            wordCount++;
                        }
                        for (int i = 0; i < wordCount; i++)
                        {
                            string register;
                            // The register name is built differently by product type. On "QUAMEVIK"
                            // products the word offset goes after a dot as a byte offset (i * 2),
                            // giving .0, .2, .4 for three words. On other products the word index
                            // is added to the numeric part, so Location "D", Length "100" and
                            // three words give D100, D101, D102.
                            if (deviceInfoObject.ProductType.Contains("QUAMEVIK"))
                            {
                                // int.Parse throws if the address's numeric part is not a number.
                                // Parsing also drops leading zeros, so a numeric part "0100"
                                // becomes 100.
                                register = "%" + addressing.Location + int.Parse(addressing.Length).ToString() + "." + (i * 2).ToString();
                            }
                            else
                            {
                                register = addressing.Location + (int.Parse(addressing.Length) + i).ToString();
                            }
                            // Names are upper-cased so the expanded registers share one spelling
                            // whatever case the address was typed in.
                            list.Add(register.ToUpper());
                        }
                    }
                    else
                    {
                        list.Add(moniRect.RealDevice);
                    }
                }

            }
            deviceInfoObject.MonitorAdaptor.SendResgiterList(list);
            return list;
        }

        /// <summary>
        /// Copies the force table once, then walks the rectangles in view. For each, it marks
        /// whether its register is forced and updates its state or text according to its edit tool
        /// style. The canvas is redrawn once at the end.
        /// </summary>
        private void UpdateMonitorValueInsight()
        {
            if (deviceInfoObject == null || Controller == null)
            {
                return;
            }
            var digits = 0;
            var graphicParameters = this.Controller.GraphicParameters as GraphicParameters;
            if (graphicParameters!=null)
            {
                digits = graphicParameters.DisplayDecimalPlace.Value;
            }
            // Retrieve currently locked registers
            Dictionary<string, bool> lockRegisters = new Dictionary<string, bool>(deviceInfoObject.MonitorAdaptor.GetForceTable());
            // The controller is scanned again here, so the rectangles come from the current view
            // and not from ScanDeviceInsight's last list.
            foreach (SolsaVel.Programming.CFC.GraphicObject.MonitoringRect moniRect in Controller.ScanAndUpdateMonitorGraphicsInSight())
            {
                SolsaVel.Programming.CFC.GraphicObject.IGraphObjWithMonitoringRect moniVar = moniRect.Owner as SolsaVel.Programming.CFC.GraphicObject.IGraphObjWithMonitoringRect;
                if (moniVar != null && !string.IsNullOrEmpty(moniRect.RealDevice))
                {
                    // The RealDevice is converted with GetRealMonitorAddress before the lookup, so
                    // the comparison uses the same form as the keys of the force table.
                    String key = GetRealMonitorAddress(moniRect.RealDevice);
                    if (lockRegisters.ContainsKey(key) == true)
                        moniRect.IsLockRegister = true;
                    else
                        moniRect.IsLockRegister = false;
                    if (moniRect.EditToolStyle.Equals(EditToolStyle.Bit))
                    {
                        // Bit style: a value that fails bool.TryParse sets OnOff to false, while
                        // an empty value leaves OnOff unchanged. The text content is then
                        // refreshed separately by UpdateMoniRectContentWithValueType.
                        string value = DeviceInfoObject.MonitorAdaptor.GetRegisterValue(moniRect.RealDevice, moniRect.Valueformat, DisplayBit.NONE, digits, false);
                        if (!string.IsNullOrEmpty(value))
                        {
                            bool result;
                            bool.TryParse(value, out result);
                            moniRect.OnOff = result;
                        }
                        UpdateMoniRectContentWithValueType(moniVar, moniRect);

                    }
                    else if (moniRect.EditToolStyle.Equals(EditToolStyle.Button))
                    {
                        // Button style sets OnOff and the "True"/"False" text only when a value
                        // came back; otherwise the rectangle keeps its previous display.
                        string value = deviceInfoObject?.MonitorAdaptor.GetRegisterValue(moniRect.RealDevice, moniRect.Valueformat, DisplayBit.NONE, digits, false);
                        if (!string.IsNullOrEmpty(value))
                        {
                            bool result;
                            bool.TryParse(value, out result);
                            moniRect.OnOff = result;
                            moniRect.Content = result ? "True" : "False";
                        }
                    }
                    else if (moniRect.EditToolStyle.Equals(EditToolStyle.Word))
                    {
                        // Word style has no on/off state, so only the formatted content is
                        // refreshed.
                        UpdateMoniRectContentWithValueType(moniVar, moniRect);
                    }
                }
            }
            Controller?.CallInvokeRedrawCanvas();
        }

        /// <summary>
        /// Reads the register in the form its variable type calls for and writes the text into the
        /// rectangle's Content. It does nothing when TryGetDisplayBit fails. An empty read clears
        /// the content rather than keeping the old text.
        /// </summary>
        private void UpdateMoniRectContentWithValueType(SolsaVel.Programming.CFC.GraphicObject.IGraphObjWithMonitoringRect moniVar, SolsaVel.Programming.CFC.GraphicObject.MonitoringRect moniRect)
        {
            var digits = 0;
            var graphicParameters = this.Controller.GraphicParameters as GraphicParameters;
            if (graphicParameters != null)
            {
                digits = graphicParameters.DisplayDecimalPlace.Value;
            }
            if (TryGetDisplayBit(moniVar, moniRect.RealDevice, out var displayBit, out var displayFormat, out var varType))
            {
                var varTypeName = varType == null ? string.Empty : varType.ToString();
                string value = string.Empty;

                // String variables shown as ASCII read exactly the variable's length in
                // characters, instead of going through the format conversion below.
                if (varType is StringType strSegment && (moniRect.Valueformat == DisplayFormat.ASCII || moniRect.Valueformat == DisplayFormat.ASCII))
                {
                    var strLen = strSegment.Length;
                    value = deviceInfoObject?.MonitorAdaptor.GetRegisterValue(moniRect.RealDevice, DisplayFormat.ASCII, displayBit, digits, strLen, true);
                }
                else if (varType == null && moniRect.Valueformat == DisplayFormat.ASCII)
                {
                    var strLen = defaultDeviceMonitoringWithAscii.Length;
                    value = deviceInfoObject?.MonitorAdaptor.GetRegisterValue(moniRect.RealDevice, DisplayFormat.ASCII, displayBit, digits, strLen, true);
                }
                else
                {
                    // For every other case the display format is adjusted from the variable's type
                    // name. IECTimer values are always read at DWORD width, whatever width
                    // TryGetDisplayBit reported.
                    var fmt = AutoConvertDisplayFormat(displayFormat, moniRect.Valueformat, varTypeName);
                    if (moniRect.Valueformat.Equals(DisplayFormat.IECTimer) ||
                        moniRect.Valueformat.Equals(DisplayFormat.IECTimer))
                    {
                        displayBit = DisplayBit.DWORD;
                    }
                    value = deviceInfoObject?.MonitorAdaptor.GetRegisterValue(moniRect.RealDevice, fmt, displayBit, digits, true);
                }

                if (!string.IsNullOrEmpty(value))
                {
                    // For enumeration types, the register is read again as Decimal to get the
                    // member's integer, which stays 0 if parsing fails. With name "Run" and
                    // integer 10, the content reads "Run(10)" for ASCII, Decimal or Binary,
                    // "Run(16#A)" for Hexadecimal when the value is "A", and "Run(8#12)" for OCT
                    // when the value is "12".
                    if (programmingProject.IsEnumDefined(varTypeName))
                    {
                        int.TryParse(deviceInfoObject?.MonitorAdaptor.GetRegisterValue(moniRect.RealDevice, DisplayFormat.Decimal, displayBit, digits, true), out var enumInt);
                        var enumValue = string.Empty;
                        programmingProject.GetEnumDefined(varTypeName, enumInt, ref enumValue);
                        if (moniRect.Valueformat.Equals(DisplayFormat.ASCII) || moniRect.Valueformat.Equals(DisplayFormat.Decimal) || moniRect.Valueformat.Equals(DisplayFormat.Binary))
                        {
                            // If the integer matches no member name, the plain formatted value is
                            // shown without any prefix.
                            if (string.IsNullOrEmpty(enumValue))
                                moniRect.Content = value;
                            else
                                moniRect.Content = enumValue + "(" + enumInt.ToString() + ")";
                        }
                        else if (moniRect.Valueformat.Equals(DisplayFormat.Hexadecimal))
                        {
                            if (string.IsNullOrEmpty(enumValue))
                                moniRect.Content = value;
                            else
                                moniRect.Content = enumValue + "(16#" + value + ")";
                        }
                        else if (moniRect.Valueformat.Equals(DisplayFormat.OCT))
                        {
                            if (string.IsNullOrEmpty(enumValue))
                                moniRect.Content = value;
                            else
                                moniRect.Content = enumValue + "(8#" + value + ")";
                        }
                        else
                        {
                            // Enumerations in any other format show just the value, with no member
                            // name.
                            moniRect.Content = value;
                        }
                    }
                    else
                    {
                        // Values that are not enumerations get the 16# or 8# prefix only in these
                        // two formats. All other formats show the plain value.
                        if (moniRect.Valueformat.Equals(DisplayFormat.Hexadecimal))
                        {
                            moniRect.Content = "16#" + value;
                        }
                        else if (moniRect.Valueformat.Equals(DisplayFormat.OCT))
                        {
                            moniRect.Content = "8#" + value;
                        }
                        else
                        {
                            moniRect.Content = value;
                        }
                    }
                }
                else
                {
                    moniRect.Content = value;
                }
            }
        }
        #endregion
    }
}
