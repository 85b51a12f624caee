/*
 * Handles instructions typed into the ladder editor's key-in popup: AddKeyinInstruction checks the
 * text, upper-cases valid operand addresses, then inserts or overwrites a block or command on the
 * canvas inside one undo transaction, and afterwards prompts for a symbol. The popup itself is
 * built by CreateKeyinInstructionDialog, reused by GetKeyinInstructionDialog and torn down by
 * DisposeKeyinInstructionDialog, all through the shared KeyinInstructionDialog property.
 * AddKeyinInstruction hides that dialog instead of closing it so that the next Get call can reuse
 * it. The symbol handlers share the addSymbolView view model and the initVariable snapshot: one
 * builds and registers a symbol without showing a dialog, one removes symbols by name, and one
 * shows a modal AddSymbol dialog. CheckDataTypeBaseOnPou gives both symbol builders their
 * declaration scope.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AddSymbolView = PelreLin.DranoVel.VariableTable.AddSymbolView;
using AddSymbolViewModel = PelreLin.DranoVel.VariableTable.AddSymbolViewModel;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
	public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox, ILibraryFunction, IDisposable, IPouEditor, IVarEditor, IPreCheck, ICommandRerouter, IBookmarkBase, IFindReplace, IBatchReplaceRegister, IFindAllReference, IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages, IApiToolBoxFunction
    {
		/// <summary>
		/// Returns true only when the ladder editor reports that the insert or overwrite succeeded.
		/// A failed check before the switch returns false before any undo transaction is opened.
		/// After the switch, a committed but failed attempt is removed from undo history, the
		/// dialog is hidden, and the focused block is refocused.
		/// </summary>
		public bool AddKeyinInstruction(DXWindow d, object sender, HIT_TYPE currentHitType, string instruction, INSTRUCTION_TYPE type, BlockInfo blockInfo, bool isOrBlock, string[] parseString, string instanceName, ProgrammingLanguage codeLanguage)
		{
			// Cleared only in the COMMAND path, when the block has no VarName and the instance
			// name is exactly string.Empty; the final refocus is then skipped.
			bool isFocusCurrentBlock = true;
			bool result = false;
			// Keying the POU's own name would make the POU call itself. The comparison ignores
			// case, so "main" is rejected in POU "MAIN". The warning is queued with BeginInvoke so
			// it appears after the current input handling returns.
			if (pouName.Equals(instruction, StringComparison.InvariantCultureIgnoreCase))
			{
				Application.Current.Dispatcher.BeginInvoke((Action)delegate
				{
					MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_E_COMMON_FUNCTION_BLOCK_RECURSIVE"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OkCancel);
				});
				return result;
			}
            if (!CheckTransitionInvaildString(d, instruction, type) || !CheckExtraRuleIsVaild(d, instruction))
            {
                return result;
            }
            // Operates on the array elements, so the caller's parseString sees the upper-cased
            // addresses.
            NormalizeRegisters(ref parseString);
			if (sender != null)
			{
				CancelKeyinInstruction(d, sender);
			}
			if (blockInfo != null)
			{
				// Set for every type except OPERATOR, and never for SFC: COMMAND in LD gives true,
				// while OPERATOR in LD or any type in SFC gives false.
				blockInfo.IsInstanceDecalreExist = type != INSTRUCTION_TYPE.OPERATOR && codeLanguage != ProgrammingLanguage.SFC;
			}
			// Both view models are reached through the views' DataContext; each "as" cast yields
			// null when the view or context is of another type.
			LadderEditorVM ladderEditorVM = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
			LadderCanvasVM ladderCanvasVM = (ladderEditorVM.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
			// Groups every edit made by the switch below into one undo step, so a failed attempt
			// can be dropped as a unit after the commit.
			UndoableActionManager.CreateTransaction();
			// The five listed types take the block path. Every other type is inserted as a command
			// whose operand is the second keyed-in token.
			switch (type)
			{
			case INSTRUCTION_TYPE.LOGIC:
			case INSTRUCTION_TYPE.TRIGGER:
			case INSTRUCTION_TYPE.COMMAND:
			case INSTRUCTION_TYPE.OPERATOR:
			case INSTRUCTION_TYPE.INLINE_DUT:
				// JUMP is treated as a label command only when the canvas has the 32-bit
				// instruction set tool and the editor is not a transition; otherwise it falls
				// through to the block path below.
				if (instruction == InstructionPattern.JUMP && (ladderCanvasVM?.OnIsToolExisted(LDToolPattern.X86_ENABLE_32BIT_INSTRUCTION_SET) ?? false) && !ladderEditorVM.IsTransition)
				{
					// Second token as the label: {"JMP", "L1"} gives "L1", while a single token
					// gives null.
					string labelName = parseString.Length <= 1 ? null : parseString[1];
					// Placement order used here and in the other two paths: focus on the network
					// alone inserts to the right, a focused block line uses that line's hit type,
					// overwrite mode overwrites, and otherwise insertion uses the caller's hit
					// type.
					if (ladderEditorVM != null && (ladderCanvasVM?.IsFocusOnNetworkOnly() ?? false))
					{
						result = ladderEditorVM.OnInsertCommand(instruction, HIT_TYPE.HIT_RIGHT, labelName, 0L);
					}
					else if (ladderEditorVM != null && (ladderCanvasVM?.IsFocusedBlockLineOnly() ?? false))
					{
						currentHitType = ladderCanvasVM.ActiveLine.HitType;
						result = ladderEditorVM.OnInsertCommand(instruction, currentHitType, labelName, 0L);
					}
					else if (ladderEditorVM != null && IsProgrammingOverwriteMode())
					{
						result = ladderEditorVM.OnOverwriteCommand(instruction, labelName);
					}
					else if (ladderEditorVM != null)
					{
						result = ladderEditorVM.OnInsertCommand(instruction, currentHitType, labelName, 0L);
					}
				}
				else if (instruction == InstructionPattern.TRIGGER_NOT)
				{
					InsetLogicINV(instruction, HIT_TYPE.Auto);
				}
				else
				{
					// Stays true while no rule below has rejected the instruction. Each rule that
					// shows a warning clears it, and the insertion is then skipped.
					bool isPopupErrorMessage = true;
					// A LOGIC entry must name a known logic command. Otherwise an error is shown
					// and false is returned.
					if (type == INSTRUCTION_TYPE.LOGIC && !IsLogicCommandExistByInstruction(instruction))
					{
						ShowInvalidErrorMessge();
						return result;
					}
					if (isOrBlock)
					{
						// For an OR block, the hit type is replaced by its downward counterpart
						// from Utilities.GetHitDownType.
						currentHitType = Utilities.GetHitDownType(currentHitType);
					}
					if (ladderEditorVM?.IsFunctionBlock == true)
					{
						// The instruction is upper-cased before the pulse lookup. Pulse APIs keyed
						// as triggers are refused in a function block unless the canvas has the
						// X86_ENABLE_COMMAND_P_IN_FB tool.
						if (type == INSTRUCTION_TYPE.TRIGGER && POUType == PouType.FUNCTION_BLOCK && ApiCategoryManager.Instance.IsPulseApi(instruction.ToUpper()) && ladderCanvasVM != null && !ladderCanvasVM.OnIsToolExisted(LDToolPattern.X86_ENABLE_COMMAND_P_IN_FB))
						{
							isPopupErrorMessage = false;
							MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_PULSE_API_IN_FB"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OkCancel);
						}
					}
					else if (ladderEditorVM?.IsTransition == true)
					{
						// Inside a transition only LOGIC passes. The four listed types show a
						// warning and are not inserted.
						switch (type)
						{
						case INSTRUCTION_TYPE.TRIGGER:
						case INSTRUCTION_TYPE.COMMAND:
						case INSTRUCTION_TYPE.OPERATOR:
						case INSTRUCTION_TYPE.INLINE_DUT:
							isPopupErrorMessage = false;
							MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_API_OR_FB_IN_TRANSITION"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OkCancel);
							break;
						}
					}
					// Runs independently of the editor checks above: an API marked FB-only is
					// refused in any POU that is not a FUNCTION_BLOCK.
					if (POUType != PouType.FUNCTION_BLOCK && LibraryFunction.ApiCategoryManager.IsFbOnlyApi(instruction))
					{
						isPopupErrorMessage = false;
						MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ONLY_ALLOW_ADD_API_IN_FB"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OkCancel);
					}
					if (isPopupErrorMessage)
					{
						// A folded network is expanded before the block is placed in it.
						if (ladderCanvasVM.IsCurrentNetworkFoldingIn())
						{
							ladderCanvasVM.TriggerCurrentNetworkFoldingOut();
						}
						if (ladderEditorVM != null)
						{
							if (ladderCanvasVM?.IsFocusOnNetworkOnly() ?? false)
							{
								// With focus on the network alone, an inline DUT is inserted to
								// the right, while other blocks keep the caller's hit type.
								if (type == INSTRUCTION_TYPE.INLINE_DUT)
								{
									result = ladderEditorVM.OnInsertInlineBlock(blockInfo, HIT_TYPE.HIT_RIGHT);
								}
								else
								{
									result = ladderEditorVM.OnInsertBlock(blockInfo, currentHitType, type, 0L);
								}
							}
							else if (ladderCanvasVM?.IsFocusedBlockLineOnly() ?? false)
							{
								currentHitType = ladderCanvasVM.ActiveLine.HitType;
								if (type == INSTRUCTION_TYPE.INLINE_DUT)
								{
									result = ladderEditorVM.OnInsertInlineBlock(blockInfo, currentHitType);
								}
								else
								{
									result = ladderEditorVM.OnInsertBlock(blockInfo, currentHitType, type, 0L);
								}
							}
							else if (IsProgrammingOverwriteMode() || ladderCanvasVM.IsForceOverwriteMode)
							{
								// Overwrite mode, whether set for programming or forced by the
								// canvas, overwrites with OnOverwriteBlock for both inline and
								// regular blocks.
								result = ladderEditorVM.OnOverwriteBlock(blockInfo, type);
							}
							else if (type == INSTRUCTION_TYPE.INLINE_DUT)
							{
								result = ladderEditorVM.OnInsertInlineBlock(blockInfo, currentHitType);
							}
							else
							{
								result = ladderEditorVM.OnInsertBlock(blockInfo, currentHitType, type, 0L);
							}
						}
						// After a successful insert outside SFC, the user is prompted for a
						// symbol: COMMAND blocks get an instance symbol, and other blocks with
						// non-default pin strings get one for the block's default editor.
						if (result && codeLanguage != ProgrammingLanguage.SFC)
						{
							if (type == INSTRUCTION_TYPE.COMMAND)
							{
								// Two background dispatches run in queue order: first the timer
								// editor of the current block is focused, then the AddSymbol
								// window opens.
								if (IsVaildInstanceName(instanceName))
								{
									Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
									{
										ladderCanvasVM.OnFocusOnNetworkCurrentBlockEditor(OBJECT_TYPE.OBJ_TIMER);
									});
									Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
									{
										// The display name is namespace-qualified only when the
										// device supports namespaces: NameSpace "Lib" and Name
										// "TON" give "Lib.TON", otherwise "TON".
										string fbInstanceShowName = DeviceOption.IsSupportNameSpace(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) ? blockInfo.NameSpace + "." + blockInfo.Name : blockInfo.Name;
										ladderCanvasVM?.PopupAddSymbolWindow(fbInstanceShowName, instanceName);
									});
								}
								else if (blockInfo.VarName == null && IsExistinVariableWorkSheet(instanceName))
								{
									ladderCanvasVM?.PopupAddSymbolWindow(blockInfo.Name, instanceName);
								}
								else
								{
									ladderCanvasVM?.PopupAddSymbolWindow(blockInfo.Name);
								}
								// instanceName is compared with string.Empty, so a null instance
								// name does not clear the refocus flag.
								if (blockInfo?.VarName == null && instanceName == string.Empty)
								{
									isFocusCurrentBlock = false;
								}
							}
							else if (!blockInfo.IsDefaultInOutString())
							{
								ladderCanvasVM?.PopupAddSymbolWindowToBlockDefaultEditor();
							}
						}
					}
				}
				break;
			default:
				// Every other instruction type is inserted as a command. A folded current network
				// is expanded first.
				if (ladderCanvasVM?.IsCurrentNetworkFoldingIn() ?? false)
				{
					ladderCanvasVM?.TriggerCurrentNetworkFoldingOut();
				}
				// The operand is the second token, for example "X0" from {"LD", "X0"}. A single
				// token gives a null operand.
				string operandName = parseString.Length <= 1 ? null : parseString[1];
				// With the program-only check tool enabled, the instruction is validated as a
				// LOGIC kind; a rejection shows an error and leaves result false.
				if (Option.OnIsToolExisted(LDToolPattern.X86_CHECK_PROGRAM_ONLY_INSTRUCTION) && !IsInstructionAllowedUsedInProgramOnly(INSTRUCTION_TYPE.LOGIC, instruction))
				{
					ShowInvalidErrorMessge();
					result = false;
				}
				else if (ladderEditorVM != null && (ladderCanvasVM?.IsFocusOnNetworkOnly() ?? false))
				{
					result = ladderEditorVM.OnInsertCommand(instruction, HIT_TYPE.HIT_RIGHT, operandName, 0L);
				}
				else if (ladderEditorVM != null && (ladderCanvasVM?.IsFocusedBlockLineOnly() ?? false))
				{
					currentHitType = ladderCanvasVM.ActiveLine.HitType;
					result = ladderEditorVM.OnInsertCommand(instruction, currentHitType, operandName, 0L);
				}
				else if (ladderEditorVM != null && IsProgrammingOverwriteMode())
				{
					result = ladderEditorVM.OnOverwriteCommand(instruction, operandName);
					// Only this path reports a failed overwrite to the user.
					if (!result)
					{
						MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_OVERWRITE_MODE_NO_ACTION"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OkCancel);
					}
				}
				else if (ladderEditorVM != null)
				{
					result = ladderEditorVM.OnInsertCommand(instruction, currentHitType, operandName, 0L);
				}
				if (result)
				{
					// After a successful command insert, the symbol popup for the block's default
					// editor is opened.
					ladderCanvasVM?.PopupAddSymbolWindowToBlockDefaultEditor();
				}
				break;
			}
			// When the edit failed but the transaction still committed something, RemoveLastAction
			// drops it, so undo history holds no failed attempt.
			bool isCommitted = UndoableActionManager.CommitTransaction();
			if (!result && isCommitted)
			{
				UndoableActionManager.RemoveLastAction();
			}
			(d as Window)?.Hide();
            if (isFocusCurrentBlock)
			{
				ladderCanvasVM?.OnFocusOnNetworkCurrentBlock(true);
			}
			// In monitor mode the canvas's monitor list is refreshed after the edit.
			if (OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR)
            {
                (ladderEditorVM.LadderCanvasView as LadderCanvasView).RefreshMonitorListHandler();
            }
			return result;
		}

		/// <summary>
		/// Builds a new key-in view and view model and stores the view model in
		/// KeyinInstructionViewModel. Bit detection comes from the canvas tool
		/// X86_ENABLE_BIT_WITHOUT_BRACKET, and is false when no canvas view model is reachable. The
		/// view's EditValueChanged handler is wired to ConfirmEvent. Everything is wrapped in a
		/// borderless, fixed-size popup centred on screen; the popup is returned without being
		/// shown.
		/// </summary>
		private DXWindow CreateKeyinInstructionDialog(System.Windows.Input.KeyEventArgs e = null, string instruction = "")
		{
		    var ladderEditorVM = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
		    var ladderCanvasView = (ladderEditorVM?.LadderCanvasView as LadderCanvasView);
		    var ladderCanvasVM = ladderCanvasView?.DataContext as LadderCanvasVM;
            bool isDetectionToBit = ladderCanvasVM != null ? ladderCanvasVM.OnIsToolExisted(LDToolPattern.X86_ENABLE_BIT_WITHOUT_BRACKET) : false;
            KeyinInstructionView insView = new KeyinInstructionView(e);

			KeyinInstructionViewModel insVM = new KeyinInstructionViewModel(e, instruction, isDetectionToBit);
            insVM.DeviceInfoObject = deviceInfoObject;
            insVM.ConfirmEvent += insView.InsEditor_EditValueChanged;

			insView.DataContext = insVM;

			this.KeyinInstructionViewModel = insVM;

			PopupWindowView dialog = new PopupWindowView
			{
				WindowStyle= WindowStyle.None,
				Content = insView,
				ResizeMode = ResizeMode.NoResize,
				SizeToContent = SizeToContent.WidthAndHeight,
				WindowStartupLocation = WindowStartupLocation.CenterScreen
			};
            return dialog;
        }

		/// <summary>
		/// Builds a dialog when none exists or its Content has been cleared; otherwise it passes
		/// the key and instruction to the existing view model through KeyProcess. If that throws,
		/// the dialog is disposed and rebuilt from the same arguments.
		/// </summary>
		private DXWindow GetKeyinInstructionDialog(System.Windows.Input.KeyEventArgs e = null, string instruction = "")
		{
			if (KeyinInstructionDialog == null || KeyinInstructionDialog.Content == null)
			{
				this.KeyinInstructionDialog = CreateKeyinInstructionDialog(e, instruction);
			}
			else
			{
				try
				{
					if (KeyinInstructionDialog != null)
					{
                        KeyinInstructionView view = KeyinInstructionDialog?.Content as KeyinInstructionView;
                        if (view != null)
                        {
                            (view.DataContext as KeyinInstructionViewModel).KeyProcess(e, instruction);
                        }
					}
                }
				catch (Exception)
				{
					this.DisposeKeyinInstructionDialog();
					this.KeyinInstructionDialog = CreateKeyinInstructionDialog(e, instruction);
				}
			}
			return KeyinInstructionDialog;
		}

		/// <summary>
		/// Disposes the view model and view, unhooks the closing handler and closes the window.
		/// Content is set to null, which is the condition GetKeyinInstructionDialog uses to build a
		/// new dialog. Any exception is swallowed.
		/// </summary>
		private void DisposeKeyinInstructionDialog()
		{
			try
			{
				if (KeyinInstructionDialog != null)
				{
                    var dialog = KeyinInstructionDialog;
                    if (dialog != null)
                    {
                        KeyinInstructionView insView = dialog?.Content as KeyinInstructionView;
                        if (insView != null)
                        {
                            (insView?.DataContext as KeyinInstructionViewModel).Dispose();
                            insView.Dispose();
                            insView.DataContext = null;
                        }

                        // Unsubscribed before Close, so closing here does not run
                        // KeyinInstructionDialog_Closed.
                        KeyinInstructionDialog.Closing -= KeyinInstructionDialog_Closed;

                        dialog.Content = null;
                        dialog?.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Without an address validator the tokens are left unchanged. Otherwise each token is
        /// upper-cased and kept in upper case only when the validator accepts that form: "ab1"
        /// becomes "AB1" if valid and stays "ab1" if not.
        /// </summary>
        private void NormalizeRegisters(ref string[] parseString)
        {
            if (OnGraphicLangIsValidUserKeyinVarAddressEvent == null)
            {
                return;
            }
            for (int iBlockItem = 0; iBlockItem < parseString.Length; iBlockItem++)
			{
                string addr = parseString[iBlockItem].ToUpper();
                if (OnGraphicLangIsValidUserKeyinVarAddressEvent(addr))//REG標準化
                {
                    parseString[iBlockItem] = addr;
                }
            }
        }

        private bool IsProgrammingOverwriteMode()
        {
            return ((LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).IsProgrammingOverwriteMode();
        }

        /// <summary>
        /// Acts on the current key-in dialog, so a dialog must already have been created.
        /// </summary>
        public void OnSetDialogTopmostHandler(bool isTopmost)
        {
            KeyinInstructionDialog.Topmost = isTopmost;
        }

        /// <summary>
        /// Printing is delegated to whichever view has focus: the variable table through its
        /// DocumentPanelViewModel base, or the ladder editor. Any other focus returns false.
        /// </summary>
        public override bool PrintDocument(object sender)
        {
            bool retResult = false;

            if (FocusView != null && FocusView.Equals(VariableTableView))
            {
                retResult = ((PelreLin.DranoVel.UIFramework.Modules.Layout.DocumentPanelViewModel)((VariableTableView as UserControl)?.DataContext as VariableTableViewModel)).PrintDocument(sender);
            }
            else if (FocusView != null && FocusView.Equals(LadderEditorView))
            {
                retResult = ((LadderEditorView as UserControl)?.DataContext as LadderEditorVM).PrintDocument(sender);
            }
            return retResult;
        }

        /// <summary>
        /// Reports true even when the focused view makes PrintDocument return false.
        /// </summary>
        public override bool CanPrintDocument(object sender)
        {
            return true;
        }

		public object GetVariableTableView()
		{
			return VariableTableView;
		}

		public DXWindow AddSymbolWindow
		{
			get
			{
				return addSymbolWindow;
			}
			set
			{
				// The backing field is assigned only when the reference differs.
				if (addSymbolWindow != value)
				{
					addSymbolWindow = value;
				}
			}
		}

        /// <summary>
        /// Builds a symbol through the AddSymbol view model without showing a dialog. The view
        /// model is reset to defaults and the name is generated from the prefix. Only when
        /// acceptVarTypeList has entries is the first accepted type applied with its scope, and a
        /// copy is registered as a local variable and returned. Otherwise null is returned and
        /// nothing is added.
        /// </summary>
        public Variable OnCheckAutoGenSymbolHandler(string blockName, string prefixStr, List<BaseType> acceptVarTypeList, bool isFBBlock)
        {
            Variable retVariable = null;
            AddSymbolViewModel pVM = ((System.Windows.FrameworkElement)this.addSymbolView)?.DataContext as AddSymbolViewModel;
            // The snapshot is taken only on the first call, so later calls keep the first variable
            // state.
            if (null == initVariable)
            {
                initVariable = pVM.VariableModel.Variable.DeepCopy();
            }
            pVM.InitialDefaultValue();
            // Only an empty prefix is replaced by the default symbol prefix; a null prefix passes
            // through unchanged.
            prefixStr = prefixStr != string.Empty ? prefixStr : GraphicProgCommon.DEFAULT_SYMBOL_PREFIX;
            if (isFBBlock)
            {
                string fbInstanceName = pVM.GetAutoGenVarNameForFB(prefixStr);
                // When no FB instance name can be generated, the name set by InitialDefaultValue
                // is kept.
                if (!string.IsNullOrEmpty(fbInstanceName))
                {
                    pVM.VariableModel.Variable.Name = fbInstanceName;
                }
            }
            else
            {
                pVM.VariableModel.Variable.Name = pVM.GetDefaultVarName(prefixStr, true);
            }
            if (null != acceptVarTypeList && acceptVarTypeList.Count > 0)
            {
                VarScope scope = VarScope.Local;
                BaseType type = CheckDataTypeBaseOnPou(this.pouName, blockName, acceptVarTypeList[0], ref scope);
                pVM.VariableModel.Variable.VariableClass = scope;
                pVM.VariableModel.Variable.DataType = type == null ? null : type.DeepCopy();
                if (pVM.VariableModel.Variable.DataType is StringType)
                {
                    StringType str = pVM.VariableModel.Variable.DataType as StringType;
                    // A string type with length 0 is given length 1, so STRING(0) becomes
                    // STRING(1).
                    if (str.Length == 0)
                    {
                        str.Length = 1;
                    }
                }
                // A deep copy is registered and returned, so the view model's working variable can
                // be reused on the next call.
                retVariable = pVM.VariableModel.Variable.DeepCopy();
                pVM.AddLocalVariable(retVariable);
            }
            return retVariable;
        }

        /// <summary>
        /// Counts each name found by the local-and-global lookup and asks the AddSymbol view model
        /// to remove that variable. The count rises even when no view model is reachable.
        /// </summary>
        public int OnCheckUnGenSymbolsHandler(List<string> varNames)
        {
            int removeCount = 0;
            AddSymbolViewModel pVM = ((System.Windows.FrameworkElement)this.addSymbolView)?.DataContext as AddSymbolViewModel;
            foreach (var varName in varNames)
            {
                if (OnGraphicLangTryGetVarInLocalAndGlobalEvent(localVarWorkSheet, varName, out Variable retVariable))
                {
                    pVM?.RemoveLocalVariable(retVariable);
                    removeCount++;
                }
            }
            return removeCount;
        }

        /// <summary>
        /// 檢查本機物件是否具有AddSymbol能力
        /// </summary>
        /// <param name="varName">程式指令帶入的變數名稱</param>
        /// <param name="type">UDT型別</param>
        /// <param name="referenceName">UDT型別對應的名稱</param>
        /// <param name="blockName">呼叫Block名稱</param>
        /// <param name="isCancelToAddSymbol">是否未完成AddSymbol</param>
        /// <returns>AddSymbol傳出的結果變數,未新增時為null</returns>
        public Variable OnCheckAddSymbol(string varName, BaseType type, string referenceName, string blockName, ref bool isCancelToAddSymbol)
        {
            Variable addVar = null;
            bool isAddSymbol = false;

            // Both handlers write to the captured locals. Because ShowDialog is modal, they have
            // run before the results are read after the dialog.
            ItemChangedEventHandler ConfirmHandler = (s, e) =>
            {
                addVar = e.NewItem as Variable;
                isAddSymbol = true;
                return;
            };
            bool isCancel=false;
            EventHandler CancelHandler = (s, e) =>
            {
                isCancel = true;
            };

            // For an empty name the window is only created: no handler is attached and nothing is
            // shown, so null is returned with isCancelToAddSymbol set to true.
            if (varName == "")
            {
                AddSymbolViewFactory.CreateDXWindow(addSymbolView, (this.LocalVarWorkSheet as VarWorkSheet));
            }
            else if (OnGraphicLangTryGetVarInLocalAndGlobalEvent != null)
            {
                // findVariable is overwritten by the second lookup; only the two booleans decide
                // whether the dialog opens.
                bool isVarExisting = OnGraphicLangTryGetVarInLocalAndGlobalEvent(localVarWorkSheet, varName, out Variable findVariable);

                bool isNetworkVarExist = OnGraphicLangTryGetVarWithSourceEvent != null ? OnGraphicLangTryGetVarWithSourceEvent(this.POUName, varName, out findVariable) : false;
                // The dialog opens only when the name is found neither in the local or global
                // variables nor in this POU's source lookup.
                if (!isVarExisting && !isNetworkVarExist)
                {
                    PopupWindowView dlg = AddSymbolViewFactory.CreateDXWindow(addSymbolView, (LocalVarWorkSheet as VarWorkSheet));
                    AddSymbolViewModel pVM = (dlg.CustomContent as AddSymbolView).DataContext as AddSymbolViewModel;
                    if (null == initVariable)
                    {
                        initVariable = pVM.VariableModel.Variable.DeepCopy();
                    }
                    pVM.InitialDefaultValue();
                    pVM.Confirmed += ConfirmHandler;
                    pVM.Cancel += CancelHandler;
                    // The reference name counts as an FB instance when it resolves to a function
                    // block POU.
                    bool isFBInstance = OnGraphicLangTryGetFbPouByNameHandler(referenceName, out Project.Type.POU pou);

                    if (isFBInstance)
                    {
                        // Placeholder names (empty, the FB default or unknown) are replaced by a
                        // generated name. FB instances use the instance prefix and other blocks
                        // use the symbol prefix.
                        if (varName == string.Empty || varName == GraphicProgCommon.FB_DEFAULT_STR || varName == GraphicProgCommon.UNKNOWN_STR)
                        {
                            pVM.VariableModel.Variable.Name = pVM.GetDefaultVarName(GraphicProgCommon.DEFAULT_FB_INSTANCE_PREFIX, false);
                        }
                        else
                        {
                            pVM.VariableModel.Variable.Name = varName;
                        }
                    }
                    else
                    {
                        if (varName == string.Empty || varName == GraphicProgCommon.FC_DEFAULT_STR || varName == GraphicProgCommon.UNKNOWN_STR)
                        {
                            pVM.VariableModel.Variable.Name = pVM.GetDefaultVarName(GraphicProgCommon.DEFAULT_SYMBOL_PREFIX, false);
                        }
                        else
                        {
                            pVM.VariableModel.Variable.Name = varName;
                        }
                    }
                    VarScope scope = VarScope.Local;
                    if (isFBInstance)
                    {
                        // An FB instance gets its type by the POU name and keeps the view model's
                        // scope. Other types go through CheckDataTypeBaseOnPou, and a null type
                        // becomes an empty DerivedType.
                        pVM.VariableModel.Type = referenceName;
                    }
                    else
                    {
                        type = CheckDataTypeBaseOnPou(this.pouName, blockName, type, ref scope);
                        pVM.VariableModel.Variable.VariableClass = scope;
                        pVM.VariableModel.Variable.DataType = type == null ? new DerivedType("") : type.DeepCopy();
                        if (pVM.VariableModel.Variable.DataType is StringType)
                        {
                            StringType str = pVM.VariableModel.Variable.DataType as StringType;
                            if (str.Length == 0)
                            {
                                str.Length = 1;
                            }
                        }
                    }
                    try
                    {
                        // The dialog is placed next to the ladder canvas at an offset chosen for
                        // the view's size, then shown modally.
                        dlg.WindowStartupLocation = WindowStartupLocation.Manual;
                        LadderCanvasView ladderView = ((this.LadderEditorView as FrameworkElement)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView;
                        if (ladderView != null)
                        {
                            var oPos = ladderView.GetBestPosOffset(addSymbolView.ActualWidth, addSymbolView.ActualHeight);
                            Point pos = ladderView.GetPosition(oPos.X, oPos.Y);
                            dlg.Left = pos.X;
                            dlg.Top = pos.Y;
                        }
                        dlg.ShowDialog();
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    finally
                    {
                        // Detached in finally because the view model belongs to the shared
                        // addSymbolView, so later dialogs must not run this call's handlers.
                        pVM.Confirmed -= ConfirmHandler;
                        pVM.Cancel -= CancelHandler;
                    }
                }
            }
            // Confirmation alone decides both outputs: closing the dialog without confirming
            // reports a cancel.
            isAddSymbolHandling = isAddSymbol;
            isCancelToAddSymbol = !isAddSymbol;
            return addVar;
        }

        /// <summary>
        /// Returns false when no handler is attached to the event.
        /// </summary>
        public bool IsVarInOutBaseTypeExist(ElementaryDataType type)
		{
			bool retValue = false;
			if (OnGraphicLangIsVarInOutBaseTypeExistEvent != null)
			{
				retValue = OnGraphicLangIsVarInOutBaseTypeExistEvent(type);
			}
			return retValue;
		}
	
        /// <summary>
        /// A symbol added from a block of a function block POU is declared in the POU's VAR section; its type stays as
        /// the pin takes it.
        /// </summary>
        private BaseType CheckDataTypeBaseOnPou(string pouName, string blockName, BaseType dataType, ref VarScope scope)
        {
            // The data type is returned unchanged. Only a FUNCTION_BLOCK POU moves the scope to
            // VAR; otherwise the caller's scope, Local in both callers, is kept.
            if (this.POUType == PouType.FUNCTION_BLOCK)
            {
                scope = VarScope.VAR;
            }
            return dataType;
        }
    }
}
