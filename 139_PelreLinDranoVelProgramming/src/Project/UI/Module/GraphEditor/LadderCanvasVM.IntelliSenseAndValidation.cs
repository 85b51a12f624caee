/*
 * Feeds the IntelliSense popup and checks what the user types into the ladder canvas editors. Key
 * presses go through CheckNextOperationsHandler into UpdateIntelliSenseContentEvent, which chooses
 * a search logic from the editor type and the active shape, raises
 * OnUpdateIntelliSenseContentEvent with the editor bounds and then asks the editor to validate
 * itself. DataTypeValueValidateHandler first tries the permissive IsValidKeyInValue and only then
 * runs stricter name, keyword and data-type checks. On lost focus the editor text is normalized as
 * an address and then committed or re-shown. Most decisions are delegated to event handlers
 * supplied by the owner, so a missing handler usually just skips that check.
 */
#region references

using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Function;

//---------------- Application References ----------------

using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.UIFramework.Globalization;

//---------------- External References ----------------

using Caliburn.Micro;

using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

using Microsoft.Win32;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;

using XmlDocument = System.Xml.XmlDocument;
using XmlElement = System.Xml.XmlElement;
using XmlNode = System.Xml.XmlNode;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;

#endregion references

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
	public partial class LadderCanvasVM : System.Windows.Controls.Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {


#region OnUpdateIntelliSenseContentEvent


		#region intellisense

        /// <summary>
        /// Decides whether a new symbol may be created from the editor's text, and returns false at
        /// the first rule that fails.
        /// </summary>
        private bool CanAddSymbolOnActiveShape(ObjCommonEditor edt)
        {
            // Editors of this kind never offer symbol creation.
            if (edt.ObjectType == OBJECT_TYPE.HAS_FLAG_SYMBOL_EDITOR)
            {
                return false;
            }

            // A missing IsValidVarNameEvent handler yields null, which is not equal to false, so
            // the name check passes when nobody is subscribed.
            if (edt.EditValue == null || IsValidVarNameEvent?.Invoke(edt.EditValue.ToString()) == false)
            {
                return false;
            }

            // A name that the handler reports as an SFC program unit cannot also become a symbol.
            if (OnIsSFCPouCheckByNameHandler(edt.Text))
            {
                return false;
            }

            // On a function block, the block's API name together with the edited parameter's name
            // decides the result through the mapping table.
            if (activeShape.ObjectType == OBJECT_TYPE.FUNC_BLOCK)
            {
                string apiName = activeShape.ReferenceName;
                string paramName = edt.ReferenceName;
                return IspApiSearchLogicMapping.CanAddSymbol(apiName, paramName);
            }

            return true;
        }

		/// <summary>
		/// Handles KeyUp-style input from an editor and refreshes IntelliSense only for keys that
		/// can change the text.
		/// </summary>
		private void CheckNextOperationsHandler(object sender, System.Windows.Input.KeyEventArgs e)
		{
            // While an add-symbol operation is in progress, Return is left unhandled so that the
            // operation can consume it.
            if (OnIsAddSymbolHandlingEvent != null && OnIsAddSymbolHandlingEvent() && e.Key == Key.Return)
            {
                return;
            }
            // Navigation, modifier, Caps Lock and Print Screen keys are swallowed here and never
            // trigger a popup refresh.
            if (e.Key == Key.Return || e.Key == Key.Escape || e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Prior || e.Key == Key.Next || e.Key == Key.Home || e.Key == Key.End || e.Key == Key.LeftShift || e.Key == Key.RightShift || e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl || e.Key == Key.Capital || e.Key == Key.Snapshot)
			{
                e.Handled = true;
                return;
            }

            // Tab gets neither handling nor a refresh, so it can move focus normally.
            if (e.Key != Key.Tab)
			{
				UpdateIntelliSenseContentEvent(sender);
			}
		}

		/// <summary>
		/// Builds the popup request for the sender. The sender is expected to implement IBoundary,
		/// IActiveEditor and IObject, and its bounds become the popup anchor rectangle.
		/// </summary>
		private void UpdateIntelliSenseContentEvent(object sender)
		{
			// Nothing happens at all, validation included, unless some listener is subscribed to
			// the IntelliSense event.
			if (OnUpdateIntelliSenseContentEvent != null)
			{
				IBoundary boundary = sender as IBoundary;
				string txt = (sender as IActiveEditor)?.Text;
				Rect rect = new Rect(boundary.X, boundary.Y, boundary.Width, boundary.Height);
                OBJECT_TYPE type = (sender as IObject).ObjectType;

                switch (type)
                {
                    // Integer editors never show IntelliSense; they are only validated.
                    case OBJECT_TYPE.INT_EDITOR:
                        {
                            (sender as ObjEditorBase).DoValidate();
                            break;
                        }
                    case OBJECT_TYPE.SYMBOL_EDITOR:
                    case OBJECT_TYPE.HW_COMM_FUNCTION:
                    case OBJECT_TYPE.AXIS_BLOCK:
                    case OBJECT_TYPE.OPER_BLOCK:
                    case OBJECT_TYPE.PARAMETER_EDITOR:
                        {
                            // The search request is sent only when the autocomplete option is on,
                            // but DoValidate below runs either way.
                            var symbolEditor = sender as ObjEditorBase;
                            bool showParameterBlockBySingleClick = false;
                            if (VariableTableSettingOption.Instance().IsVariableTableAutocomplete)
                            {
                                // Inside a function block, the search logic depends on the pair of
                                // API and parameter names instead of being fixed.
                                if (ActiveShape.ObjectType == OBJECT_TYPE.FUNC_BLOCK)
                                {
                                    string apiName = ActiveShape.ReferenceName;
                                    string paramName = ActiveEditor.ReferenceName;
                                    SearchLogicType searchLogicType = IspApiSearchLogicMapping.GetSearchLogicType(apiName, paramName);
                                    // For an SFC step parameter of SFCRUN, the query is scoped by
                                    // the block's S1 pin. For example, S1 = "Main" and typed "St"
                                    // gives the query "Main.St".
                                    if (searchLogicType == SearchLogicType.SFC_Step && apiName == "SFCRUN")
                                    {
                                        NetworkCanvasData network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
                                        // The block is looked up by the active shape's ID in the
                                        // current network; if it is not found, the query stays as
                                        // typed.
                                        BlockCanvasData block = network.FindBlockByUUID(activeShape.ID) as BlockCanvasData;
                                        if (block != null)
                                        {
                                            txt = block.GetPinValue("S1") + "." + txt;
                                        }
                                    }
                                    // Single-click display of the parameter block is enabled only
                                    // for MOV among function blocks.
                                    showParameterBlockBySingleClick = apiName == "MOV";
                                    OnUpdateIntelliSenseContentEvent?.Invoke(sender, rect, symbolEditor.AcceptVarTypeList, txt, searchLogicType, showParameterBlockBySingleClick);
                                }
                                else
                                {
                                    // Outside function blocks, a mixed variable/parameter search
                                    // is used, and single-click display is on for plain symbol
                                    // editors or when the active shape is an FB instance block.
                                    if (type == OBJECT_TYPE.SYMBOL_EDITOR || ActiveShape.ObjectType == OBJECT_TYPE.OBJ_FB_BLOCK)
                                    {
                                        showParameterBlockBySingleClick = true;
                                    }
                                    OnUpdateIntelliSenseContentEvent?.Invoke(sender, rect, symbolEditor.AcceptVarTypeList, txt, SearchLogicType.MixType_Para, showParameterBlockBySingleClick);
                                }
                            }
                            symbolEditor.DoValidate();
                            break;
                        }
                    // Function block variable editors search variables and addresses; the
                    // null-conditional calls tolerate a sender that is not an ObjEditorBase.
                    case OBJECT_TYPE.FUNCTION_BLOCK_VARIABLE:
                        {
                            ObjEditorBase editorBase = sender as ObjEditorBase;
                            if (VariableTableSettingOption.Instance().IsVariableTableAutocomplete)
                            {
                                OnUpdateIntelliSenseContentEvent?.Invoke(sender, rect, editorBase?.AcceptVarTypeList, txt, SearchLogicType.Variable_Addr, false);
                            }
                            editorBase?.DoValidate();
                            break;
                        }
                    // Flag symbol editors search variables only and are not validated from here.
                    case OBJECT_TYPE.HAS_FLAG_SYMBOL_EDITOR:
                        {
                            if (VariableTableSettingOption.Instance().IsVariableTableAutocomplete)
                            {
                                ObjEditorBase fbvEditor = sender as ObjEditorBase;
                                OnUpdateIntelliSenseContentEvent?.Invoke(sender, rect, fbvEditor.AcceptVarTypeList, txt, SearchLogicType.Variable, false);
                            }
                            break;
                        }
                    default: break;
                }
			}
		}

#endregion IntelliSense

#endregion OnUpdateIntelliSenseContentEvent

#region Other Events

        #region Validate

        /// <summary>
        /// 驗證User輸入是否為有效
        /// 檢查项目1：常数、浮点数、字符串
        /// 检查项目2：保留字
        /// 检查项目3：Address
        /// 
        /// 有任何一項符合则代表有效
        /// </summary>
        private bool IsValidKeyInValue(object sender, ValidationEventArgs e)
        {
            // Starts false and becomes true only when some rule accepts the text; e.IsValid is
            // only ever set to true here, never to false.
            bool isValid = false;
            string sValue = (sender as ObjEditorBase).Text;

            ObjSymbolEditor symEditor = sender as ObjSymbolEditor;
            // A non-empty list of accepted types takes priority; the ENO and address-list rules
            // below apply only when this list is null or empty.
            if (symEditor.AcceptVarTypeList != null && symEditor.AcceptVarTypeList.Count > 0)
            {
                // Only the first accepted type is examined. A Boolean slot accepts just the
                // TRUE/FALSE literals, compared case-insensitively.
                if (symEditor.AcceptVarTypeList[0].ToString() == TypePattern.typeBoolean.ToString())
                {
                    if (sValue.ToUpper() == TypePattern.BOOL_STATE_TRUE.ToUpper() || sValue.ToUpper() == TypePattern.BOOL_STATE_FALSE.ToUpper())
                    {
                        if (e != null)
                        {
                            e.IsValid = true;
                        }
                        isValid = true;
                    }
                }
                else
                {
                    //常量值
                    if (PelreLin.DranoVel.Programming.Utility.Conversion.Utilities.IsConstants(sValue) || Model.Utilities.IsFloatingPoint(sValue) || Model.Utilities.IsString(sValue))
                    {
                        if (e != null)
                        {
                            e.IsValid = true;
                        }
                        isValid = true;
                    }
                    //陣列
                    else if (Model.Utilities.IsArray(sValue))
                    {
                        // An array element is accepted only if the local variable lookup returns
                        // an array-typed variable.
                        Variable v = OnTryGetVarInLocalEvent?.Invoke(sValue);
                        if (v != null && v.DataType is ArrayType)
                        {
                            ArrayType arrayType = v.DataType as ArrayType;
                            // The index is the text between the first '[' and the first ']'. For
                            // "arr[3]", startIdx is 4 and the length is 1, so "3" is parsed.
                            int startIdx = sValue.IndexOf('[') + 1;
                            int endIdx = sValue.IndexOf(']');
                            // A non-numeric index such as "arr[i]" fails uint parsing and is not
                            // accepted by this rule.
                            if (uint.TryParse(sValue.Substring(startIdx, endIdx - startIdx), out uint idx))
                            {
                                // The index is compared with the upper bound of the first
                                // dimension only. With Upper 5, "arr[5]" passes and "arr[6]" does
                                // not.
                                if (idx <= arrayType.DimensionList.First().Upper)
                                {
                                    if (e != null)
                                    {
                                        e.IsValid = true;
                                    }
                                    isValid = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The expression check runs only when event args are supplied; the text is
                        // first converted with hexadecimal as the assumed display format.
                        if (e != null)
                        {
                            string result = string.Empty;
                            DisplayFormat format = DisplayFormat.Undefined;
                            WriteRegValueAdaptor.ConvertToNewFormat(sValue, DisplayFormat.Hexadecimal, out result, out format);
                            if (PelreLin.DranoVel.Programming.Utility.Conversion.Utilities.IsConstantsExpression(result, format))
                            {
                                e.IsValid = true;
                                isValid = true;
                            }

                        }
                    }

                    // Independently of the constant rules above, any text that the handler accepts
                    // as a variable or address also passes. Empty char arrays make TrimStart and
                    // TrimEnd strip whitespace.
                    if (OnIsValidUserKeyinVarAddressEvent?.Invoke(sValue.TrimStart(new char[] { }).TrimEnd(new char[] { })) == true)
                    {
                        if (e != null)
                        {
                            e.IsValid = true;
                        }
                        isValid = true;
                    }
                }
            }
            else if (OnIsToolExisted((LDToolPattern.ENOPack)) && sValue == "ENO")
            {
                // The literal "ENO" is accepted only when the ENO tool exists.
                e.IsValid = true;
                isValid = true;
            }
            //Address(輸入的variable是否為address)
            else if (symEditor.AcceptAddressList != null && symEditor.AcceptAddressList.Count > 0)
            {
                Addressing addr = null;

                // An address must first parse, and then its Location must exactly equal one of the
                // accepted locations; the first match stops the loop.
                if (OnValidateAddressFormatEvent(sValue, out addr))
                {
                    string sAddrLocation = addr?.Location;
                    foreach (string acceptAddr in symEditor.AcceptAddressList)
                    {
                        if (acceptAddr == sAddrLocation)
                        {
                            if (e != null)
                            {
                                e.IsValid = true;
                            }
                            isValid = true;
                            break;
                        }
                    }
                }
            }

            // The caller uses this result to stop further checking; e carries the same verdict
            // when it is given.
            return isValid;
        }
        /// <summary>
        /// Validation handler for canvas editors. Each failing check sets a critical error and
        /// returns, so only the first matching error is reported; anything that reaches the end
        /// keeps whatever state e already had.
        /// </summary>
        private void DataTypeValueValidateHandler(object sender, ValidationEventArgs e)
        {
            ObjEditorBase editor = sender as ObjEditorBase;
            // Validation is skipped entirely when the editor has it switched off, and for symbol
            // editors not in variable-or-address mode.
            if (editor.IsExecuteValidation)
            {
                ObjSymbolEditor symEditor = editor as ObjSymbolEditor;
                if (symEditor != null && !symEditor.IsVarOrAddr)
                {
                    return;
                }
            }
            else
            {
                return;
            }
            string sValue = (sender as ObjEditorBase).Text;
            // Set when the text is a dotted member path whose first segment is known, so the full
            // path must also resolve.
            bool hasDot = false;
            //驗證User輸入是否為有效
            if (IsValidKeyInValue(sender, e))
                return;

            // Text containing '[' is judged only by the array rule in IsValidKeyInValue; here it
            // is neither accepted nor rejected.
            if (sValue.Contains("["))
                return;

            // Plain, add-symbol and flag editors get no checks beyond IsValidKeyInValue.
            if (editor.ObjectType == OBJECT_TYPE.EDITOR || editor.ObjectType == OBJECT_TYPE.ADDSYMBOLEDITOR || editor.ObjectType == OBJECT_TYPE.HAS_FLAG_SYMBOL_EDITOR)
                return;

            // For "Motor1.Speed", "Motor1" is checked first; if that segment is unknown, the
            // handler returns without marking an error.
            if (sValue.Contains("."))
            {
                string[] strArray = sValue.Split(new char[] { '.' });
                if (strArray.Length != 0 && OnIsValidUserKeyinVarAddressEvent?.Invoke(strArray[0]) == true)
                {
                    hasDot = true;
                }
                else
                {
                    return;
                }
            }

            if (hasDot == true)
            {
                // The whole dotted path must resolve. For example, a known "Motor1" with an
                // unknown ".Speed" gives the illegal-address error.
                if (OnIsValidUserKeyinVarAddressEvent?.Invoke(sValue) == false)
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = IoC.Get<ILanguageManager>().GetString("HWC_IOMAP_STR_ADDRESS_ILLEGAL");
                    return;
                }
            }
            // An integer editor's value must be alphanumeric, or else its first colon must be its
            // last character. "L1:" passes, while "L1:x" or a null value fail.
            if (editor.ObjectType == OBJECT_TYPE.INT_EDITOR)
            {
                if (editor.EditValue == null || !RegexHelper.IsAlphabetDigit(editor.EditValue.ToString()))
                {
                    string strValue = editor.EditValue != null ? editor.EditValue.ToString() : string.Empty;
                    int colonIndex = strValue.IndexOf(':');
                    if (colonIndex == -1 || colonIndex != strValue.Length - 1)
                    {
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = IoC.Get<ILanguageManager>().GetString("BOP_ERROR_INVALID_INPUT");
                        return;
                    }
                }
            }

            // A non-empty message from the name-error handler is reported only when
            // IsNeedVarNameError agrees for this editor type and text.
            if (OnGetVarNameErrorEvent != null)
            {
                string error = OnGetVarNameErrorEvent(sValue);
                if (!string.IsNullOrEmpty(error))
                {
                    if (IsNeedVarNameError(editor.ObjectType, sValue, error))
                    {
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = error;
                        return;
                    }
                }
                else if (IsValidVarNameEvent?.Invoke(sValue) == false && !string.IsNullOrWhiteSpace(sValue))
                {
                    // With no message, a non-blank name that IsValidVarNameEvent rejects is still
                    // marked critical, and the returned error text is reused as the content.
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = error;
                    return;
                }
            }

            // A keyword hit sets the error but does not return, so the type checks below still
            // run.
            if (OnIsValidObjectNameEvent != null)
            {
                if (!OnIsValidObjectNameEvent(sValue))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = IoC.Get<ILanguageManager>().GetString("PRG_WARNING_USE_KEYWORD");
                }
            }

            // When a variable with this name exists in local or global scope, its type is checked
            // against the editor's accepted types.
            if (OnTryGetVarInLocalAndGlobalEvent != null)
            {
                Variable var = OnTryGetVarInLocalAndGlobalEvent(sValue);
                if (var != null && editor.AcceptVarTypeList != null)
                {
                    // If an axis lookup handler is attached, an axis variable is accepted
                    // outright; the data-type check runs only when no such handler is attached.
                    if (OnTryGetAxisVariableByNameEvent != null)
                    {
                        if (OnTryGetAxisVariableByNameEvent(sValue))
                        {
                            e.IsValid = true;
                            return;
                        }
                    }
                    else if (!Model.Utilities.IsAcceptDataType(var, editor.AcceptVarTypeList))
                    {
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = IoC.Get<ILanguageManager>().GetString("PRG_WARNING_INVALID_DATA_TYPE");
                        return;
                    }
                }
                else if (editor.AcceptVarTypeList != null && editor.AcceptVarTypeList.Count > 0)
                {
                    // When no variable is found and the slot's first accepted type is AXIS_REF,
                    // the input is rejected, since such a slot needs an existing variable.
                    if (editor.AcceptVarTypeList[0].ToString() == "AXIS_REF")
                    {
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = IoC.Get<ILanguageManager>().GetString("BOP_ERROR_INVALID_INPUT");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the editor's value into normalized address form, but only for symbol-like
        /// editors whose text changed since editing started.
        /// </summary>
        private void NormalizeEditorAddress(object sender)
        {
            OBJECT_TYPE type = (sender as IObject).ObjectType;
            switch (type)
            {
                case OBJECT_TYPE.SYMBOL_EDITOR:
                case OBJECT_TYPE.HW_COMM_FUNCTION:
                case OBJECT_TYPE.AXIS_BLOCK:
                case OBJECT_TYPE.FUNCTION_BLOCK_VARIABLE:
                case OBJECT_TYPE.OPER_BLOCK:
                case OBJECT_TYPE.PARAMETER_EDITOR:
                    ObjSymbolEditor symEditor = sender as ObjSymbolEditor;
                    // The value is replaced only when the normalized form is a valid variable or
                    // address, so unrecognised text is kept as typed.
                    if (symEditor != null && symEditor.IsVarOrAddr && symEditor?.EditValue != null && symEditor.OriginalText != symEditor.Text && TryGetNormalizeAddress(symEditor.EditValue.ToString(), out string normalizeAddr))
                        symEditor.EditValue = normalizeAddr;
                    break;
                default: return;
            }
        }
        /// <summary>
        /// Returns true and the normalized form only if the handler accepts it; otherwise it
        /// returns false and hands back the input text unchanged, and a missing handler also gives
        /// false.
        /// </summary>
        private bool TryGetNormalizeAddress(string text, out string normalizeAddr)
        {
            string sNormalizeAddrName = NormalizeUtility.NormalizeIspAddress(text);
            bool isValid = OnIsValidUserKeyinVarAddressEvent?.Invoke(sNormalizeAddrName) == true;
            normalizeAddr = isValid ? sNormalizeAddrName : text;
            return isValid;
        }


        #endregion Validate

        /// <summary>
        /// One-shot delay: the timer is stopped before the popup is hidden so that it fires only
        /// once per start.
        /// </summary>
        private void delayHideIntelliSenseTimer_Tick(object sender, EventArgs e)
		{
			delayHideIntelliSenseTimer.Stop();
			OnHideIntelliSensePopupEvent?.Invoke();
		}

		/// <summary>
		/// 針對非正常程序，透過剩餘TextBox輸入框區域Click所觸發的Event
		/// 處理Editor Value Convert、檢查是否合法的動作及畫面更新
		/// 避免Editor Value掉失
		/// </summary>
		/// <param name="sender">元件本身</param>
		/// <param name="e">事件引數</param>
		private void ContentEditorLostFocusHandler(object sender, RoutedEventArgs e)
		{
            // While the IntelliSense popup has content, a flag editor failing the NED/PED check
            // marks the event handled, but processing still continues below.
            if (OnIsIntelliSenseContentExistEvent?.Invoke() == true)
            {
                if (sender is ObjCommonEditor objCommon && objCommon.ObjectType == OBJECT_TYPE.HAS_FLAG_SYMBOL_EDITOR)
                {
                    if (!CheckEditorIsValidForNedAndPed(objCommon))
                    {
                        try
                        {
                            e.Handled = true;
                        }
                        catch (Exception)
                        {
                        }

                    }
                }
            }

            // Normalization happens before the commit paths so that the synced or confirmed value
            // is already in its normalized form.
            NormalizeEditorAddress(sender);
            // A hidden editor means editing was ended another way; its value is synced to the text
            // and the add-symbol offer is shown, unless a flag editor fails the NED/PED check.
            if ((sender as Control).Visibility==Visibility.Hidden)
            {
                if (sender is ObjCommonEditor objCommon && objCommon.ObjectType == OBJECT_TYPE.HAS_FLAG_SYMBOL_EDITOR)
                {
                    if (!CheckEditorIsValidForNedAndPed(objCommon))
                    {
                        try
                        {
                            e.Handled = true;
                        }
                        catch (Exception)
                        {
                        }
                        return;
                    }
                }
                SyncActiveEditorValueToText(sender, false, true);
                ShowAddSymbolForHiddenSymbolEditor(sender);
            }
            else
            {
               
                // isUserTrigger suppresses exactly one commit and is cleared on the way, so the
                // next lost focus commits normally.
                if (isUserTrigger == true)
                {
                    isUserTrigger = false;
                    return;
                }
                // The last block name is cleared before the visible editor's content is confirmed
                // and checked.
                GraphicCanvasData.LastBlockName = string.Empty;

                ConfirmAndCheckEditorConetnt(sender, false);
            }

        }
#endregion Other Events
	}
}
