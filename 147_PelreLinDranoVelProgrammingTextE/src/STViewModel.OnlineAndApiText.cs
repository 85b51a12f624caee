/*
 * Connects the structured-text editor to online monitoring and handles toolbox insertions. Going
 * online installs an inline textbox generator on the AvalonEdit text view and subscribes to its
 * set, lock, trigger and register-pane events; going offline detaches it again. The generator's
 * visible list is sent to the device's monitor adaptor, and the monitor values are refreshed only
 * while the editor is on screen. Each token scanned from the text is resolved into a monitor
 * address by trying register addresses first, then declared variables, then enum constants.
 * Toolbox actions insert API, function or method call text at the caret or as a new line above it.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.TextEditor.OnLine;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using ICSharpCode.AvalonEdit.Document;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Programming.TextEditor
{
	/// <summary>
	/// Represents the ViewModel for a Structured Text (ST) editor.
	/// </summary>
	public sealed partial class STViewModel : TextEditorVM,
		UIFramework.Modules.Compare.IDiff,
		UI.Utility.Layout.IPouEditor,
		UI.Utility.Layout.IVarEditor,
		Communication.MonitorAdaptor.IObserver,
		UI.Utility.Module.IDebugable,
		UI.Utility.Module.ISetRegisterable,
		UIFramework.Modules.ToolBox.IToolBoxFunction,
		UIFramework.Modules.ToolBox.IApiToolBoxFunction,
		UIFramework.Modules.ToolBox.IShowToolBox,
        Library.LibraryManager.ILibraryFunction,
		UIFramework.Commands.ICommandRerouter,
		IBatchReplaceRegister,
		VariableTable.IPreCheck,
		IFindAllReference
	{
		#region Property

		/// <summary>
		/// Gives each string a SyntaxID: VAR by default, KEYWORD when it is in keyword, and
		/// HEAD_EMBRACE or TAIL_EMBRACE when it equals those markers. The string passes when its
		/// brackets balance, the total length is odd, and the non-bracket tokens alternate VAR,
		/// KEYWORD, VAR. For example, {"a","OR","b"} passes if "OR" is in keyword, because it reads
		/// VAR KEYWORD VAR with length 3.
		/// </summary>
		private bool IsConditionalExpression(string[] stringSource, out SyntaxID[] syntaxIDs)
		{
			int count = stringSource.Length, headCount = 0, tailCount = 0;
			SyntaxID[] sourceIds = new SyntaxID[count];
			for (int i = 0; i < count; ++i)
			{
				sourceIds[i] = SyntaxID.VAR;
				string value = stringSource[i];
				foreach (var v in keyword)
				{
					if (value == v)
					{
						sourceIds[i] = SyntaxID.KEYWORD;
						break;
					}
				}
				// This check comes after the keyword scan, so a bracket marker overrides a keyword
				// match on the same string.
				if (value == headEmbrace)
				{
					sourceIds[i] = SyntaxID.HEAD_EMBRACE;
					++headCount;
				}
				if (value == tailEmbrace)
				{
					sourceIds[i] = SyntaxID.TAIL_EMBRACE;
					++tailCount;
				}
			}
			// syntaxIDs is assigned before any early return, so the caller gets the classification
			// even when the result is false.
			syntaxIDs = sourceIds;
			if (headCount != tailCount)
				return false;
			int startIndex = 0;
			// With startIndex at 0 this is the full length, so brackets count towards the
			// odd-length rule.
			count = stringSource.Length - 1 - startIndex + 1;
			if (count <= 0 || count % 2 == 0)
				return false;
			// The expected kind starts as VAR and flips after each non-bracket token, so the
			// sequence must start with an operand.
			SyntaxID varOrOp = SyntaxID.VAR;
			for (int i = 0; i < count; ++i)
			{
				if (sourceIds[startIndex + i] == SyntaxID.HEAD_EMBRACE || sourceIds[startIndex + i] == SyntaxID.TAIL_EMBRACE)
					continue;
				if (sourceIds[startIndex + i] != varOrOp)
					return false;
				varOrOp = varOrOp == SyntaxID.VAR ? SyntaxID.KEYWORD : SyntaxID.VAR;
			}
			return true;
		}

		public override void SyncOnlineStatus()
		{
			base.SyncOnlineStatus();
			// The generator is installed only when the editor is online and debuggable. In every
			// other case it is removed, and both paths run through InvokeHelper because they touch
			// the text view.
			if (IsOnline && IsEditorDebugable)
			{
				// No check, need to refresh UI
				if (InvokeHelper.IsSupported)
					InvokeHelper.Invoke((o) => { InitialOnline(); }, true);
			}
			else
			{
				// No check, need to refresh UI
				if (InvokeHelper.IsSupported)
					InvokeHelper.Invoke((o) => { InitialOffline(); }, true);
			}

            // Bookmarks are reloaded only when the view is not yet loaded, and never for interface
            // POUs.
            if (!isViewLoaded && InvokeHelper.IsSupported && (pouOrDut as POU).PouType != PouType.INTERFACE)
            {
                InvokeHelper.Invoke((o) => { ReloadBookmarks(false); }, true);
            }
		}

		/// <summary>
		/// Monitor refresh entry point. It does nothing when the editor is off screen, and
		/// isUiUpdating stops a second refresh from starting while UpdateMonitorValue is still
		/// looping.
		/// </summary>
		public void Update()
		{
			if (!IsShowOnScreen)
				return;

			if (!isUiUpdating)
			{
				// update in UI
				UpdateMonitorValue();
			}
		}

		/// <summary>
		/// Re-reads the generator's visible list and sends it to the device, so the monitored
		/// registers follow what the editor shows.
		/// </summary>
		public void AddToMonitor()
		{
			//sync the visible list from the onlinebox factory
			UpdateVisibleList();
		}
		private void STViewModel_Closed(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Returns an empty list for null or empty text. Otherwise each scanned token is tried as a
		/// register address, then a variable, then an enum constant. The first match wins and
		/// tokens that match nothing are dropped. Repeated tokens give one entry per occurrence.
		/// </summary>
		private List<OnLine.VarTokenAddressing> GetOnLineAddress(string text)
		{
			List<OnLine.VarTokenAddressing> OnLineAddressing = new List<OnLine.VarTokenAddressing>();
			List<StToken> allToken = null;

			if (!string.IsNullOrEmpty(text))
			{
				// use StScanner find out all used token
				allToken = stScanner.ScanVarToken(text);

				if (allToken.Count > 0)
				{
					OnLine.VarTokenAddressing varTokenAddr = null;
					foreach (StToken Token in allToken)
					{
						// 把找到的token和address登錄下來
						if (TryGetAddressByRegisterName(Token, out varTokenAddr))
						{
							OnLineAddressing.Add(varTokenAddr);
						}
						else if (TryGetAddressByVariableName(Token, out varTokenAddr))
						{
							OnLineAddressing.Add(varTokenAddr);
						}
						else if (TryGetEnumValue(Token, out varTokenAddr))
						{
							OnLineAddressing.Add(varTokenAddr);
						}
					}
				}
			}
			return OnLineAddressing;
		}

		private bool TryGetAddressByRegisterName(StToken token, out OnLine.VarTokenAddressing varTokenAddr)
		{
			bool ret = false;
			varTokenAddr = null;
			Addressing addressValue = null;
			// The token is normalized before validation. The uppercased normalized form becomes
			// the monitor address, while the raw token text is used for the variable lookup.
			string tokenText = NormalizeUtility.NormalizeIspAddress(token.Text);
			if (AddressManager.IsValidAddress(tokenText))
			{
				AddressManager.ValidateAddressFormat(tokenText, out addressValue);
				// The token counts as read-only only when the project finds a variable for it in
				// this POU and that variable is read-only. A null project or a failed lookup
				// leaves it writable.
				bool isReadOnlyVar = programmingProject?.TryGetVarWithSource((pouOrDut as Project.Type.POU)?.Name, token.Text, out Tag.Variable addrWithSrcVar) == true && addrWithSrcVar.IsReadOnly;
				varTokenAddr = new OnLine.VarTokenAddressing(token, tokenText.ToUpper(), isReadOnlyVar);
				if (OnLine.SizeUnitToElementaryType.ToElementaryType(addressValue.SizeUnit, out Tag.Type.BaseType elementaryType))
				{
					varTokenAddr.BaseType = elementaryType;
				}
				// Only D-location addresses with byte size unit B may switch their display size.
				if (addressValue.Location == "D" && addressValue.SizeUnit == SizeUnit.B)
				{
					varTokenAddr.CanSwithDisplaySize = true;
				}
				ret = true;
			}
			return ret;
		}

		/// <summary>
		/// Resolves a declared variable through local and global scope. The variable's type must be
		/// a monitor type, and its address must be monitorable or a plain integer literal.
		/// </summary>
		private bool TryGetAddressByVariableName(StToken token, out OnLine.VarTokenAddressing varTokenAddr)
		{
			bool ret = false;
			varTokenAddr = null;
			string varAddr = null;
			Tag.Type.BaseType outElementaryType;

			string tokenText = token.Text;

			if (VarAddressManager.TryGetVarAddressInLocalAndGlobalScopeBothMethod(this.LocalVarWorkSheet as Project.VariableWorkSheet.LocalVarWorkSheet, tokenText, out varAddr, out outElementaryType))
			{
				if (programmingProject?.IsMonitorType(outElementaryType) == true)
				{
					if (AddressManager.IsMonitorableAddress(varAddr.ToUpper()) || IsInteger(varAddr.ToUpper()))
					{
						bool isReadOnlyVar = programmingProject?.TryGetVarWithSource((pouOrDut as Project.Type.POU)?.Name, token.Text, out Tag.Variable addrWithSrcVar) == true && addrWithSrcVar.IsReadOnly;
						varTokenAddr = new OnLine.VarTokenAddressing(token, varAddr.ToUpper(), isReadOnlyVar);
						varTokenAddr.BaseType = outElementaryType;
						ret = true;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Enum constants are always marked read-only, and their address text is the decimal value;
		/// for example, an enum value of 3 gives "3". A null project yields false.
		/// </summary>
		private bool TryGetEnumValue(StToken token, out OnLine.VarTokenAddressing varTokenAddr)
		{
			varTokenAddr = null;
			int enumValue = 0;
			if (programmingProject?.TryGetEnumValue(token.Text, out enumValue) ?? false)
			{
				var isReadOnlyVar = true;
				varTokenAddr = new OnLine.VarTokenAddressing(token, enumValue.ToString(), isReadOnlyVar);
				return true;
			}
			return false;
		}

		//because of literal const be invisable if use TryGetVarAddressInLocalAndGlobalScopeBothMethod to get the literal const
		//(time part literal const is still can get), 
		//we need to check whether to add literal const to included list
		private bool IsInteger(string input)
		{
			// Accepts an optional leading minus followed by digits only. "-12" matches, while
			// "+12", "1.5" and "" do not.
			const string pattern = @"^(-)?\d+$";
			return Regex.IsMatch(input, pattern);
		}

		/// <summary>
		/// The generator is created at most once; a non-null generator means online setup is
		/// already done. It also requires a monitorable device and an editor that is not an FB
		/// definition.
		/// </summary>
		private void InitialOnline()
		{
			// Initialize INLINE element generator
			if (onlineTextBoxGenerator == null)
			{
				if ((deviceInfoObject?.IsMonitorable).Value && !IsFbDef)
				{
					InitialTextboxGenerator();
				}
			}
		}

		/// <summary>
		/// Undoes the online setup. It removes both generators from the text view, restores the
		/// line spacing to 1, and unsubscribes the caret and selection handlers. Setting the fields
		/// to null lets InitialOnline build the generator again later.
		/// </summary>
		private void InitialOffline()
		{
			if (onlineTextBoxGenerator != null)
			{
				TextEditorView.TextArea.TextView.ElementGenerators.Remove(onlineTextBoxGenerator);
				OnZoomToolbarEnabledEvent?.Invoke(this, EventArgs.Empty);
				TextEditorView.TextArea.TextView.VerticalLineSpace = 1;
				TextEditorView.TextArea.TextView.CurrentLineHighlightRenderer.LineChanged -= TextView_CurrentLineChanged;
				TextEditorView.TextArea.SelectionChanged -= TextArea_SelectionChanged;
				onlineTextBoxGenerator = null;
			}
			if (writeRegTextBoxGenerator != null)
			{
				TextEditorView.TextArea.TextView.ElementGenerators.Remove(writeRegTextBoxGenerator);
				writeRegTextBoxGenerator.DetachEvent();
				writeRegTextBoxGenerator = null;
			}
		}

		/// <summary>
		/// VisibleList becomes null when there is no generator, and then nothing is sent. The list
		/// for the device is formatted for the device's product type.
		/// </summary>
		private void UpdateVisibleList()
		{
			VisibleList = onlineTextBoxGenerator?.VisibleList;
			if (VisibleList != null)
			{
				IEnumerable<string> commVisibleList = onlineTextBoxGenerator.GetCommVisibleList(DeviceInfoObject.ProductType);
				DeviceInfoObject.MonitorAdaptor.SendResgiterList(commVisibleList);
			}
		}

		/// <summary>
		/// Every subscription here has a matching removal in OnlineTextBoxGenerator_DetachEvent, so
		/// keep the two lists in step when you add events. The write-register links are made only
		/// when that generator exists.
		/// </summary>
		private void OnlineTextBoxGenerator_AttachEvent()
		{
			if (onlineTextBoxGenerator != null)
			{
				onlineTextBoxGenerator.OnValueSettingEvent += ValueSettingExecute;
				onlineTextBoxGenerator.OnLockBooleanRegisterEvent += LockExecute;
				onlineTextBoxGenerator.OnUnlockBooleanRegisterEvent += UnLockExecute;
				onlineTextBoxGenerator.OnUnlockAllBooleanRegistersEvent += UnLockAllExecute;
				onlineTextBoxGenerator.OnRisingTriggerBooleanRegistersEvent += RisingTriggerExecute;
				onlineTextBoxGenerator.OnFallingTriggerBooleanRegistersEvent += FallingTriggerExecute;
				onlineTextBoxGenerator.OnBoolSetOnEvent += BoolSetOnExecute;
				onlineTextBoxGenerator.OnBoolSetOffEvent += BoolSetOffExecute;
				onlineTextBoxGenerator.SetRegisterModelEvent += OnSetRegisterModel;
				onlineTextBoxGenerator.GetBaseTypeWithVarNameEvent += OnGetBaseTypeWithVarName;

				if (writeRegTextBoxGenerator != null)
				{
					onlineTextBoxGenerator.SetWriteRegWrapperEvent += writeRegTextBoxGenerator.OnSetWriteRegWrapper;
					writeRegTextBoxGenerator.UpdateVisualLines += OnUpdateVisualLines;
				}
			}
		}

		/// <summary>
		/// Maps each changed offset to its line, skipping negative offsets, and redraws each visual
		/// line once. For example, offsets 10 and 12 on the same line cause a single redraw.
		/// </summary>
		private void OnUpdateVisualLines(IEnumerable<int> chagnedOffsets)
		{
			ICSharpCode.AvalonEdit.Rendering.TextView textView = TextEditorView.TextArea.TextView;
			List<ICSharpCode.AvalonEdit.Rendering.VisualLine> visualLines = new List<ICSharpCode.AvalonEdit.Rendering.VisualLine>();
			if (textView != null)
			{
				foreach (var chagnedOffset in chagnedOffsets)
				{
					if (chagnedOffset >= 0)
					{
						int lineNumber = TextEditorView.Document.GetLineByOffset(chagnedOffset).LineNumber;
						ICSharpCode.AvalonEdit.Rendering.VisualLine visualLine = textView.GetVisualLine(lineNumber);
						// Collecting the distinct visual lines first avoids redrawing the same
						// line once per offset.
						if (!visualLines.Contains(visualLine))
						{
							visualLines.Add(visualLine);
						}
					}
				}
				// redraw the visual lines which were changed after recalculating the ary's row & width
				foreach(var visualLine in visualLines)
				{
					textView.Redraw(visualLine, DispatcherPriority.Normal);
				}
			}
		}

		/// <summary>
		/// Returns null when VarAddressManager is null or the variable's type is not found in local
		/// or global scope.
		/// </summary>
		private Tag.Type.BaseType OnGetBaseTypeWithVarName(string varName)
		{
			Tag.Type.BaseType result = null;
			VarAddressManager?.TryGetVarTypeInLocalAndGlobalScope(this.LocalVarWorkSheet as Project.VariableWorkSheet.LocalVarWorkSheet, varName, out result);
			return result;
		}

		/// <summary>
		/// Passes the model on to the register pane; nothing happens when no one has subscribed to
		/// SetRegisterPaneEvent.
		/// </summary>
		private void OnSetRegisterModel(ISetRegisterModel model)
		{
			SetRegisterPaneEvent?.Invoke(model);
		}

		private void OnlineTextBoxGenerator_DetachEvent()
		{
			if (onlineTextBoxGenerator != null)
			{
				onlineTextBoxGenerator.OnValueSettingEvent -= ValueSettingExecute;
				onlineTextBoxGenerator.OnLockBooleanRegisterEvent -= LockExecute;
				onlineTextBoxGenerator.OnUnlockBooleanRegisterEvent -= UnLockExecute;
				onlineTextBoxGenerator.OnUnlockAllBooleanRegistersEvent -= UnLockAllExecute;
				onlineTextBoxGenerator.OnRisingTriggerBooleanRegistersEvent -= RisingTriggerExecute;
				onlineTextBoxGenerator.OnFallingTriggerBooleanRegistersEvent -= FallingTriggerExecute;
				onlineTextBoxGenerator.OnBoolSetOnEvent -= BoolSetOnExecute;
				onlineTextBoxGenerator.OnBoolSetOffEvent -= BoolSetOffExecute;
				onlineTextBoxGenerator.SetRegisterModelEvent -= OnSetRegisterModel;
				onlineTextBoxGenerator.GetBaseTypeWithVarNameEvent -= OnGetBaseTypeWithVarName;

				if (writeRegTextBoxGenerator != null)
				{
					onlineTextBoxGenerator.SetWriteRegWrapperEvent -= writeRegTextBoxGenerator.OnSetWriteRegWrapper;
					writeRegTextBoxGenerator.UpdateVisualLines -= OnUpdateVisualLines;
				}
			}
		}

		/// <summary>
		/// Sets isUiUpdating for the whole loop so that Update skips calls that arrive during the
		/// refresh. Each visible name asks the generator to refresh that name's value.
		/// </summary>
		private void UpdateMonitorValue()
		{
			isUiUpdating = true;

			if (VisibleList != null)
			{
				// check all in array
				foreach (var varName in VisibleList)
				{
					onlineTextBoxGenerator?.SetMonitorValue(varName);
				}
			}
			isUiUpdating = false;
		}

		protected override void OnlineEditTargetChanged()
		{
			base.OnlineEditTargetChanged();
			// Online edit with an empty target and no generator means the generator was dropped,
			// so it is rebuilt here.
			if (DeviceInfoObject.IsOnlineEditMode && DeviceInfoObject.OnlineEditTarget == string.Empty && onlineTextBoxGenerator == null)
			{
				if (InvokeHelper.IsSupported)
					InvokeHelper.Invoke((o) => { InitialOnline(); }, true);
			}
		}

        /// <summary>
        /// Folds the expanded textbox back in when the caret moves to a line other than the one
        /// that holds it. An offset of -1 means there is no folded-out textbox.
        /// </summary>
        protected void TextView_CurrentLineChanged(object sender, EventArgs e)
        {
            if (onlineTextBoxGenerator?.HasTextboxFoldOut() == true)
            {
                int offset = onlineTextBoxGenerator.FoldOutTextboxOffset;
                if (offset > -1)
                {
                    int line1 = TextEditorView.Document.GetLineByOffset(offset).LineNumber;
                    int line2 = TextEditorView.TextArea.Caret.Line;
                    if (line1 != line2)
                    {
                        onlineTextBoxGenerator?.ResetAllFoldingIn();
                    }
                }
            }
        }

        /// <summary>
        /// Any selection change folds in all expanded textboxes.
        /// </summary>
        protected void TextArea_SelectionChanged(object sender, EventArgs e)
        {
            onlineTextBoxGenerator?.ResetAllFoldingIn();
        }

		#endregion

		#region ISetRegisterable Methods
		public int DecimalPlace
		{
			get => decimalPlace;
			// SetProperty calls DecimalPlace_Change after storing the value, so the generator
			// picks up the new precision.
			set => SetProperty(ref decimalPlace, value, () => DecimalPlace, DecimalPlace_Change);
		}

		private void DecimalPlace_Change()
		{
			var generator = TextEditorView.TextArea.TextView.ElementGenerators.OfType<PelreLin.DranoVel.Programming.TextEditor.OnLine.OnlineTextBoxElementGenerator>().FirstOrDefault();
			if (generator != null)
			{
				// Values from 0 to 16 are passed through, and anything else uses
				// defaultDecimalPlace; for example, 20 becomes defaultDecimalPlace. Only the first
				// generator of this type in the view is updated.
				if (decimalPlace >= 0 && decimalPlace <= 16)
				{
					generator.DecimalPlace = decimalPlace;
				}
				else
				{
					generator.DecimalPlace = defaultDecimalPlace;
				}
			}
		}

		#region Set Register

		/// <summary>
		/// Created lazily on first read. The address validators, write adaptor and editor name are
		/// captured at that moment and are not refreshed later.
		/// </summary>
		public SetRegisterWrappedModel SetRegisterWrappedModel
		{
			get
			{
				if (setRegisterWrappedModel == null)
				{
					setRegisterWrappedModel = new SetRegisterWrappedModel(
						new SetRegisterModel(),
						AddressManager.IsValidUserKeyinVarAddressInCode,
						AddressManager.ValidateAddressFormat,
						DeviceInfoObject?.WriteRegAdaptor);
					setRegisterWrappedModel.Name = GetEditorName();
				}
				return setRegisterWrappedModel;
			}
		}

		#endregion
		#endregion
		
		#region Toolbox
		/// <summary>
		/// On failure, msg returns a message key. FB-only APIs are rejected outside function
		/// blocks, and any other rejected or null API gives "PRG_ST_NotSupportApi". IEC standard
		/// APIs are inserted at the caret; others go on a new line above the caret line.
		/// </summary>
		public bool AddApiText(ProgrammingApi ApiData, out string msg)
		{
			msg = string.Empty;
			if (ApiData != null)
			{
				var editingPou = pouOrDut as POU;
				// 在非FB里面使用 FB only Api
				if(editingPou?.PouType != PouType.FUNCTION_BLOCK && LibraryFunction.ApiCategoryManager.IsFbOnlyApi(ApiData.Name))
				{
					msg = "PRG_ONLY_ALLOW_ADD_API_IN_FB";
					return false;
				}

				var isFB = (pouOrDut as POU)?.PouType == PouType.FUNCTION_BLOCK;
				if (TextEditorUtility.IsValidSTApi(ApiData.Name, libraryFunction, isFB))
				{
					if (ApiData.IsIecStandard)
						InsertApiTextInCaretOffset(ApiData);
					else
						InsertApiTextInNewLine(ApiData);
					return true;
				}
			}

			msg = "PRG_ST_NotSupportApi";
			return false;
		}

		public bool AddFunctionText(Project.Type.POU functionPou)
		{
			if(functionPou != null)
			{
				InsertFunctionTextInCaretOffset(functionPou);
				return true;
			}
			return false;
		}

		public bool AddMethodText(Project.Type.Method method)
		{
			if (method != null)
			{
				InsertMethodTextInCaretOffset(method);
				return true;
			}
			return false;
		}

		// text editor 動態產生infomation後,Insert Api文稱,需換行到不同行
		private void InsertApiTextInNewLine(ProgrammingApi ApiData)
		{
			if (ApiData != null)
			{
				StringBuilder apiInformation = new StringBuilder(ApiData.Name);
				DocumentLine line = TextEditorView.Document.GetLineByOffset(Caret.Offset);
				apiInformation.Append("( ");
				if (ApiData.InputVariableList?.Count > 0)
				{
					apiInformation.Append(string.Join(" , ", ApiData.InputVariableList?.Select(x => x.Name).ToArray()) ?? "");
				}
				if (ApiData.OutputVariableList?.Count > 0)
				{
					// The separator between inputs and outputs is added only when both lists are
					// non-empty, which avoids "( , out1".
					if (ApiData.InputVariableList?.Count > 0)
						apiInformation.Append(" , ");
					apiInformation.Append(string.Join(" , ", ApiData.OutputVariableList?.Select(x => x.Name).ToArray()) ?? "");
					apiInformation.Append(" );\n");
				}
				else
				{
					apiInformation.Append(" );\n");
				};
				TextEditorView.Document.Replace(line.Offset, 0, apiInformation.ToString());
				TextEditorView.Select(line.Offset, line.Length);
			}
		}

		// text editor預設的返回,是在caret所在的位置,在其後放入變數,不需找下一行
		private void InsertApiTextInCaretOffset(ProgrammingApi ApiData)
		{
			// Uses the same argument format as the new-line variant but without ";" or a newline,
			// and inserts at the caret. For example, inputs A and B with no outputs give "NAME( A
			// , B )".
			if(ApiData != null)
			{
				StringBuilder apiInformation = new StringBuilder(ApiData.Name);
				// 1. Input Variable
				apiInformation.Append("( ");
				if (ApiData.InputVariableList?.Count > 0)
				{
					apiInformation.Append(string.Join(" , ", ApiData.InputVariableList?.Select(x => x.Name).ToArray()) ?? "");
				}
				// 2. Output Variable
				if (ApiData.OutputVariableList?.Count > 0)
				{
					if (ApiData.InputVariableList?.Count > 0)
						apiInformation.Append(" , ");
					apiInformation.Append(string.Join(" , ", ApiData.OutputVariableList?.Select(x => x.Name).ToArray()) ?? "");
				}

				apiInformation.Append(" )");
				int offset = Caret.Offset;
				string inputInformation = apiInformation.ToString();
				TextEditorView.Document.Replace(Caret.Offset, 0, inputInformation);
			}
		}

		/// <summary>
		/// Call text for a user function follows the same pattern. The input and output names come
		/// from the function's variable worksheet, and the text is inserted at the caret.
		/// </summary>
		private void InsertFunctionTextInCaretOffset(Project.Type.POU functionPou)
		{
			if(functionPou != null)
			{
				var workSheet = functionPou.GetVarWorkSheet()?.VariableWorkSheet;
				var inputs = TextEditorUtility.GetInputVariables(workSheet);
				var outputs = TextEditorUtility.GetOutputVariables(workSheet);

				StringBuilder stringBuilder = new StringBuilder(functionPou.Name);
				stringBuilder.Append("( ");
				// 1. Common Input Variable
				if (inputs?.Any() == true)
				{
					stringBuilder.Append(string.Join(" , ", inputs.Select(x => x.Name).ToArray()) ?? "");
				}
				// 2. Output Variable
				if (outputs?.Any() == true)
				{
					if (inputs?.Any() == true)
						stringBuilder.Append(" , ");
					stringBuilder.Append(string.Join(" , ", outputs.Select(x => x.Name).ToArray()) ?? "");
				}

				stringBuilder.Append(" )");
				int offset = Caret.Offset;
				string inputInformation = stringBuilder.ToString();
				TextEditorView.Document.Replace(Caret.Offset, 0, inputInformation);
			}
		}

		//funcitoon for plc-pc or cross source control called.  
		public UIFramework.Modules.TreeView.ITreeNodeItem GetNodeByKeyNameAndDeviceName(string keyName, string deviceName)
        {
            var treeViewManager = Caliburn.Micro.IoC.Get<ITreeViewManager>();
            var Node = treeViewManager.TreeNodeItems.Where(nodeItem => nodeItem.Key == keyName).FirstOrDefault(n => (n as TreeNodeItem).NodePath.Contains($".{deviceName} ("));

            return Node;
        }
        #endregion
    }
}
