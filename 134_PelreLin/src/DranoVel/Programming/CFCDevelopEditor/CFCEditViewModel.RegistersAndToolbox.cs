/*
 * Lets the CFC editor write values to monitored registers and bits, build the model shown in the
 * set-register panel, and serve the instruction toolbox, library panel, help lookups and
 * navigation requests. The register path starts from the selected monitoring rectangle:
 * TryGetDisplayBit works out a bit width, display format and data type from the owning object's
 * types, the caller adjusts them for the rectangle's own format, and the value goes to
 * deviceInfoObject.WriteRegAdaptor or into a SetRegisterModel raised through SetRegisterPaneEvent.
 * Toolbox and library members draw on LibraryFunction and register this view model's double-click
 * and key-down handlers with its toolbox manager. The rest turns API or POU definitions into CFC
 * block descriptions and sends jump and reference requests out through events.
 */
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IMenuItem = Obledex.GraphicEngine.CFC.UIMenuItem.IMenuItem;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor
{
    public partial class CFCEditViewModel : DeviceDocumentPanelViewModel, IDebugFunction, IDebugable, IFindReplace, IBatchReplaceRegister, IObserver, IOnlineEditFunction, ISetRegisterable, IToolBoxFunction, IApiToolBoxFunction, ILibraryFunction, IShowToolBox, ICommandRerouter, IPouEditor, IVarEditor, IDisposable, IFindAllReference
    {
        #region 元件方法

        /// <summary>
        /// Writes a value typed by the user to the device behind the selected monitoring rectangle.
        /// It does nothing unless a device is attached, the address is valid, the selection is a
        /// CAV graphic whose monitoring rectangle belongs to an IGraphObjWithMonitoringRect, and
        /// TryGetDisplayBit succeeds. A value that fails ValidateSetValue_WithPrefix gets an
        /// invalid-input warning instead of a write.
        /// </summary>
        private void SetRegisterValue(string device, string value)
        {
            if (deviceInfoObject == null)
                return;
            if (addressManager.IsValidAddress(device) && CfcContainer.GraphicControl.Designer.SelectedElement is CAVGraphicBase cav
                && cav.GraphObject is MonitoringRect monirect && monirect.Owner is IGraphObjWithMonitoringRect moniVar
                && TryGetDisplayBit(moniVar, device, out DisplayBit diplayBit, out DisplayFormat displayFormat, out BaseType dataType))
            {
                //對於STRING設定新的值時須檢查以使數值不會超出範圍
                string strDataType = (dataType != null) ? dataType.ToString() : string.Empty;
                // Passed to the write adaptor as the string size; it stays 0 for non-string
                // values.
                int stringDataTypeSize = 0;
                if (dataType is StringType strType)
                {
                    if (monirect.Valueformat == DisplayFormat.ASCII ||
                        monirect.Valueformat == DisplayFormat.Auto)
                    {
                        stringDataTypeSize = strType.Length;
                        // Measured in Encoding.Default bytes, not characters, and one byte of the
                        // declared length is held back: for a STRING of length 10, a 9-byte value
                        // is written and a 10-byte value is refused.
                        if (System.Text.Encoding.Default.GetBytes(value).Length > stringDataTypeSize - 1)
                        {
                            PopupMsgBox("CMS_MONITORTABLE_OUT_OF_RANGE",
                                "EPT_DialogBoxWarning",
                                MessageBoxImage.Exclamation);
                            return;
                        }
                    }
                }

                //透過Panel設值時，當被監控的暫存器型別為字串時，預設會加上 \' \'
                //故無法成功強制寫入字串
                if (dataType == null && monirect.Valueformat == DisplayFormat.ASCII)
                    stringDataTypeSize = defaultDeviceMonitoringWithAscii.Length;

                // A decimal or unsigned decimal display always writes as DWORD, overriding
                // whatever width TryGetDisplayBit chose.
                if (monirect.Valueformat.Equals(DisplayFormat.UnsignDecimal) || monirect.Valueformat.Equals(DisplayFormat.Decimal))
                {
                    diplayBit = DisplayBit.DWORD;
                }
                // The rectangle's own format wins unless it is Auto, in which case the format
                // derived from the data type is used.
                DisplayFormat displayFormatAuto = AutoConvertDisplayFormat(displayFormat, monirect.Valueformat, strDataType);

                //有些值不需要加enum前缀
                if (deviceInfoObject?.WriteRegAdaptor.ValidateSetValue_WithPrefix(value, displayFormatAuto, diplayBit, true) ?? false)
                {
                    // The 0 and stringDataTypeSize arguments go to the adaptor unchanged;
                    // stringDataTypeSize is nonzero only for string types shown as ASCII or Auto,
                    // or for untyped ASCII monitoring.
                    deviceInfoObject?.WriteRegAdaptor.TrySetRegisterValue_WithPrefix(device, value, displayFormatAuto, diplayBit, 0, stringDataTypeSize, true);
                }
                else
                {
                    PopupMsgBox("BOP_ERROR_INVALID_INPUT",
                        "EPT_DialogBoxWarning",
                        MessageBoxImage.Exclamation);
                }
            }
        }

        /// <summary>
        /// Turns a bit device on or off. Only addresses the address manager accepts for on/off
        /// setting are written, with bool.ToString giving "True" or "False" as the value text, Auto
        /// format, WORD width and no string size.
        /// </summary>
        private void SetBitDeviceOnOff(string bitDevice, bool value)
        {
            if (deviceInfoObject == null)
                return;
            if (addressManager.CanAddressBeSetOnAndOff(bitDevice))
            {
                deviceInfoObject?.WriteRegAdaptor.TrySetRegisterValue_WithPrefix(bitDevice,
                    value.ToString(),
                    DisplayFormat.Auto,
                    DisplayBit.WORD,
                    0,
                    0,
                    false);
            }
        }

        /// <summary>
        /// For example, a detected Hex with a manual Auto yields Hex, while a manual ASCII yields
        /// ASCII whatever was detected. The dataType argument does not affect the result.
        /// </summary>
        private DisplayFormat AutoConvertDisplayFormat(DisplayFormat detectedFormat, DisplayFormat manualFormat, string dataType)
        {
            if (manualFormat == DisplayFormat.Auto)
                return detectedFormat;

            return manualFormat;
        }

        /// <summary>
        /// Returns the defaults WORD, Auto and a null data type when the object has no types at
        /// all, so untyped monitoring still counts as success. Otherwise only the first type is
        /// used, and arrays are judged by their element type. It returns false for a
        /// non-elementary, non-enum, non-string type, and also for an elementary type that
        /// DisplayFormatConverter has no default for.
        /// </summary>
        private bool TryGetDisplayBit(IGraphObjWithMonitoringRect moniVar, string moniAddress, out DisplayBit displayBit, out DisplayFormat displayFormat, out BaseType dataType)
        {
            // Declared types take priority; the types of the connected pins are used only when
            // TypeList is empty.
            var typesOfVariable = moniVar.TypeList.Any() ? moniVar.TypeList : moniVar.ConnectPinTypeList;
            displayBit = DisplayBit.WORD;
            displayFormat = DisplayFormat.Auto;
            dataType = null;

            if (!typesOfVariable.Any())
            {
                // Addresses that AddressUtility.IsHCounter recognises are read and written as
                // DWORD even with no type information.
                if (AddressUtility.IsHCounter(moniAddress))
                    displayBit = DisplayBit.DWORD;

                return true;
            }
            var type = typesOfVariable.FirstOrDefault();
            if (type is ArrayType arrayType)
                type = arrayType.BaseType;

            // IsElementaryType rebuilds the type from its name, so dataType becomes a fresh
            // ElementaryType rather than the object found in the type list.
            if (IsElementaryType(type, out ElementaryType baseType))
            {
                dataType = baseType;
                if (DisplayFormatConverter.TryGetDefaultDisplayFormat(baseType, out displayBit, out displayFormat))
                {
                    // DT and TOD keep the converter's width unless the address is one IsHCounter
                    // recognises, which forces DWORD.
                    if (baseType != null && (baseType.DataType == ElementaryDataType.DT || baseType.DataType == ElementaryDataType.TOD))
                    {
                        if (AddressUtility.IsHCounter(moniAddress))
                            displayBit = DisplayBit.DWORD;
                    }

                    //將ElementaryDataType中定義STRING先轉換成實際值32
                    if (dataType.ToString().Equals("STRING"))
                    {
                        // A plain STRING elementary type is swapped for the
                        // defaultDeviceMonitoringWithAscii type, so later callers see it as a
                        // StringType with that object's length.
                        dataType = defaultDeviceMonitoringWithAscii;
                    }
                    return true;
                }
            }
            else if (programmingProject.IsEnumDefined(type.ToString()))//若是資料型態是enumeration
            {
                // Enum-typed values are written as WORD with the format left at Auto.
                dataType = type;
                displayBit = DisplayBit.WORD;
                return true;
            }
            else if (type is StringType strType)
            {
                // Declared string types are always shown as ASCII in WORD units.
                dataType = type;
                displayBit = DisplayBit.WORD;
                displayFormat = DisplayFormat.ASCII;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Succeeds only when the type's ToString text parses as an ElementaryDataType member, e.g.
        /// a type printing "INT" gives a new ElementaryType(INT); a null type or a name such as a
        /// user type gives false and a null out value.
        /// </summary>
        private bool IsElementaryType(BaseType type, out ElementaryType elementaryType)
        {
            elementaryType = null;

            if (type != null && Enum.TryParse(type.ToString(), out ElementaryDataType baseType))
            {
                elementaryType = new ElementaryType(baseType);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Strips a language prefix and then lets the address manager convert X and Y addresses
        /// from octal when needed, e.g. "DX10" becomes "X10" before conversion; other addresses are
        /// only prefix-stripped.
        /// </summary>
        private string GetRealMonitorAddress(string address)
        {
            address = ModifyAddressHeader(address);
            if (address.StartsWith("X") || address.StartsWith("Y"))
            {
                address = AddressManager.ConvertRegisterOctToDecimalIfNeed(address);
            }
            return address;
        }

        /// <summary>
        /// Builds the set-register panel model for a monitoring rectangle and raises
        /// SetRegisterPaneEvent with it. Nothing is raised when the owner is not a monitoring-rect
        /// object, when RealDevice is empty, or when TryGetDisplayBit fails.
        /// </summary>
        private void UpdateToSetRegisterPanel(MonitoringRect moniRect)
        {
            var moniVar = moniRect.Owner as IGraphObjWithMonitoringRect;
            if (moniVar != null && !string.IsNullOrEmpty(moniRect.RealDevice))
            {
                var editMode = moniRect.EditToolStyle;

                ISetRegisterModel setRegModel;
                // Bit edit style bypasses type detection: the model is always BOOL in WORD units
                // with Auto formats, and RealDevice is passed as it is rather than through
                // GetRealMonitorAddress.
                if (editMode.Equals(Dalssoft.DiagramNet.EditToolStyle.Bit))
                {
                    setRegModel = new SetRegisterModel(DisplayBit.WORD, DisplayFormat.Auto, DisplayFormat.Auto,
                        moniRect.Content, moniRect.RealDevice, moniVar.Expression, new ElementaryType(ElementaryDataType.BOOL));
                    SetRegisterPaneEvent?.Invoke(setRegModel);
                    return;
                }

                //若沒有定義資料型態則建立DeviceMonitoringRectDialog的判斷
                if (TryGetDisplayBit(moniVar, moniRect.RealDevice, out DisplayBit displayBit, out DisplayFormat displayFormat, out BaseType dataType))
                {
                    string setRegisterValue = moniRect.Content;
                    // With no known data type, the rectangle's display format picks one: decimal
                    // formats give INT as DWORD, ASCII gives the default ASCII monitoring type,
                    // and anything else gives WORD.
                    if (dataType == null)
                    {
                        if (moniRect.Valueformat.Equals(DisplayFormat.UnsignDecimal) || moniRect.Valueformat.Equals(DisplayFormat.Decimal))
                        {
                            dataType = new ElementaryType(ElementaryDataType.INT);
                            displayBit = DisplayBit.DWORD;
                        }
                        else if (moniRect.Valueformat.Equals(DisplayFormat.ASCII))
                        {
                            dataType = defaultDeviceMonitoringWithAscii;
                        }
                        else
                        {
                            dataType = new ElementaryType(ElementaryDataType.WORD);
                        }
                    }
                    //修改設定暫存器為enum時,會顯示一個不存在編號,如TON(P000_1)
                    else if (programmingProject.IsEnumDefined(dataType.ToString())) //這個Enum設定值會變成顯示整數,應該要判斷並把數字去除後再塞回到「監視值內容」
                    {
                        // Enum content is displayed as a name followed by its number in
                        // parentheses; only the text between the first "(" and the first ")" is
                        // kept, e.g. "RUN(2)" becomes "2". Content without both brackets is passed
                        // on unchanged.
                        int startPos = setRegisterValue.IndexOf("(");
                        int endPos = setRegisterValue.IndexOf(")");
                        if (startPos > -1 && endPos > -1)
                        {
                            //「監視值型態」和「監視值內容」已自動轉換,但「監視值內容」為十六進位,須填入enum數值禁止再轉
                            setRegisterValue = setRegisterValue.Substring(startPos + 1, endPos - startPos - 1);
                        }
                    }
                    // The first format argument is what the rectangle shows, the second the format
                    // derived from the type.
                    setRegModel = new SetRegisterModel(displayBit, moniRect.Valueformat, displayFormat,
                            setRegisterValue, GetRealMonitorAddress(moniRect.RealDevice), moniVar.Expression, dataType);
                    SetRegisterPaneEvent?.Invoke(setRegModel);
                }
            }
        }

        /// <summary>
        /// The three menu helpers below all defer to componentCommandMgr and do nothing, or return
        /// null, before it exists.
        /// </summary>
        private void RefreshMenuItem()
        {
            componentCommandMgr?.RefreshMenuItem();
        }

        private IEnumerable<IMenuItem> GetPopupMenuList()
        {
            return componentCommandMgr?.PopupMenuList;
        }

        private IEnumerable<IMenuItem> GetToolBarMenuList()
        {
            return componentCommandMgr?.ToolBarMenuList;
        }

        #endregion

        #region Toolbox
        /// <summary>
        /// Resource key naming the instruction toolbox this editor supplies.
        /// </summary>
        public string ToolBoxKey { get { return "BOP_TB_Instruction"; } }

        /// <summary>
        /// Returns null when no library function is available. Otherwise it copies the API toolbox
        /// group into a new list, appends a contact-type logic item wired to this view model's
        /// key-down and double-click handlers, and registers the same handlers with the toolbox
        /// manager on each call.
        /// </summary>
        public IEnumerable<UIFramework.Modules.ToolBox.IToolBoxItem> GetToolboxItems()
        {
            if (LibraryFunction == null)
                return null;

            List<Library.ToolboxManager.ProgrammingToolboxItem> lstToolboxItems = LibraryFunction.LibraryToolboxManager.APIToolboxGroup.ToList<Library.ToolboxManager.ProgrammingToolboxItem>();
            var contacttype = LibraryFunction.LibraryToolboxManager.GenerateContactTypeLogicOperationList(KeyDownEvent, ToolboxItem_DoubleClick);
            lstToolboxItems.Add(contacttype);
            LibraryFunction.LibraryToolboxManager.RegisterDoubleClickEvent(ToolboxItem_DoubleClick);
            LibraryFunction.LibraryToolboxManager.RegisterKeyDownEvent(KeyDownEvent);
            return lstToolboxItems;
        }

        /// <summary>
        /// Returns an empty string for a null name, a missing library function, a missing API
        /// library manager, or an API with no manual key. A found key is combined with the device's
        /// product suffix and the current UI culture into a manual browser path.
        /// </summary>
        public string GetApiHelpUrl(string apiName)
        {
            if (apiName == null
                || LibraryFunction == null)
                return "";
            string manualKey = null;
            if (LibraryFunction.ApiLibraryManager != null
                && LibraryFunction.ApiLibraryManager.TryGetProgrammingAPIManualKeyByName(apiName, out manualKey))
            {
                string productSuffix = ManualUtility.GetProductSuffix(DeviceInfoObject.ProductType);
                return ManualUtility.GetManualWebbrowserPathByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, productSuffix, manualKey,
                    UIFrameworkManager.LanguageManager.CurrentCulture);
            }
            return "";
        }

        /// <summary>
        /// Ignores double-clicks raised for another device, and while the device is online it
        /// accepts them only in online edit mode. Libraries whose series the device option check
        /// rejects for this product type and series are also skipped before the library is added
        /// and the symbol window shown.
        /// </summary>
        public void LibraryDoubleClickHandler(object sender, Library.LibraryManager.LibraryItemEventArgs args)
        {
            if (args.deviceInfoObject != deviceInfoObject
                || (deviceInfoObject.IsOnline && !deviceInfoObject.IsOnlineEditMode))
            {
                return;
            }
            if (!DeviceOption.libraryCompatiableCheck(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries, args.LibraryItem.Series))
                return;

            AddPLCLibraryAndPopupAddSymbol(args.LibraryItem, false);
        }

        /// <summary>
        /// When asked to re-add, both library tabs are emptied and refilled from the installed
        /// libraries: libraries that cannot be uninstalled always go to the SyvoNia tab, while the
        /// rest go to the user-defined tab only if enabled. Every library here is treated as a
        /// ProgrammingLibrary.
        /// </summary>
        public Library.LibraryManager.ProgrammingLibraryManager GetProgrammingLibraryManager(bool bReAddLibrary)
        {
            if (bReAddLibrary)
            {
                LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.RemoveAllNode();
                LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.RemoveAllNode();
                foreach (var library in LibraryFunction.LibraryManager.Libraries)
                {
                    if (library.CanNotUninstall)
                    {
                        LibraryFunction.ProgrammingLibraryManager.AddSyvoNia((library as ProgrammingLibrary).Project, library);
                    }
                    else if ((library as ProgrammingLibrary).IsEnabled)
                    {
                        LibraryFunction.ProgrammingLibraryManager.AddUserDefinedLibrary((library as ProgrammingLibrary).Project, library);
                    }
                }
            }
            return LibraryFunction.ProgrammingLibraryManager;
        }

        public void JumpToErrorPosition(ErrorMessage errMsg)
        {
            JumpToPosition(errMsg.Guid);
        }

        /// <summary>
        /// Jumping is done by the controller from the element's Guid alone.
        /// </summary>
        public void JumpToPosition(Guid guid, bool showEdit = false)
        {
            Controller.JumpToPosition(guid);
        }

        #endregion

        /// <summary>
        /// Checks whether an API may be placed in the current POU and returns the reason when it
        /// may not. In a function block, pulse APIs are refused; in any other POU type, FB-only
        /// APIs and FB compare commands are refused. The result is true exactly when no message was
        /// set.
        /// </summary>
        internal bool IsPouSupportOperatorAPI(string apiName, out string msg)
        {
            msg = string.Empty;
            if (Pou.PouType.Equals(PouType.FUNCTION_BLOCK))
            {
                if (LibraryFunction.ApiCategoryManager.IsPulseApi(apiName))
                {
                    msg = UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_PULSE_API_IN_FB");
                }
            }
            else
            {
                if (LibraryFunction.ApiCategoryManager.IsFbOnlyApi(apiName)
                    || libraryFunction.CompareCommandManager.IsFBCompareCommand(apiName))
                {
                    msg = UIFrameworkManager.LanguageManager.GetString("PRG_ONLY_ALLOW_ADD_API_IN_FB");
                }
            }
            return string.IsNullOrEmpty(msg);
        }

        /// <summary>
        /// Falls back in order: the main help page when asked for it or when no name is given, then
        /// the instruction manual topic for an API manual key, then the library help plus the DFB
        /// user manual topic for a SyvoNia manual key, and finally the library help plus the main
        /// help page.
        /// </summary>
        internal void InvokeHelp(string apiName, bool isShowMainPage = false)
        {
            if (isShowMainPage || string.IsNullOrEmpty(apiName))
            {
                PopupHelpMainPage();
                return;
            }

            var productSuffix = ManualUtility.GetProductSuffix(deviceInfoObject?.ProductType);
            //尋找Api的Manual Key路徑 
            if (LibraryFunction.ApiLibraryManager.TryGetProgrammingAPIManualKeyByName(apiName, out string apiManualKey))
            {
                ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, productSuffix, apiManualKey,
                    UIFrameworkManager.LanguageManager.CurrentCulture, true);
                return;
            }

            //FB指令上的(HELP)按鈕,尋找DFB Api的Manual Key路徑
            if (LibraryFunction.ProjectLibraryManager.TryGetProgrammingSyvoNiaManualKeyByName(apiName, out string dfbManualKey))
            {
                LibraryFunction.ProgrammingLibraryManager.ShowHelp(apiName);
                ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.DfbUserManual, productSuffix, dfbManualKey,
                    UIFrameworkManager.LanguageManager.CurrentCulture, true);
                return;
            }

            //顯示預設網頁
            LibraryFunction.ProgrammingLibraryManager.ShowHelp(apiName);
            PopupHelpMainPage();
        }

        /// <summary>
        /// Raises the go-to-definition event only for a function block POU that exists by that name
        /// and that CanShowPouWindow allows.
        /// </summary>
        internal void GoToFunctionBlockDefinitionExecute(string fbName)
        {
            if (programmingProject == null)
                return;
            if (programmingProject.TryGetFbPouByName(fbName, out POU pou)
                && pou != null && CanShowPouWindow(pou))
            {
                _GoToPouDefinitionEvent?.Invoke(pou);
            }
        }

        /// <summary>
        /// Local variables are searched with local scope and global ones with global scope; the
        /// event is raised only when reference info was produced.
        /// </summary>
        public void CrossReferenceExecute(Tag.Variable variable, bool isGlobalVar)
        {
            if (variable == null)
                return;
            IFindReplaceInfo findReferences = null;

            if (!isGlobalVar)
            {
                findReferences = FindAllReferenceUtility.GetFindAllReferenceInfo(variable.Name, FindAllReferenceType.Local);
            }
            else
            {
                findReferences = FindAllReferenceUtility.GetFindAllReferenceInfo(variable.Name, FindAllReferenceType.Global);
            }
            if (findReferences != null)
                _FindAllReferenceEvent?.Invoke(findReferences);
        }

        /// <summary>
        /// For a local variable, focus moves to the variable table only if a row with that name
        /// could be selected. For a global one, the owning worksheet is looked up by the variable's
        /// worksheet name and passed with the name to the global table event.
        /// </summary>
        public void GoToVariableTable(Tag.Variable variable, bool isGlobalVar)
        {
            if (!isGlobalVar)
            {
                if ((VariableTableView as VariableTable.VariableTableView)?.DataContext is VariableTable.VariableTableViewModel varViewModel
                    && varViewModel.TrySetCurrentRowByVarName(variable.Name))
                {
                    FocusView = VariableTableView;
                }
            }
            else
            {
                if (programmingProject.GlobalVarManager.TryGetVarWorkSheetByName(variable.VarWorkSheetName, out GlobalVarWorkSheet varWorkSheet))
                {
                    _GoToGlobalVariableTableEvent?.Invoke(varWorkSheet, variable.Name);
                }
            }
        }

        /// <summary>
        /// Opens the instance view only for a variable that resolves to an FB instance whose POU
        /// may be shown, using the program location computed for index 0.
        /// </summary>
        internal void OnInvokeFbInstanceView(string varName)
        {
            if (TryGetFbInstanceByVariableName(varName, out FbInstance fbInstance))
            {
                if (CanShowPouWindow(fbInstance?.FbPou))
                {
                    ProgramLocation programLocation = GetFbInstanceProgramLocation(0, fbInstance.FbPou);
                    _InvokeFbInstanceViewEvent?.Invoke(fbInstance, programLocation);
                }
            }
        }

        internal void GoToRegisterUsageExecute(string varName)
        {
            addressManager?.OpenRegisterUsageView.Invoke(varName);
        }

        /// <summary>
        /// Removes only the first character of addresses starting with "DX", "DY" or "ST", e.g.
        /// "DX5" becomes "X5" and "ST3" becomes "T3"; all other addresses are returned unchanged.
        /// </summary>
        internal string ModifyAddressHeader(string address)
        {
            //針對擴充Bit設定時,若使用者有填入語言前綴時,需先去除其前綴,因為在 GetDevicePrefix 有運作過
            //移除語言前綴時,須個別移除
            if (address.StartsWith("DX") || address.StartsWith("DY") || address.StartsWith("ST"))
            {
                address = address.Remove(0, 1);
            }
            return address;
        }

        /// <summary>
        /// Returns false for empty or default variable text and for plain device addresses.
        /// Otherwise the local lookup, using the current POU name as prefix, is tried before the
        /// unprefixed lookup, so a name present in both is reported as local and only the second
        /// match sets isGlobalVar.
        /// </summary>
        internal bool IsExpressionGlobalOrLocalVar(string expression, out bool isGlobalVar, out Tag.Variable localGlobalVar)
        {
            localGlobalVar = null;
            isGlobalVar = false;
            if (string.IsNullOrEmpty(expression) || IsDefaultVariableString(expression))
            {
                return false;
            }
            expression = GetNormalizeRegisterDeviceName(expression);
            if (VariableNameUtils.AnalysisVariableValidToken(expression, out VariableNameUtils varName))
            {
                if (addressManager.IsValidAddress(varName.VariableName))
                {
                    return false;
                }

                var exprBody = varName.NameBody;
                //移除local function block variable的pou name
                var pouName = curPou.Name + ".";
                var pouNameIndex = exprBody.IndexOf(pouName);
                var firstDot = exprBody.IndexOf('.');
                // Drops the POU name only when it appears before the first dot, e.g. with POU
                // "Main", "Main.fb1.Q" becomes "fb1.Q"; text without a dot gives firstDot -1 and
                // is left as it is.
                if ((pouNameIndex >= 0) && (pouNameIndex < firstDot))
                {
                    exprBody = exprBody.Substring(0, pouNameIndex) + exprBody.Substring(pouNameIndex + pouName.Length);
                }

                var exprWithoutBrackets = variableHelper.GetFirstVarNameByExpression(exprBody);
                //src中用addLocalVar和addGlobalVar把local 和global變數分別另外加入了variableDict中，導致getVarByExpression只會同時拿出local和global中沒有加上前綴的變數，如果要拿到另一個則需要使用前綴
                string localVarNamePrefix = pouName + exprWithoutBrackets;

                if (VariableHelper.TryGetVarByExpression(localVarNamePrefix, out localGlobalVar))
                {
                    //local var
                    return true;
                }

                if (VariableHelper.TryGetVarByExpression(exprWithoutBrackets, out localGlobalVar))
                {
                    //global var
                    isGlobalVar = true;
                    return true;
                }
            }
            return false;
        }

        #region CFC Create api block by api model
        /// <summary>
        /// Builds a CFC block description from an API definition, or returns null for a null API.
        /// EN/ENO support in the API sets all three EN flags together, and variables are added
        /// automatically with number as the default expression format.
        /// </summary>
        private SolsaVel.Programming.CFC.Command.CfcBlockInfo CreateApiBlockOnDesigner(ProgrammingApi api)
        {
            if (api == null)
                return null;
            var blockInfo = new SolsaVel.Programming.CFC.Command.CfcBlockInfo
            {
                IsCreateShownEn = api.EnEno,
                IsSupportEn = api.EnEno,
                CanEnSetVisible = api.EnEno,
                BlockName = api.Name,
                InstanceName = string.Empty,
                IsAutoAddVars = true,
                VarExpDefaultFormat = SolsaVel.Programming.CFC.Command.VariableExpressionDefaultFormat.Number
            };

            // Input pins come first, in the API's input order, followed by the outputs, so the pin
            // order of the block matches the definition.
            foreach (var apiInput in api.InputVariableList)
            {
                var pinInfo = new SolsaVel.Programming.CFC.Command.CfcPinInfo
                {
                    FormalParameter = apiInput.Name,
                    PinAttr = SolsaVel.Programming.CFC.Command.CfcPinInfo.PinAttribute.Input
                };
                pinInfo.AddPinTypes(apiInput.AcceptVarTypeList);
                if (!string.IsNullOrEmpty(apiInput.Comment))
                {
                    pinInfo.Comment = apiInput.Comment;
                }
                // Inputs that accept "P" addresses are made label pins.
                if (apiInput.AcceptAddressList.Contains("P"))//針對pulse行為特別做訂製化
                {
                    pinInfo.IsLabelPin = true;
                }
                blockInfo.AddPinInfo(pinInfo);
            }
            foreach (var apiOutput in api.OutputVariableList)
            {
                var pinInfo = new SolsaVel.Programming.CFC.Command.CfcPinInfo
                {
                    FormalParameter = apiOutput.Name,
                    PinAttr = SolsaVel.Programming.CFC.Command.CfcPinInfo.PinAttribute.Output
                };
                if (!string.IsNullOrEmpty(apiOutput.Comment))
                {
                    pinInfo.Comment = apiOutput.Comment;
                }
                pinInfo.AddPinTypes(apiOutput.AcceptVarTypeList);
                blockInfo.AddPinInfo(pinInfo);
            }
            return blockInfo;
        }

        /// <summary>
        /// Does nothing without a controller or when the project has no CFC block information for
        /// the POU name. After the block is created, the symbol window for a new FB instance opens
        /// with an empty name only if the designer's selected element is then an FB graphic.
        /// </summary>
        private void CreateFbBlockOnDesigner(POU pou, bool isFixedAfterAdd)
        {
            if (Controller == null)
                return;
            var blockInfo = programmingProject.CfcGetBlockInformation(pou.Name);
            if (blockInfo != null)
            {
                CreateCommandBlock(blockInfo, isFixedAfterAdd);

                if (CfcContainer.GraphicControl.Designer.SelectedElement is CAVFBGraphic fbGraphic)
                {
                    PopupAddSymbolWindowForFbInstance(fbGraphic.Block, "");
                }
            }
        }
        #endregion

    }
}
