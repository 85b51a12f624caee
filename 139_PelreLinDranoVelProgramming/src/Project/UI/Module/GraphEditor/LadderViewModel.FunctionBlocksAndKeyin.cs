/*
 * Handles placing functions, function blocks, methods and API instructions into the ladder editor,
 * whether they come from drag-drop, toolbox or library double-clicks, F1 help or typed-in
 * instructions. Most paths find the LadderEditorVM, and often the LadderCanvasVM, through the
 * DataContext chain of LadderEditorView at the moment they are needed. Blocks are built as
 * BlockInfo pin layouts from a POU's variable worksheet and passed to
 * LadderEditorVM.OnInsertBlock. Name lookups are forwarded to events raised by this view model,
 * and successful FB or function lookups also record an FB usage. Validation helpers reject
 * instructions that are not allowed in transitions, programs or function blocks, and show an error
 * message when they do.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.VariableTable;

using DXWindow = DevExpress.Xpf.Core.DXWindow;
using ToolItemEventArgs = PelreLin.DranoVel.Programming.Library.ToolboxManager.ToolItemEventArgs;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

#pragma warning disable 0067

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
	public partial class LadderViewModel :
		DeviceDocumentPanelViewModel,

		IToolBoxFunction,
		IShowToolBox,
		ILibraryFunction,
		IDisposable,
		IPouEditor,
		IVarEditor,
		IPreCheck,
		ICommandRerouter,
		IBookmarkBase,
		IFindReplace,
		IBatchReplaceRegister,
		IFindAllReference,
		PelreLin.DranoVel.Communication.MonitorAdaptor.IObserver,
		ISetRegisterable,
		IDebugable,
		IGraphicLangAddressUsages,
		IApiToolBoxFunction
	{
		/// <summary>
		/// Returns this editor's GlobalId as its check identifier.
		/// </summary>
		private Guid OnGetCheckIDHandler()
		{
			return GlobalId;
		}

		#region Override Method
		/// <summary>
		/// Inserts a dropped method as a function-style block, using one undo transaction. It may
		/// then ask the user to declare an instance of the method's owner.
		/// </summary>
		public void DragDropInsertMethod(Method method, HIT_TYPE hitType, long targetBlockID)
		{
			if (method == null)
			{
				return;
			}

			// isSelfMethod is true when the dropped method is the one being edited.
			// isSelfFbDeclaration is true when this editor is the method's owner. isCallSelfMethod
			// is true when this editor is another method of the same owner.
			bool isSelfMethod = (globalId.Equals(method.GlobalId));
			bool isSelfFbDeclaration = (globalId.Equals(method.MethodOwner.GlobalId));
			bool isCallSelfMethod = (method.MethodOwner.MethodManager.IsMethodExist(globalId) && (!isSelfFbDeclaration));
			// Walks LadderEditorView → LadderEditorVM → LadderCanvasView → LadderCanvasVM. Only
			// the last step is null-conditional, and ladderCanvasVM is dereferenced directly from
			// the folding check onward.
			LadderCanvasVM ladderCanvasVM = (((this.LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM;
			if (isSelfMethod)
			{
				ladderCanvasVM?.OnInvalidDragDropNotification();
				return;
			}

			// Unfolds the current network before inserting, so the new block goes into the
			// expanded network.
			if (ladderCanvasVM.IsCurrentNetworkFoldingIn())
			{
				ladderCanvasVM.TriggerCurrentNetworkFoldingOut();
			}

			// Groups the insertion into one undo step. The commit at the end runs whether or not
			// InsertFunction succeeded.
			UndoableActionManager.CreateTransaction();
			var fbInstanceIncludingNamespace = string.Empty;
			var returnType = string.Empty;
			// Sets the block name. With owner "MyFb", method "Run" and namespace "Lib", a self or
			// sibling call becomes "Lib.Run", and any other call becomes "Lib.MyFb.Run".
			if (isSelfFbDeclaration || isCallSelfMethod)
			{
				fbInstanceIncludingNamespace = method.MethodOwner.Name;
				returnType = method.Name;
			}
			else
			{
				fbInstanceIncludingNamespace = method.MethodOwner.Name;
				returnType = $"{method.MethodOwner.Name}.{method.Name}";
			}
			returnType = string.IsNullOrWhiteSpace(method.MethodOwner.NameSpace) ? returnType : $"{method.MethodOwner.NameSpace}.{returnType}";
			// isShow sets the block's instance-declaration flag and also decides whether the
			// add-symbol popup appears. PROGRAM and FUNCTION editors give true. A FUNCTION_BLOCK
			// editor gives true unless it owns the method. For other POU types, a sibling method
			// gives true. Otherwise the value stays false, including for ST methods.
			var isShow = false;
			if (POUType == PouType.PROGRAM)
			{
				isShow = true;
			}
			else if (POUType == PouType.FUNCTION_BLOCK)
			{
				if (isSelfFbDeclaration)
					isShow = false;
				else
					isShow = true;
			}
			else if (POUType == PouType.FUNCTION)
			{
				isShow = true;
			}
			else if (isCallSelfMethod)
			{
				isShow = true;
			}
			else if (method.CodeLanguage == ProgrammingLanguage.ST)
			{
				isShow = false;
			}

			// The qualified returnType is passed as the block name, and the owner name as
			// OwnerName.
			if (InsertFunction(method, fbInstanceIncludingNamespace, returnType, hitType, targetBlockID, isShow))
			{
				if (isShow)
				{
					// Offers an instance declaration for the owner, qualified by namespace, e.g.
					// "Lib.MyFb".
					var addSymbolNamespace = method.MethodOwner.Name;
					if (!string.IsNullOrEmpty(method.MethodOwner.NameSpace))
					{
						addSymbolNamespace = $"{method.MethodOwner.NameSpace}.{addSymbolNamespace}";
					}

					ladderCanvasVM.PopupAddSymbolWindowForFbInstance(addSymbolNamespace);
				}
			}

			UndoableActionManager.CommitTransaction();
		}
		#endregion
		#region FB, Function Event

		/// <summary>
		/// Builds a BlockInfo named blockName. Input and in-out variables become input pins, and
		/// output variables become output pins, all read from the POU's local variable worksheet.
		/// </summary>
		private BlockInfo GetInstructionInfo(POU pou, string blockName)
		{
			LocalVarWorkSheet varWorkSheet = pou.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
			List<Variable> inputVars = varWorkSheet.GetInputAndInOutVariables().ToList();
			List<Variable> outputVars = varWorkSheet.GetOutputVariables().ToList();
			BlockInfo blockInfo = new BlockInfo(true, false)
			{
				Name = blockName
			};

			blockInfo.SetInputVariables(inputVars, GraphicProgCommon.FB_DEFAULT_IN_STR, GraphicProgCommon.FB_DEFAULT_IN_OUT_POINTER_STR);
			blockInfo.SetOutputVariables(outputVars, GraphicProgCommon.FB_DEFAULT_OUT_STR);

			return blockInfo;
		}

		/// <summary>
		/// Builds the pin layout, flags Method POUs, appends the return value as an extra output
		/// pin and inserts the block as FUNCTION_L. Returns false when the view's DataContext is
		/// not a LadderEditorVM.
		/// </summary>
		private bool InsertFunction(POU pou, string ownerName, string FBName, HIT_TYPE hitType, long targetBlockID, bool isInstanceDecalreExist)
		{
			BlockInfo blockInfo = GetInstructionInfo(pou, FBName);
			blockInfo.OwnerName = ownerName;
			blockInfo.IsInstanceDecalreExist = isInstanceDecalreExist;
			if (pou is Method)
			{
				blockInfo.IsMethod = true;
			}

			blockInfo.AppendReturnVariable(pou.Name, pou.ReturnType, GraphicProgCommon.FB_DEFAULT_OUT_STR);

			return (this.LadderEditorView as FrameworkElement)?.DataContext is LadderEditorVM ladderEditorVM ? ladderEditorVM.OnInsertBlock(blockInfo, hitType, INSTRUCTION_TYPE.FUNCTION_L, targetBlockID) : false;
		}

		/// <summary>
		/// Inserts the POU as an FB_L block. ST POUs are forced to have no instance declaration.
		/// For other languages, the block's own default flag is reported back through the ref
		/// parameter.
		/// </summary>
		private bool InsertFB(POU pou, string FBName, HIT_TYPE hitType, long targetBlockID, ref bool isInstanceDecalreExist)
		{
			BlockInfo blockInfo = GetInstructionInfo(pou, FBName);

			if (pou.CodeLanguage == ProgrammingLanguage.ST)
			{
				isInstanceDecalreExist = false;
				blockInfo.IsInstanceDecalreExist = false;
			}
			else
			{
				isInstanceDecalreExist = blockInfo.IsInstanceDecalreExist;
			}

			return (this.LadderEditorView as FrameworkElement)?.DataContext is LadderEditorVM ladderEditorVM ? ladderEditorVM.OnInsertBlock(blockInfo, hitType, INSTRUCTION_TYPE.FB_L, targetBlockID) : false;
		}

		/// <summary>
		/// Scans every local variable without stopping early, so when names repeat, the last match
		/// with a DerivedType supplies FbType. A variable "t1" of type TON gives true and "TON". No
		/// match gives false and an empty string.
		/// </summary>
		private bool TryGetFBType(string name, out string FbType)
		{
			bool isExisted = false;
			string fbType = string.Empty;
			foreach (var item in localVarWorkSheet.VariableWorkSheet)
			{
				if (item.Name == name && item.DataType is DerivedType)
				{
					fbType = (item.DataType as DerivedType).Name;
					isExisted = true;
				}
			}

			FbType = fbType;
			return isExisted;
		}

		/// <summary>
		/// Forwards the FB lookup to the subscriber. On success it records the name and POU as an
		/// FB usage. With no subscriber it returns false and fbPou stays null.
		/// </summary>
		private bool OnGraphicLangTryGetFbPouByNameHandler(string name, out POU fbPou)
		{
			fbPou = null;
			if (this.OnGraphicLangTryGetFbPouByNameEvent?.Invoke(name, out fbPou) is true)
			{
				this.AddFBusage(name, fbPou);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same forwarding for FB methods, but no usage is recorded.
		/// </summary>
		private bool OnGraphicLangTryGetFbMethodByNameHandler(string name, out Method fbMethod)
		{
			fbMethod = null;
			return this.OnGraphicLangTryGetFbMethodByNameEvent?.Invoke(name, out fbMethod) ?? false;
		}

		/// <summary>
		/// Function lookup, recording usage exactly as the FB lookup does.
		/// </summary>
		private bool OnGraphicLangTryGetFunctionPouByNameHandler(string name, out POU funcPou)
		{
			funcPou = null;
			if (this.OnGraphicLangTryGetFunctionPouByNameEvent?.Invoke(name, out funcPou) is true)
			{
				this.AddFBusage(name, funcPou);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Keeps property-change subscriptions in line with the FB variable collection and
		/// schedules a canvas refresh on the UI dispatcher.
		/// </summary>
		private void FB_VariableWorkSheet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add
				|| e.Action == NotifyCollectionChangedAction.Remove
				|| e.Action == NotifyCollectionChangedAction.Replace
				|| e.Action == NotifyCollectionChangedAction.Move
				|| e.Action == NotifyCollectionChangedAction.Reset)
			{
				// The worksheet name comes from the first removed variable, or else from the first
				// added one. Reset events carry no item lists, so the name stays empty for them.
				string fbPOUname = string.Empty;
				if (e.OldItems != null)
				{
					foreach (Variable variable in e.OldItems)
					{
						if (fbPOUname == string.Empty)
						{
							fbPOUname = variable.VarWorkSheetName;
						}

						// Removed variables are unsubscribed and added ones subscribed. This way
						// only current variables raise FB_Variable_PropertyChanged.
						variable.PropertyChanged -= this.FB_Variable_PropertyChanged;
					}
				}

				if (e.NewItems != null)
				{
					foreach (Variable variable in e.NewItems)
					{
						if (fbPOUname == string.Empty)
						{
							fbPOUname = variable.VarWorkSheetName;
						}

						variable.PropertyChanged += this.FB_Variable_PropertyChanged;
					}
				}

				// BeginInvoke at Send priority queues the refresh instead of running it inside the
				// collection change. The lambda captures sender and e for later use.
				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(
				( ) =>
				{
					var ladderCanvasVM = (((this.LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM;
					// Library items skip both the usage refresh and the pin update.
					if (ladderCanvasVM.ProjectEventObject.IsLibraryItem(out string pouItem, false))
					{
						return;
					}

					// The canvas is redrawn only when some usage was refreshed and the change was
					// structural. Replace refreshes usages but does not redraw.
					if (ladderCanvasVM.RefreshFBusage(fbPOUname, true) > 0)
					{
						if (e.Action == NotifyCollectionChangedAction.Add
							|| e.Action == NotifyCollectionChangedAction.Remove
							|| e.Action == NotifyCollectionChangedAction.Move
							|| e.Action == NotifyCollectionChangedAction.Reset)
						{
							ladderCanvasVM.UpdateCanvas();
						}
					}

					// Pin definitions of placed FB blocks are updated on every non-library change,
					// whether or not any usage matched.
					ladderCanvasVM.UndateFunctionBlockPinDefine(this.POUName, this.pouManager, sender, e);
				}
				));
			}
		}

		/// <summary>
		/// Forwards the compare-instruction lookup through the ref parameters. Returns false when
		/// no handler is attached.
		/// </summary>
		private bool OnGraphicLangTryGetCompareCommandByInstructionHandler(string instruct, ref string instructionName, ref int inputAmount, ref List<string> pinsName, ref List<List<BaseType>> inputTypes, ref bool isOrBlock)
		{
			if (this.OnGraphicLangTryGetCompareCommandByInstructionEvent != null)
			{
				return this.OnGraphicLangTryGetCompareCommandByInstructionEvent(instruct, ref instructionName, ref inputAmount, ref pinsName, ref inputTypes, ref isOrBlock);
			}

			return false;
		}

		/// <summary>
		/// Same forwarding, keyed by instruction name instead of instruction text.
		/// </summary>
		public bool OnGraphicLangTryGetCompareCommandByNameHandler(string instructionName, ref int inputAmount, ref List<string> pinsName, ref List<List<BaseType>> inputTypes, ref bool isOrBlock)
		{
			if (this.OnGraphicLangTryGetCompareCommandByNameEvent != null)
			{
				return this.OnGraphicLangTryGetCompareCommandByNameEvent(instructionName, ref inputAmount, ref pinsName, ref inputTypes, ref isOrBlock);
			}

			return false;
		}

		/// <summary>
		/// Returns false when IsValidObjectName has no value; otherwise it defers to
		/// OnIsValidObjectName.
		/// </summary>
		private bool OnIsValidObjectNameHandler(string value)
		{
			if (this.IsValidObjectName != null)
				return this.OnIsValidObjectName(value);
			else
				return false;
		}

		private ProgrammingDef.ONLINE_MODE OnGetOnlineModeHandler()
		{
			return this.OnlineMode;
		}

		/// <summary>
		/// Looks the name up in the local worksheet and global scope through the event. The result
		/// is null when no handler is attached.
		/// </summary>
		private Variable OnTryGetVarInLocalAndGlobalHandler(string varName)
		{
			Variable variable = null;
			if (OnGraphicLangTryGetVarInLocalAndGlobalEvent != null)
			{
				OnGraphicLangTryGetVarInLocalAndGlobalEvent(localVarWorkSheet, varName, out variable, false);
			}

			return variable;
		}
		#endregion


		/// <summary>
		/// Finds the API for the block with objID on the canvas. It splits the API's IlCode on
		/// single spaces and drops the first token, so "A B C" yields ["B","C"]. Returns null when
		/// the block or API is not found.
		/// </summary>
		private string[] GetAPIIlcodeParameters(long objID, HIT_TYPE hitType)
		{
			string[] paramArray = null;
			var blkName = (this.LadderEditorView as LadderEditorView)?.DataContext is LadderEditorVM ladderEditorVM ? (ladderEditorVM.LadderCanvasView as LadderCanvasView)?.DataContext is LadderCanvasVM ladderCanvasVM ? ladderCanvasVM.TryGetBlockName(objID) : null : null;
			ProgrammingApi api = null;
			LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(blkName, out api);
			if (api != null)
			{
				paramArray = api.IlCode.Split(' ');

				var paramList = paramArray.ToList();
				paramList.RemoveAt(0);
				paramArray = paramList.ToArray();
			}
			return paramArray;
		}

		/// <summary>
		/// Returns a 100×100 rectangle just below the key-in dialog, shifted right by the view's X
		/// offset. Returns Rect.Empty when no dialog is open.
		/// </summary>
		private Rect GetIntellisenseKeyinCoordinate()
		{
			// Apply the X-coordinate offset when the position of the KeyinInstructionView is transformed.
			Rect target = Rect.Empty;
			if (this.KeyinInstructionDialog != null)
			{
				double xOffset = 0.0;
				KeyinInstructionView keyinInstructionView = this.KeyinInstructionDialog.Content as KeyinInstructionView;
				if (keyinInstructionView != null)
				{
					xOffset = keyinInstructionView.GetKeyinXOffset();
				}

				target = new Rect(this.KeyinInstructionDialog.Left + xOffset, this.KeyinInstructionDialog.Top + this.KeyinInstructionDialog.Height, 100, 100);
			}

			return target;
		}

		#region KeyInstruction Event

		/// <summary>
		/// Inside a transition, it rejects jumps, coils and any typed instruction whose object is
		/// an output-link block. The dialog is hidden before the error is shown. The editor VM is
		/// consulted only when type is not NONE.
		/// </summary>
		private bool CheckTransitionInvaildString(DXWindow d, string instruction, INSTRUCTION_TYPE type)
		{
			bool result = true;
			if (this.OnIsTransitionHandler())
			{
				var ladderEditorVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;

				if (instruction.ToUpper() == InstructionPattern.JUMP
					|| instruction.ToUpper() == InstructionPattern.COIL_OUT
					|| instruction.ToUpper() == InstructionPattern.COIL_OUT_ABBR
					|| instruction.ToUpper() == InstructionPattern.COIL_SET
					|| instruction.ToUpper() == InstructionPattern.COIL_SET_ABBR
					|| instruction.ToUpper() == InstructionPattern.COIL_RST
					|| instruction.ToUpper() == InstructionPattern.COIL_RST_ABBR
					|| (type != INSTRUCTION_TYPE.NONE && ladderEditorVM.IsOutLinkBlock(Utilities.GetObjectType(type))))
				{
					d?.Hide();
					ShowInvalidErrorMessge();

					result = false;
				}
			}

			return result;
		}

		// CheckExtraRuleIsVaild is special rule for ladder
		//
		// #Pre
		//		Ladder Editor multi type editor
		//		1. FB
		//		2. Program
		//
		//		and rule
		//		1. IEC Function NED and PED can not be used in Program.

		private bool CheckExtraRuleIsVaild(DXWindow d, string instruction)
		{
			// The editor type defaults when the view's DataContext is not a LadderEditorVM.
			// NED/PED matching is case-insensitive.
			bool result = true;
			var editorType = (this.LadderEditorView as UserControl)?.DataContext is LadderEditorVM ladderEditorVM ? ladderEditorVM.POUType : default;

			if (editorType == PouType.PROGRAM)
			{
				if (instruction.ToLower().Equals("ned") || instruction.ToLower().Equals("ped"))
				{
					d?.Hide();
					this.ShowInvalidErrorMessge();

					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Each utility gets the monitorable-address handler only while its subscriber count is
		/// zero, so repeated calls do not stack subscriptions. The instruction is then parsed as
		/// LADDER, with this editor's lookup handlers, and the result is returned through block and
		/// the ref parameters.
		/// </summary>
		public void OnGetInstructionInfoHandler(ref string instruction, ref INSTRUCTION_TYPE type, out BlockInfo block, ref bool isOrBlock, ref string instanceName, ref string[] parseString)
		{
			block = null;
			if (InstructionUtility.IsMonitorableAddressEventCount == 0)
			{
				InstructionUtility.OnIsMonitorableAddressEvent += this.OnGraphicLangIsMonitorableAddressHandler;
			}

			if (InstructionUIUtility.IsMonitorableAddressEventCount == 0)
			{
				InstructionUIUtility.OnIsMonitorableAddressEvent += this.OnGraphicLangIsMonitorableAddressHandler;
			}

			var codeLanguage = ProgrammingLanguage.LADDER;
			this.KeyinInstructionViewModel.ParseInstruction
				(ref instruction, ref type, out block, ref isOrBlock, ref instanceName, ref parseString, ref codeLanguage,
				this.OnGraphicLangTryGetFbPouByNameHandler, this.OnGraphicLangTryGetFunctionPouByNameHandler,
				this.OnGraphicLangTryGetCompareCommandByInstructionHandler, this.OnGraphicLangTryGetCompareCommandByNameHandler, this.OnTryGetCompareInstructionByInstructionNameHandler,
				this.OnGetPOUTypeHandler, Option.OnIsToolExisted, this.InstructionUtility, this.LibraryFunction, this.InstructionUIUtility, false);
		}

		public void FindInstructionConfirmed(string output)
		{
			// The first whitespace-separated token is taken as the API name; "ADD a b" gives
			// "ADD". Leading whitespace makes this token empty.
			var datastr = Regex.Split(output, @"\s+");
			if (ApiCategoryManager.Instance.IsFbOnlyApi(datastr[0]) && this.POUType != PouType.FUNCTION_BLOCK)
			{
				MessageBoxService.Show(
				UIFrameworkManager.LanguageManager.GetString("PRG_ONLY_ALLOW_ADD_API_IN_FB"),
				UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
				null,
				MessageBoxButton.OK,
				MessageBoxImage.Warning);

				return;
			}
			// Only instructions that pass the FB-only check reach the add handler.
			this.OnAddInstructionHandler(output);
		}

		/// <summary>
		/// Valid means non-empty and not already used by a local variable. The whole worksheet is
		/// scanned each time.
		/// </summary>
		private bool IsVaildInstanceName(string instanceName)
		{
			bool result = true;
			foreach (var variable in this.localVarWorkSheet.VariableWorkSheet)
			{
				if (instanceName == variable.Name)
				{
					result = false;
				}
			}

			if (string.IsNullOrEmpty(instanceName))
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// True when any local variable has exactly this name, case-sensitive.
		/// </summary>
		private bool IsExistinVariableWorkSheet(string instanceName)
		{
			var result = false;
			foreach (var variable in this.localVarWorkSheet.VariableWorkSheet)
			{
				if (instanceName == variable.Name)
				{
					result = true;
				}
			}

			return result;
		}
		#endregion
		#region Tool Box Event
		/// <summary>
		/// 在API清單DOUBLE CLICK事件，是新增的主要函式
		/// </summary>
		/// <param name="sender">傳送物件控制</param>
		/// <param name="e">事件參數</param>
		public void DoubleClickEvent(object sender, ToolItemEventArgs e)
		{
			// Acts only when the ladder view has focus. The checks run in order: transition, pulse
			// API in an FB without the FBSymbol_R tool, FB-only API outside an FB, then insertion
			// only for an online-edit target that is not an FB instance.
			if (this.FocusView != null
				&& this.FocusView.Equals(this.LadderEditorView))
			{
				var ladderEditorVM = (this.LadderEditorView as FrameworkElement).DataContext as LadderEditorVM;
				var ladderCanvasVM = (ladderEditorVM.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM;

				if (this.OnIsTransitionHandler())
				{
					MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_API_OR_FB_IN_TRANSITION"),
									   UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
									   null,
									   MessageBoxButton.OK,
									   MessageBoxImage.Warning);
					return;
				}
				else if (this.POUType == PouType.FUNCTION_BLOCK
						 && ApiCategoryManager.Instance.IsPulseApi(e.API.Name.ToUpper()) && ladderCanvasVM?.OnIsToolExisted(LDToolPattern.FBSymbol_R) == false)
				{
					MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_PULSE_API_IN_FB"),
										   UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
										   null,
										   MessageBoxButton.OK,
										   MessageBoxImage.Warning);
					return;
				}
				else if (this.POUType != PouType.FUNCTION_BLOCK && LibraryFunction.ApiCategoryManager.IsFbOnlyApi(e.API.Name))
				{
					MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ONLY_ALLOW_ADD_API_IN_FB"),
						UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
						null,
						MessageBoxButton.OK,
						MessageBoxImage.Warning);
					return;
				}
				else if (this.IsOnlineEditTarget() && (!this.IsFbInstance))
				{
					ladderEditorVM.OnInsertBlock(e.API);
				}
				else
				{
					this.ShowInvalidErrorMessge();
				}
			}
		}

		/// <summary>
		/// Returns false only when the editor is not a program and the program compare-command
		/// event reports the upper-cased name.
		/// </summary>
		private bool IsInstructionAllowedUsedInProgramOnly(INSTRUCTION_TYPE type, string instructionName)
		{
			bool result = true;
			if (!this.OnIsProgramHandler()
				&& this.OnGraphicLangIsFBCompareCommandEvent != null
				&& this.OnGraphicLangIsProgramCompareCommandEvent(instructionName.ToUpper()))
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Returns false only when the editor is not a function block and the FB compare-command
		/// event reports the upper-cased name.
		/// </summary>
		private bool IsInstructionAllowedUsedInFBOnly(INSTRUCTION_TYPE type, string instructionName)
		{
			bool result = true;
			if (!this.OnIsFunctionBlockHandler()
				&& this.OnGraphicLangIsFBCompareCommandEvent != null
				&& this.OnGraphicLangIsFBCompareCommandEvent(instructionName.ToUpper()))
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// 在工具(邏輯命令/直線/多段直線)類別區按兩下，是新增工具的主要函式。
		/// </summary>
		/// <param name="sender">傳送物件控制</param>
		/// <param name="e">事件參數</param>
		public void DoubleClickLogicCommandEvent(object sender, ToolItemEventArgs e)
		{
			if (this.FocusView != null
				&& this.FocusView.Equals(this.LadderEditorView))
			{
				var ladderEditorVM = (this.LadderEditorView as FrameworkElement).DataContext as LadderEditorVM;
				var ladderCanvasVM = (ladderEditorVM.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;

				// The FB-only check always applies. The program-only check applies only when the
				// VariableInitial tool exists.
				if (!this.IsInstructionAllowedUsedInFBOnly(INSTRUCTION_TYPE.VARIABLE, e.API.Name))
				{
					this.ShowInvalidErrorMessge();
					return;
				}
				else if (this.Option.OnIsToolExisted(LDToolPattern.VariableInitial)
						 && (!this.IsInstructionAllowedUsedInProgramOnly(INSTRUCTION_TYPE.VARIABLE, e.API.Name)))
				{
					this.ShowInvalidErrorMessge();
					return;
				}
				else if (this.IsOnlineEditTarget() && (!this.IsFbInstance))
				{
					// TRIGGER_NOT goes through InsetLogicINV, and all other commands go through
					// InsertLogicCommand, both placed with HIT_TYPE.Auto.
					if (e.API.Name == InstructionPattern.TRIGGER_NOT)
					{
						this.InsetLogicINV(e.API.Name, HIT_TYPE.Auto);
					}
					else
					{
						this.InsertLogicCommand(e.API.Name, HIT_TYPE.Auto);
					}
				}
				else
				{
					this.ShowInvalidErrorMessge();
				}
			}
		}

		// 在 library 區雙擊事件，做 function block 部分的處理。
		public void LibraryDoubleClickHandler(object sender, LibraryItemEventArgs e)
		{
			// Events for another device are ignored, so only this device's editor reacts.
			if (e.deviceInfoObject != deviceInfoObject)
			{
				return;
			}

			if (FocusView != null
				&& FocusView.Equals(this.LadderEditorView))
			{
				// The library item's series must be compatible with this device's product type and
				// series.
				if (!DeviceOption.libraryCompatiableCheck(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries, e.LibraryItem.Series))
				{
					return;
				}

				this.DoubleClickInsertLibraryFB(e.LibraryItem);
			}
		}

		private void DoubleClickInsertLibraryFB(object pouItem, HIT_TYPE hitType = HIT_TYPE.HT_NONE)
		{
			// Inserts at target block 0 only when the editor is neither online nor in online-edit
			// mode. Otherwise nothing happens and no message is shown.
			if (!this.IsOnlineEditMode && !this.IsOnline)
			{
				this.DragDropInsertLibraryFB(pouItem, hitType, 0);
			}
		}

		public void KeyDownEvent(object sender, ToolItemEventArgs e)
		{
			if (e != null)
			{
				switch (e.Key)
				{
					case System.Windows.Input.Key.F1:
						{
							// F1 opens the instruction manual. The topic key is resolved from the
							// API name, and the product-specific suffix and current UI culture are
							// also used.
							string suffix = ManualUtility.GetProductSuffix(this.deviceInfoObject?.ProductType);
							string manualKey = this.OnTryGetApiManualKeyByName(e.API.Name);
							ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, suffix, manualKey, UIFrameworkManager.LanguageManager.CurrentCulture);
						}
						break;
				}
			}
		}

		public void KeyDownLogicCommandEvent(object sender, ToolItemEventArgs e)
		{
			if (e != null)
			{
				switch (e.Key)
				{
					case System.Windows.Input.Key.F1:
						{
							// Logic commands use the API's own ManualKey directly, without a name
							// lookup.
							string suffix = ManualUtility.GetProductSuffix(this.deviceInfoObject?.ProductType);
							ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, suffix, e.API.ManualKey, UIFrameworkManager.LanguageManager.CurrentCulture);
						}
						break;
				}
			}
		}

		#endregion
	}
}
