#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml.Linq;

using Caliburn.Micro;

using PelreLin.DranoVel.Core.DragDrop;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

#endregion

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
	#region LadderCanvasVM

	public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
	{
		#region Event

		#region DragDrop Event
		/// <summary>
		/// 為實作拖拉拖放業面設置的方法，預設對數值 guid 所對應的插入工具
		/// </summary>
		/// <param name="guid">數值 guid</param>
		/// <param name="hitType">觸發的類型</param>
		public void OnDragDropInsertMethodHandler(object guid, HIT_TYPE hitType, long targetBlockID = 0)
		{
			// If nobody subscribes, or the global id does not resolve to a method, the drop does
			// nothing.
			if (OnTryGetMethodByGlobalIdEvent?.Invoke(guid, out var data) ?? false)
			{
				OnDragDropInsertMethodHandler(data, hitType, targetBlockID);
			}
		}

		/// <summary>
		/// 為實作拖拉拖放業面設置的方法，預設對數值 guid 所對應的插入工具
		/// </summary>
		/// <param name="method">數值</param>
		/// <param name="hitType">觸發的類型</param>
		public void OnDragDropInsertMethodHandler(Method method, HIT_TYPE hitType, long targetBlockID = 0)
		{
			OnDragDropInsertMethodEvent?.Invoke(method, hitType, targetBlockID);
		}

		/// <summary>
		/// 為實作拖拉拖放業面設置的方法，預設對數值物件值 item 所對應的插入工具
		/// </summary>
		/// <param name="data">數值物件</param>
		/// <param name="hitType">觸發的類型</param>
		public void OnDragDropInsertLibraryMethodHandler(object data, HIT_TYPE hitType, long targetBlockID = 0)
		{
			// Dropped library items may come from either the built-in library or the user-defined
			// library. Each item type exposes the POU separately, so both casts are tried. Any
			// other payload leaves pou null and the drop is ignored.
			var pou = (data as ProgrammingSyvoNiaPouItem)?.Pou;
			if (pou == null)
			{
				pou = (data as ProgrammingUserDefinedLibraryPouItem)?.Pou;
			}

			if (pou != null)
			{
				Method method = null;

				// The global id is "Owner.Name" when the owner has no namespace, otherwise
				// "Namespace.Owner.Name". For example, owner "Timer" with method "Start" gives
				// "Timer.Start", and namespace "Lib" makes it "Lib.Timer.Start".
				var globalId = string.IsNullOrWhiteSpace(pou.MethodOwner.NameSpace) ? pou.MethodOwner.Name + "." + pou.Name : pou.MethodOwner.NameSpace + "." + pou.MethodOwner.Name + "." + pou.Name;
				if (ProjectEventObject.TryGetFbPouByNameinLibrary(globalId, out method))
				{
					// Library drops always insert as an FB name instruction at block 0. The
					// hitType and targetBlockID passed in by the caller are not forwarded.
					OnDragDropInsertMethodHandler(method, HIT_TYPE.FBNAME_INSTRUCTION, 0);
				}
			}
		}

		#endregion

		#region Key-in Event

		/// <summary>
		/// 指令輸入時的處理
		/// </summary>
		/// <param name="objID">指令 ID</param>
		/// <param name="hitType">觸發的類型</param>
		public void OnKeyinInstructionHandler(long objID, HIT_TYPE hitType, KeyEventArgs e)
		{
			OnKeyinInstructionEvent?.Invoke(objID, hitType, e);
		}

		#endregion

		#region Dragging Event

		/// <summary>
		/// 處理拖拉中可放置的物件
		/// </summary>
		/// <param name="currObjID">當前滑鼠游標所對應的物件 ID </param>
		/// <param name="srcObjType">現在拖進來的物件類別</param>
		public void OnShowAllowedDraggingArrowHandler(long currObjID, OBJECT_TYPE srcObjType)
		{
			OnShowAllowedDraggingArrowEvent?.Invoke(currObjID, srcObjType);
		}

		/// <summary>
		/// 讓正在展示拖拉的箭頭都消失
		/// </summary>
		public void OnHideAllDraggingArrowHandler(object sender, EventArgs e, bool isDraggingLeave = false)
		{
			OnHideAllDraggingArrowEvent?.Invoke(sender, e, isDraggingLeave);
		}

		#endregion

		/// <summary>
		/// Get 物件 CheckID 的 Event
		/// </summary>
		/// <returns>網路圖區域物件 Check ID</returns>
		public Guid OnGetCheckIDHandler()
		{
			if (OnGetCheckIDEvent != null)
			{
				return OnGetCheckIDEvent();
			}

			// With no subscriber this returns Guid.Empty (all zeros).
			return new Guid();
		}

		#region IntelliSense Item Change Event

		/// <summary>
		/// Move to next item in Intelligent Content Assist box
		/// </summary>
		private void OnMoveToNextIntelliSenseItemHandler()
		{
			OnMoveToNextIntelliSenseItemEvent?.Invoke();
		}

		/// <summary>
		/// Move to previous item in Intelligent Content Assist box
		/// </summary>
		private void OnMoveToPreviousIntelliSenseItemHandler()
		{
			OnMoveToPreviousIntelliSenseItemEvent?.Invoke();
		}

		/// <summary>
		/// Page up in Intelligent Content Assist box
		/// </summary>
		private void OnPageUpIntelliSenseHandler()
		{
			OnPageUpIntelliSenseEvent?.Invoke();
		}

		/// <summary>
		/// Page down in Intelligent Content Assist box
		/// </summary>
		private void OnPageDownIntelliSenseHandler()
		{
			OnPageDownIntelliSenseEvent?.Invoke();
		}

		/// <summary>
		/// Inserts the selected item in the Intelligent Content Assist into your code
		/// </summary>
		private void OnConfirmIntelliSenseContentHandler()
		{
			OnConfirmIntelliSenseContentEvent?.Invoke();
		}

		/// <summary>
		/// Closes and cancels the Intelligent Content Assist list
		/// </summary>
		private void OnCancelIntelliSenseContentHandler()
		{
			OnCancelIntelliSenseContentEvent?.Invoke();
		}

		#endregion

		#region Define Variable Event

		/// <summary>
		/// 當使用者在 Editor 輸入邏輯指令，顯示錯誤畫面。
		/// </summary>
		/// <param name="detailMessage">細部錯誤訊息</param>
		public void OnInvalidInputNotificationHandler(string detailMessage = "")
		{
			ShowInvalidErrorMessge(detailMessage);
		}

		/// <summary>
		/// Get instruction name error message
		/// </summary>
		public string OnGetVarNameErrorHandler(string value)
		{
			return OnGetVarNameErrorEvent?.Invoke(value);
		}

		/// <summary>
		/// Get instruction name length error message
		/// </summary>
		public string OnGetVarNameLengthErrorHandler(string value)
		{
			return OnGetVarNameLengthErrorEvent?.Invoke(value);
		}

		/// <summary>
		/// Check name is valid
		/// </summary>
		public bool OnIsValidObjectNameHandler(string value)
		{
			return OnIsValidObjectNameEvent != null && OnIsValidObjectNameEvent(value);
		}

		#endregion

		#region Register Event

		/// <summary>
		/// Event for In/Out Editor
		/// (FBname.input_name, FBname.output_name, input in fb instance, output int fb instance, temp input/output variable, and global variable(const and unconst))
		/// </summary>
		/// <param name="varName">variable name</param>
		/// <returns>the variable instance if found, otherwise null</returns>
		public Variable OnTryGetVarInLocalAndGlobalHandler(string varName)
		{
			if (OnTryGetVarInLocalAndGlobalEvent != null)
			{
				return OnTryGetVarInLocalAndGlobalEvent(varName);
			}

			return null;

		}

		/// <summary>
		/// Event for In/Out Editor
		/// (FBname.input_name, FBname.output_name, input in fb instance, output int fb instance, temp input/output variable, and global variable(const and unconst))
		/// </summary>
		/// <param name="varName">variable name</param>
		/// <returns>the variable instance if found, otherwise null</returns>
		public Variable OnTryGetVarInGlobalHandler(string varName)
		{
			if (OnTryGetVarInGlobalEvent != null)
			{
				return OnTryGetVarInGlobalEvent(varName);
			}

			return null;
		}

		public bool TryGetDutHandler(string typeName, out DataType dataType)
		{
			// dataType must be assigned before any return path, so it starts as null.
			dataType = null;
			if (OnTryGetDutEvent != null)
			{
				return OnTryGetDutEvent(typeName, out dataType);
			}
			else
			{
				// The dedicated event takes priority. The project object is a fallback used only
				// when no event is attached, and it yields false when it is absent too.
				return ProjectEventObject != null && ProjectEventObject.TryGetDut(typeName, out dataType);
			}
		}

		/// <summary>
		/// 尋找dut陣列final type的final變數
		/// </summary>		
		/// <param name="dutType">陣列dut物件</param>
		/// <param name="nextElements">剩餘小數點後area</param>
		/// <returns>回傳最final變數，如果變數不存在，回傳null</returns>
		public Variable TryGetDutLastElementHandler(DataType dutType, string[] nextElements)
		{
			return OnTryGetDutLastElementEvent.Invoke(dutType, nextElements);
		}

		/// <summary>
		/// Event for In/Out Editor
		/// (FBname.input_name, FBname.output_name, input in fb instance, output int fb instance, temp input/output variable)
		/// </summary>
		/// <param name="varName">variable name</param>
		/// <returns>the variable instance if found, otherwise null</returns>
		public Variable OnTryGetVarInLocalHandler(string varName)
		{
			if (OnTryGetVarInLocalEvent != null)
			{
				return OnTryGetVarInLocalEvent(varName);
			}

			return null;
		}

		/// <summary>
		/// Event for Instruction Editor
		/// (FBname, logic instructions)
		/// </summary>
		/// <param name="instructionName">instruction name</param>
		/// <param name="inputAmount">input parameter amount</param>
		/// <param name="inputTypes">input parameter instance list</param>
		/// <returns>true: if found the correct instruction instance, otherwise false</returns>
		public bool OnTryGetLogicCommandInfoByNameHandler(string instructionName, ref int inputAmount, ref List<List<BaseType>> inputTypes, ref bool isOrBlock)
		{
			if (OnTryGetLogicCommandInfoByNameEvent != null)
			{
				var base_typeString = new List<string>();

				// The base type name list is filled only to satisfy the event signature, and its
				// contents are discarded after the call.
				return OnTryGetLogicCommandInfoByNameEvent(instructionName, ref inputAmount, ref base_typeString, ref inputTypes, ref isOrBlock);
			}

			return false;
		}

		/// <summary>
		/// Event for Instruction Editor
		/// (build in logic instructions)
		/// </summary>
		/// <param name="name">instruction name</param>
		/// <param name="parameter">parameter information</param>
		/// <returns>true: if found the correct instruction instance, otherwise false</returns>
		public bool OnTryGetLogicCommandParametersByNameHandler(string name, ref List<BlockParameter> parameter)
		{
			return OnTryGetLogicCommandParametersByNameEvent != null && OnTryGetLogicCommandParametersByNameEvent(name, ref parameter);
		}

		/// <summary>
		/// Event for FB pou instance name field
		/// </summary>
		/// <param name="FBname">instruction name</param>
		/// <returns>true: if found the correct FB instance, otherwise false</returns>
		public bool OnTryGetFbPouByNameHandler(string FBname)
		{
			return OnTryGetFbPouByNameEvent != null && OnTryGetFbPouByNameEvent(FBname);
		}

		/// <summary>
		/// Event for FB check
		/// </summary>
		/// <param name="name">instruction name</param>
		/// <returns>true: if found the correct POU SFC instance, otherwise false</returns>
		public bool OnIsSFCPouCheckByNameHandler(string name)
		{
			return OnIsSFCPouCheckByNameEvent != null && OnIsSFCPouCheckByNameEvent(name);
		}

		/// <summary>
		/// Event for Instruction Editor
		/// (FB instruction pou data)
		/// </summary>
		/// <param name="fbName">FB instruction name</param>
		/// <param name="isDeltaLib">IsDeltaLib</param>
		/// <returns>true: if found the correct FB instance, otherwise false</returns>
		public bool OnTryGetFbPouAttrByNameHandler(string fbName, out bool isDeltaLib)
		{
			//先初始為False
			isDeltaLib = false;

			// isDeltaLib must be assigned before the short-circuit. It stays false when no
			// subscriber exists.
			return OnTryGetFbPouAttrByNameEvent != null && OnTryGetFbPouAttrByNameEvent(fbName, out isDeltaLib);
		}

		/// <summary>
		/// Event for In/Out Editor
		/// (FB instruction parameters)
		/// </summary>
		/// <param name="FBname">FB instruction name</param>
		/// <param name="pinName">parameter name</param>
		/// <returns>the correct FB parameter instance, if it's not found, return null</returns>
		public Variable OnTryGetFbPouPinByNameHandler(string FBname, string pinName)
		{
			Variable instance = null;

			if (OnTryGetFbPouPinByNameEvent != null)
			{
				return OnTryGetFbPouPinByNameEvent(FBname, pinName);
			}

			return instance;
		}

		/// <summary>
		/// Event for Function Block method name field
		/// </summary>
		/// <param name="FuncName">instruction name</param>
		/// <returns>true: if found the correct Function Block instance, otherwise false</returns>
		public bool OnTryGetFunctionPouByNameHandler(string FuncName)
		{
			return OnTryGetFunctionPouByNameEvent != null && OnTryGetFunctionPouByNameEvent(FuncName);
		}

		/// <summary>
		/// Event for In/Out Editor
		/// (Function Block instruction parameters)
		/// </summary>
		/// <param name="FuncName">Function Block instruction name</param>
		/// <param name="pinName">parameter name</param>
		/// <returns>the correct Function Block parameter instance, if it's not found, return null</returns>
		public Variable OnTryGetFunctionPouPinByNameHandler(string FuncName, string pinName)
		{
			Variable instance = null;

			if (OnTryGetFunctionPouPinByNameEvent != null)
			{
				return OnTryGetFunctionPouPinByNameEvent(FuncName, pinName);
			}

			return instance;
		}

		/// <summary>
		///Event for check method exist or not
		/// </summary>
		/// <param name="guid">uniqued global id data</param>
		/// <returns>true: if the method exists, otherwise false</returns>
		public bool OnIsMethodExistHandler(object guid)
		{
			return OnIsMethodExistEvent != null && OnIsMethodExistEvent(guid);
		}

		/// <summary>
		/// Event for confirm name and get name string
		/// </summary>
		/// <param name="input">POU's name</param>
		/// <param name="FBname">final POU's name</param>
		/// <returns>true: if the POU name is existed, otherwise false</returns>
		public bool OnTryGetFbPouNameHandler(string input, out string FBname)
		{
			// The out value is empty whenever the lookup cannot run.
			FBname = string.Empty;
			if (OnTryGetFbPouNameEvent != null)
			{
				return OnTryGetFbPouNameEvent(input, out FBname);
			}

			return false;
		}

		/// <summary>
		/// Event for confirm name and get name string
		/// </summary>
		/// <param name="input">POU's name</param>
		/// <param name="Fcname">final POU's name</param>
		/// <returns>true: if the POU name is existed, otherwise false</returns>
		public bool OnTryGetFunctionPouNameHandler(string input, out string Fcname)
		{
			Fcname = string.Empty;
			if (OnTryGetFunctionPouNameEvent != null)
			{
				return OnTryGetFunctionPouNameEvent(input, out Fcname);
			}

			return false;
		}

		/// <summary>
		/// Event for check FB instance exist or not
		/// </summary>
		/// <param name="globalId">uniqued pou global id data</param>
		/// <returns>true: if the POU exists, otherwise false</returns>
		public bool OnIsPouExistHandler(object globalId)
		{
			bool isResult = false;

			if (OnIsPouExistEvent != null)
			{
				isResult = OnIsPouExistEvent(globalId);
			}

			return isResult;
		}

		/// <summary>
		/// Event for FB instruction(FB pou操作)
		/// </summary>
		/// <param name="name">instruction name</param>
		/// <param name="inputs">Function Block instruction input parameters</param>
		/// <param name="outputs">Function Block instruction output parameters</param>
		/// <param name="IsReplace">is replace</param>
		/// <param name="LibraryInfo">Lib's info</param>
		/// <returns>true: if found the correct Function Block instoruction parameters, otherwise false</returns>
		public bool OnTryGetFbPouParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace, string LibraryInfo)
		{
			if (OnTryGetFbPouParametersByNameEvent != null)
			{
				return OnTryGetFbPouParametersByNameEvent(name, ref inputs, ref outputs, out IsReplace, LibraryInfo);
			}

			// Out parameters must be assigned on the no-subscriber path, and they report no
			// replacement.
			IsReplace = false;
			return false;
		}

		/// <summary>
		/// Event for FB instruction(FB method操作)
		/// </summary>
		/// <param name="name">instruction name</param>
		/// <param name="inputs">Function block method instruction input parameters</param>
		/// <param name="outputs">Function block method instruction output parameters</param>
		/// <param name="IsReplace">is replace</param>
		/// <returns>true: if found the correct Function block method instruction parameters, otherwise false</returns>
		public bool OnTryGetFbMethodParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace)
		{
			if (OnTryGetFbMethodParametersByNameEvent != null)
			{
				return OnTryGetFbMethodParametersByNameEvent(name, ref inputs, ref outputs, out IsReplace);
			}

			IsReplace = false;
			return false;
		}

		/// <summary>
		/// Event for Function Block instruction(Function Block method操作)
		/// </summary>
		/// <param name="name">instruction name</param>
		/// <param name="inputs">Function Block method instruction input parameters</param>
		/// <param name="outputs">Function Block method instruction output parameters</param>
		/// <param name="IsReplace">is replace</param>
		/// <returns>true: if found the correct Function Block method instruction parameters, otherwise false</returns>
		public bool OnTryGetFunctionPouParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace)
		{
			if (OnTryGetFunctionPouParametersByNameEvent != null)
			{
				return OnTryGetFunctionPouParametersByNameEvent(name, ref inputs, ref outputs, out IsReplace);
			}

			IsReplace = false;
			return false;
		}

		/// <summary>
		/// Event for checking POU is FB or not
		/// </summary>
		/// <returns>POU is FB or not</returns>
		public bool OnIsFunctionBlockHandler()
		{
			return OnIsFunctionBlockEvent != null && OnIsFunctionBlockEvent();
		}

		/// <summary>
		/// Event for checking FB instance exist or not
		/// </summary>
		/// <returns>FB instance exists or not</returns>
		public bool OnIsFunctionBlockInstanceExistHandler(string name, ref bool isFBinstanceExist)
		{
			return OnIsFunctionBlockInstanceExistEvent != null && OnIsFunctionBlockInstanceExistEvent(name, ref isFBinstanceExist);
		}

		/// <summary>
		/// Event for checking POU is SFC transition
		/// </summary>
		/// <returns>POU is SFC transition or not</returns>
		public bool OnIsTransitionHandler()
		{
			return OnIsTransitionEvent != null && OnIsTransitionEvent();
		}
		#endregion

		#region Express Event

		/// <summary>
		/// Event for API instruction
		/// </summary>
		/// <param name="apiName">take and get API name</param>
		/// <param name="info">API's information for instruction block</param>
		/// <returns>true: if found the correct API instruction block, otherwise false</returns>
		public bool OnTryGetApiInfoByNameHandler(string apiName, ref BlockInfo info)
		{
			return OnTryGetApiInfoByNameEvent != null && OnTryGetApiInfoByNameEvent(apiName, ref info);
		}

		/// <summary>
		/// Event for API instruction
		/// </summary>
		/// <param name="apiName">take and get API name</param>
		/// <param name="apiNumber">API's number</param>
		/// <returns>true: if found the correct API instruction block, otherwise false</returns>
		public bool OnTryGetApiNumberByNameHandler(string apiName, out int apiNumber)
		{
			if (OnTryGetApiNumberByNameEvent != null)
			{
				return OnTryGetApiNumberByNameEvent(apiName, out apiNumber);
			}

			// -1 marks "no API number" when no subscriber exists.
			apiNumber = -1;
			return false;
		}

		/// <summary>
		/// Event for API instruction
		/// </summary>
		/// <param name="name">take and get API name</param>
		/// <returns>true: if found the correct API instruction block, otherwise false</returns>
		public bool OnTryGetApiByNameHandler(string name)
		{
			return OnTryGetApiByNameEvent != null && OnTryGetApiByNameEvent(name);
		}

		/// <summary>
		/// Event for CMP, LIMIT and CMP_GROUP block editor
		/// </summary>
		/// <param name="name">take and get API name</param>
		/// <returns>true: if found the correct CMP, LIMIT and CMP_GROUP block editor, otherwise false</returns>
		public bool OnTryGetCompareCommandByNameHandler(string name)
		{
			return OnTryGetCompareCommandByNameEvent != null && OnTryGetCompareCommandByNameEvent(name);
		}
		#endregion

		#region Address Event

		/// <summary>
		/// 依據變數字串取得變數所對應的 address
		/// </summary>
		/// <param name="varName">變數字串</param>
		/// <param name="address">變數所對應的 address</param>
		/// <returns>true: if found, otherise false.</returns>
		public bool OnTryGetVarAddressInLocalAndGlobalScopeHandler(string varName, ref string address)
		{
			// A string that already is a valid address is returned as its own address. The scope
			// lookup is never consulted for it, so a variable whose name looks like an address
			// would resolve to the literal address.
			if (OnIsValidUserKeyinVarAddressEvent?.Invoke(varName) == true)
			{
				address = varName;
				return true;
			}

			if (OnTryGetVarAddressInLocalAndGlobalScopeEvent != null)
			{
				if (OnTryGetVarAddressInLocalAndGlobalScopeEvent(varName, ref address))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 依據變數字串取得變數所對應的 address
		/// </summary>
		/// <param name="varName">變數字串</param>
		/// <param name="address">變數所對應的 address</param>
		/// <returns>true: if found, otherise false.</returns>
		public bool OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler(string varName, ref string address, ref BaseType dataType)
		{
			if (OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent != null)
			{
				if (OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent(varName, ref address, ref dataType))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 依據所給的字串取得字串位置所對應的變數，如果不存在，回傳 null。
		/// </summary>
		/// <param name="address">位置所對應的字串</param>
		/// <param name="variable">該位置所對應的變數物件</param>
		/// <returns>true: if found, otherise false</returns>
		public bool OnTryGetVarInstanceInLocalAndGlobalByAddressHandler(string address, ref Variable variable)
		{
			if (OnTryGetVarInstanceInLocalAndGlobalByAddressEvent != null)
			{
				return OnTryGetVarInstanceInLocalAndGlobalByAddressEvent(address, ref variable);
			}

			return false;
		}

		/// <summary>
		/// 依據所給的字串取得字串位置所對應的變數名稱
		/// </summary>
		/// <param name="address">位置所對應的字串</param>
		/// <param name="varName">該位置所對應的變數名稱</param>
		/// <returns>true: if found, otherise false</returns>
		public bool OnTryGetVarInLocalAndGlobalByAddressHandler(string address, ref string varName)
		{
			if (OnTryGetVarInLocalAndGlobalByAddressEvent != null)
			{
				return OnTryGetVarInLocalAndGlobalByAddressEvent(address, ref varName);
			}

			return false;
		}

		/// <summary>
		/// 依據所給的字串判是否為合法的 address string.
		/// </summary>
		/// <param name="addressString">所給的字串</param>
		/// <returns>true: if found, otherise false</returns>
		public bool OnIsValidUserKeyinVarAddressHandler(string addressString)
		{
			return OnIsValidUserKeyinVarAddressEvent != null && OnIsValidUserKeyinVarAddressEvent(addressString);
		}

		/// <summary>
		/// 依據變數字串判斷是否為合法的 variable
		/// </summary>
		/// <param name="varName">variable name</param>
		/// <returns>true: user keyin correct variable, otherwise false</returns>
		public bool OnIsValidUserKeyinVariableHandler(string varName)
		{
			// Both scopes are looked up even though one hit is enough, so this always costs two
			// lookups.
			Variable localVariable = OnTryGetVarInLocalHandler(varName);
			Variable globalVariable = OnTryGetVarInGlobalHandler(varName);

			// found variable
			if (localVariable != null || globalVariable != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 依據變數字串判斷是否為可監控的 address 格式
		/// </summary>
		/// <param name="addressString">string of address</param>
		/// <returns>true: user keyin a address exist in editor, otherwise false</returns>
		public bool OnIsMonitorableAddressHandler(string addressString)
		{
			return OnIsMonitorableAddressEvent != null && OnIsMonitorableAddressEvent(addressString);
		}

		/// <summary>
		/// 回傳 先拿Address 再 Symbol 或 Symbol 再 Address 的設定值
		/// </summary>
		/// <returns>先拿Address 再 Symbol 或 Symbol 再 Address</returns>
		public MONITOR_TYPE_MODE OnGetMonitorTypeModeHandler()
		{
			// Symbol-first monitoring is chosen only when the symbol mode tool is present. Every
			// other case falls back to address-first.
			if (OnIsToolExisted(LDToolPattern.MONITOR_TYPE_MODE_SYMBOL))
			{
				return MONITOR_TYPE_MODE.MonitorFirstSymbolThenAddress;
			}
			else
			{
				return MONITOR_TYPE_MODE.MonitorFirstAddressThenSymbol;
			}
		}

		/// <summary>
		/// 判斷變數的型別是否為可監控的型別
		/// </summary>
		/// <param name="type">variable data type</param>
		/// <returns>true: is correct monitorable type, otherwise false</returns>
		public bool OnIsMonitorableTypeHandler(BaseType type)
		{
			return OnIsMonitorableTypeEvent != null && OnIsMonitorableTypeEvent(type);
		}

		/// <summary>
		/// 依據所給的 address 取得所對應的 comment
		/// </summary>
		/// <param name="address">address string</param>
		/// <returns>對應到的 comment</returns>
		public string OnTryGetCommentByAddressHandler(string address)
		{
			return OnTryGetCommentByAddressEvent?.Invoke(address);
		}

		/// <summary>
		/// 依據所給的 address 判斷是否要在 tooltip 上顯示 comment
		/// </summary>
		/// <param name="address">address string</param>
		/// <returns>true: 要顯示 comment, otherwise false</returns>
		public bool OnIsCommentAvailableHandler(string address, ref bool isCanEdit)
		{
			// The comment lookup runs first so that isCanEdit is filled even when both display
			// options are off. The tooltip is shown only if a comment exists and at least one of
			// the register or variable comment displays is enabled.
			return OnIsCommentAvailableEvent != null && OnIsCommentAvailableEvent(address, ref isCanEdit) && (this.IsShowRegisterComment || this.IsShowVarComment);
		}

		/// <summary>
		/// 依據 address 設定 comment
		/// </summary>
		/// <param name="address">address string</param>
		/// <param name="comment">variable comment</param>
		public void OnTrySetCommentHandler(string address, string comment)
		{
			OnTrySetCommentEvent?.Invoke(address, comment);
		}

		/// <summary>
		/// 依據變數字串設定 comment
		/// </summary>
		/// <param name="varName">variable name</param>
		/// <param name="comment">variable comment</param>
		public void OnTrySetVariableCommentHandler(string varName, string comment)
		{
			// Both scopes are queried. The local variable takes precedence when both hold the
			// name. The exact Name match keeps the comment off a variable that a lookup resolved
			// from a different string.
			var localVariable = OnTryGetVarInLocalHandler(varName);
			var globeVariable = OnTryGetVarInGlobalHandler(varName);

			if (localVariable != null && localVariable.Name == varName)
			{
				localVariable.Comment = comment;
			}
			else if (globeVariable != null && globeVariable.Name == varName)
			{
				globeVariable.Comment = comment;
			}
		}
		#endregion

		#region Schema Handler

		/// <summary>
		/// Double-click to edit network block with Schema opened
		/// </summary>
		/// <param name="networkID">Network ID</param>
		/// <param name="blockID">Block ID</param>
		public void OnEditNetworkBlockHandler(long networkID, long blockID)
		{
			GraphicProgEditInfo info = new GraphicProgEditInfo(networkID, blockID);

			selectedBlocks.Add(info);

			GraphicCanvasData.FindNetworkByUUID(networkID);
			//	Edit Block
			for (int temp = 0; temp < selectedBlocks.Count - 1; temp++)
			{
				GraphicProgEditInfo tempInfo = selectedBlocks[temp];

				selectedBlocks.Remove(tempInfo);
			}

			GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex);
			//	Edit Block
			for (int temp = 0; temp < selectedBlocks.Count - 1; temp++)
			{
				GraphicProgEditInfo tempInfo = selectedBlocks[temp];

				selectedBlocks.Remove(tempInfo);
			}
		}

		/// <summary>
		/// 更新Block的API指令參數事件
		/// </summary>
		/// <param name="networkID">Network編號</param>
		/// <param name="blockID">Block編號</param>
		/// <param name="apiName">應用指令名稱</param>
		public void OnUpdateNetworkBlockHandler(long networkID, long blockID, string apiName)
		{
			//	delete block from model properly first
			OnDeleteNetworkBlockEvent?.Invoke(networkID, blockID);
			// The old block is deleted first so the update re-creates it cleanly instead of
			// layering onto existing model data.
			OnUpdateNetworkBlockEvent?.Invoke(networkID, blockID, apiName);
		}

		/// <summary>
		///	Focus on network block from keyin
		/// </summary>
		/// <param name="blockID">Object ID</param>
		/// <param name="isUpdateFocusOnly">只是刷新focus ,先用於移動GD2指令</param>
		public void OnFocusOnNetworkBlock(long blockID, bool isUpdateFocusOnly = false)
		{
			// Focus is taken even when the block is not found in the current network.
			Keyboard.Focus(this);

			var tempNetwork = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
			var currentBlock = tempNetwork?.FindBlockByUUID(blockID) as BlockCanvasData;
			if (currentBlock != null)
			{
				tempNetwork.OnFocusOnBlock(currentBlock, isUpdateFocusOnly);
			}
		}

		public void OnFocusOnNetworkCurrentBlockEditor(OBJECT_TYPE objType)
		{
			var tempNetwork = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
			tempNetwork.IsShowActiveShape = false;
			tempNetwork.OnFocusOnBlockEditor(ActiveShape.ID, objType);
		}

		/// <summary>
		///	Focus on network block from keyin
		/// </summary>
		/// <param name="nw">Network</param>
		/// <param name="blockID">Object ID</param>
		/// <param name="isUpdateFocusOnly">只是刷新focus ,先用於移動GD2指令</param>
		public void OnFocusOnNetworkBlock(NetworkCanvasData nw, long blockID, bool isUpdateFocusOnly = false)
		{
			Keyboard.Focus(this);

			// An id that is not found in the given network leaves focus on the canvas only.
			var currentBlock = nw.FindBlockByUUID(blockID) as BlockCanvasData;
			if (currentBlock != null)
			{
				nw.OnFocusOnBlock(currentBlock, isUpdateFocusOnly);
			}
		}

		/// <summary>
		///	Focus on network block from keyin
		/// </summary>
		/// <param name="isUpdateFocusOnly">只是刷新focus ,先用於移動GD2指令</param>
		public void OnFocusOnNetworkCurrentBlock(bool isUpdateFocusOnly = false)
		{
			OnFocusOnNetworkBlock(ActiveShape.ID, isUpdateFocusOnly);
		}

		#endregion

		#region Delete Current Network Block

		/// <summary>
		/// Delete current block from network
		/// </summary>
		/// <param name="blockID">Block ID</param>
		public void OnDeleteCurrentNetworkBlock(long blockID)
		{
			long networkID = GraphicCanvasData.FindNetworkIDByIndex(GraphicCanvasData.CurrentNetworkIndex);
			// The network XML is captured before deletion so that undo can restore the network as
			// it was.
			XElement originalNetworkmXML = this.OnGetNetworkXMLHandler(networkID);

			INetwork network = this.GraphicCanvasModel().FindNetworkByUUID(networkID);
			// The deletion goes through the undo/redo path rather than the plain delete event, so
			// it can be reverted.
			this.GraphicCanvasModel().DeleteBlockUseUndoRedo(network as NetworkCanvasData, blockID, originalNetworkmXML, true);
		}
		#endregion

		/// <summary>
		/// Delete network block from Schema opened
		/// </summary>
		/// <param name="networkID">Network ID</param>
		/// <param name="blockID">Block ID</param>
		public void OnDeleteNetworkBlockHandler(long networkID, long blockID)
		{
			// The canvas takes keyboard focus before deletion so that later key input reaches it
			// and not a removed editor.
			Keyboard.Focus(this);

			OnDeleteNetworkBlockEvent?.Invoke(networkID, blockID);
		}

		/// <summary>
		/// Update current block 勾選更新已刪除Block
		/// </summary>
		/// <param name="networkID">Network ID</param>
		/// <param name="blockID">Block ID</param>
		public bool OnUpdateDeletedBlockHandler(long networkID, long blockID)
		{
			//	delete block from model properly first
			OnDeleteNetworkBlockEvent?.Invoke(networkID, blockID);

			return true;
		}

        /// <summary>
        /// 如果程式未經autoupdate而切換裝置,詢問是否update
        /// </summary>
        private void UpdateFunctionBlocksInfoWithDlg()
		{
			// true makes the update ask the user before changing function block info.
			GraphicCanvasData.UpdateFunctionBlocksInfo();
		}

		/// <summary>
		/// 更新function block 相關的資訊
		/// </summary>
		private void UpdateFunctionBlocksInfo()
		{
			GraphicCanvasData.UpdateFunctionBlocksInfo();
		}

		/// <summary>
		/// 更新IF 開啟的MPS
		/// </summary>
		private void UpdateBranchMpsFlag()
		{
			GraphicCanvasData.UpdateBranchMpsFlag(true);
		}

		/// <summary>
		/// 更新API相關的資訊
		/// </summary>
		private void UpdateLogicCommandBlocksInfo()
		{
			GraphicCanvasData.UpdateLogicCommandBlocksInfo();
		}
		/// <summary>
		/// 更新 jump label 相關的資訊
		/// </summary>
		private void UpdateNetworkLabelInfo()
		{
			GraphicCanvasData.UpdateNetworkLabelInfo();
		}
		/// <summary>
		/// 更新變數符號、位置
		/// </summary>
		private void UpdateVariableSymbolandAddress()
		{
			foreach (var network in GraphicCanvasData.networks)
			{
				SearchVariableSymbolandAddress(((NetworkCanvasData)network).BlockObjs());
			}
		}

		/// <summary>
		/// 尋所有BlockParts決變數符號、位置
		/// </summary>
		/// <param name="blocks">block集合</param>
		public void SearchVariableSymbolandAddress(List<ObjectBase> blocks)
		{
			foreach (var block in blocks)
			{
				// Instruction, function block and jump label blocks are walked recursively through
				// their parts. Other block types are skipped entirely.
				if (block is BlockBase &&
					((block as BlockBase).BlockType == BLOCK_TYPE.Instruction ||
					(block as BlockBase).BlockType == BLOCK_TYPE.FunctionBlock ||
					(block as BlockBase).BlockType == BLOCK_TYPE.JumpLabel))
				{
					SearchVariableSymbolandAddress((block as BlockBase).BlockParts);
				}
				else if (block is ObjectTextBase)
				{
					//	更新變數符號、位置
					string tempString = string.Empty;

					// Text is replaced with the symbol name only when the text resolves as an
					// address, the canvas is not in address-only mode and the object is not inline
					// text. Inline text keeps the text as typed.
					if (OnTryGetVarInLocalAndGlobalByAddressEvent != null && OnTryGetVarInLocalAndGlobalByAddressEvent(((block as ObjectTextBase).Text), ref tempString) &&
						GraphicCanvasData.SymbolMode != SYMBOL_MODE.SM_ADDRESS &&
						(!(block is ObjInlineText)))
					{
						(block as ObjectTextBase).Text = tempString;
					}
				}
			}
		}

		#region IntelliSense

		#region Inline IntelliSense

		/// <summary>
		/// Synchronize the value in the inline ST edition to text box.
		/// </summary>
		public void OnSyncActiveInlineEditorValueToTextHandler(object sender, EventArgs e)
		{
			UserControl txtInlineEdit = null;
			//如果Inline ST View already存在，保障Canvas新增的Stview為view裡的View
			NeedToAddInlineStToView = true;
			OnContentChangedEvent?.Invoke();
			NeedToAddInlineStToView = false;
			if (InlineSTView != null &&
				this.IsShowActiveInlineEditor())
			{
				txtInlineEdit = this.InlineSTView;
			}

			if (txtInlineEdit != null)
			{
				HideActiveInlineEditor();
			}
		}
		#endregion

		/// <summary>
		/// Invoke when loss focus
		/// </summary>
		/// <param name="sender">The object of loss focus</param>
		/// <param name="e">Event arguments</param>
		public void OnSyncActiveEditorValueToTextHandler(object sender, EventArgs e)
		{
			ObjCommonEditor editor = null;
			// The instruction editor takes priority over the comment editor, so at most one of
			// them is confirmed per call. The inline ST editor is handled independently
			// afterwards.
			if (IsShowActiveEditor())
			{
				editor = ActiveEditor;
			}
			else if (IsShowActiveCmntEditor())
			{
				editor = ActiveCmntEditor;
			}

			if (editor != null)
			{
				//sync if can confirm
				this.ConfirmAndCheckEditorConetnt(editor, true);

				//hide editor
				editor.Visibility = Visibility.Hidden;
			}

			if (this.IsShowActiveInlineEditor())
			{
				SyncActiveEditorValueToText(this.InlineSTView);

				if (InlineSTView != null)
				{
					//hide editor
					InlineSTView.Visibility = Visibility.Hidden;
					// Resetting the id to 0 detaches the hidden inline editor from the text object
					// it was editing.
					this.CurrentObjInlineTextID = 0;
				}
			}
		}

		/// <summary>
		/// 委派檢查是否為相同裝置事件
		/// </summary>
		/// <param name="dragInfos">暫時記錄使用者資訊的Dictionary</param>
		/// <returns>是否為同一裝置</returns>
		public bool OnIsSameDeviceHandler(Dictionary<string, object> dragInfos)
		{
			DeviceInfoObject sourceDevice = dragInfos["DeviceInfo"] as DeviceInfoObject;

			if (DeviceInfoObject != null && sourceDevice.ID.ToString() == DeviceInfoObject.ID.ToString())
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 實作接收Model委派拖曳行為，處理Symbol Editor裝置檢查與Drop後的行為
		/// </summary>
		/// <param name="sender">事件的觸發的物件</param>
		/// <param name="e">Drag event</param>
		public void ObjHitDropHandler(object sender, DragEventArgs e)
		{
			var srcObj = e.Data.GetData("Variable");
			if (srcObj != null)
			{
				List<Variable> varList = new List<Variable>();
				Dictionary<string, object> dragInfos = (srcObj as DragDropObject).Data;

				//同一裝置檢查
				var sourceDevice = dragInfos["DeviceInfo"] as DeviceInfoObject;
				// Variables dragged from another device are rejected. The drop is marked handled
				// so the default drop processing does not run.
				if (DeviceInfoObject != null && sourceDevice.ID.ToString() != DeviceInfoObject.ID.ToString())
				{
					e.Effects = DragDropEffects.None;
					e.Handled = true;
					return;
				}

				varList = dragInfos["Variable"] as List<Variable>;

				var symbol = sender as ObjSymbolEditor;

				// Only the first dragged variable is applied. The symbol text, instance and
				// numeric id are all taken from that same variable so they stay consistent.
				symbol.Text = varList[0].Name;
				symbol.VarInstance = varList[0];
				symbol.VarID = Utilities.GuidToLong(varList[0].GlobalId);

				//handle dragging...
				SyncActiveEditorValueToText(symbol, true);
				symbol.DoValidate();
				// The effect is None even on success. The data was applied in place rather than
				// moved or copied, so the drag source must not act on it.
				e.Effects = DragDropEffects.None;
				e.Handled = true;
			}
			else
			{
				// A drop without variable data still has to clear the dragging arrows; true marks
				// it as a drag leave.
				OnHideAllDraggingArrowEvent?.Invoke(this, EventArgs.Empty, true);
			}
		}

		#endregion

		#region Symbol and Text Change Event

		/// <summary>
		/// 把現在正在編輯的值 sync 到 Text
		/// </summary>
		/// <returns>true: sync 全部文字，false: sync 部分文字。</returns>
		public bool SyncActiveEditorValueToText()
		{
			// The public overload syncs without raising the content-modified notification.
			return SyncActiveEditorValueToText(OnGetActiveEditorHandler(), false, false);
		}

		/// <summary>
		/// 把值 sync 到 Text
		/// </summary>
		/// <param name="editor">現在正在編輯的 editor 物件</param>
		/// <param name="isSyncVariable">目前 editor 的文字是否要 sync</param>
		/// <param name="isContentModified">sync 全部文字後是否通知內容已修改</param>
		/// <returns>true: sync 全部文字，false: sync 部分文字。</returns>
		private bool SyncActiveEditorValueToText(object editor, bool isSyncVariable = false, bool isContentModified = true)
		{
			// The last argument tells the sync whether the current POU is a function block.
			var isSyncAll = GraphicCanvasData.SyncActiveEditorValueToText(editor, null, isSyncVariable, GraphicCanvasData.OnTryGetFbPouByNameHandler(GraphicCanvasData.POUName));
			// Content is reported as modified only when the whole text was synced and the caller
			// asked for the notification. A partial sync never marks the content modified.
			if (isSyncAll && isContentModified)
			{
				this.OnContentModifiedByOperationHandler();
			}

			return isSyncAll;
		}

		/// <summary>
		/// Check the confirm and cancel operations of Comment
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		private void CheckCommentOperationsHandler(object sender, KeyEventArgs e)
		{
			if ((sender as IObject).ObjectType == OBJECT_TYPE.UNDEFINED_MULTILINEEDITOR)
			{
				var isInstructionEditor = sender as ObjCommonEditor;

				//Press shift+Enter
				if (e.Key == Key.Return && (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(Key.RightShift)))
				{
					RefreshEditorHeight(isInstructionEditor);
					return;
				}

				if (e.Key == Key.Return)
				{
					// confirm Editor Content
					this.ConfirmCommentEditorContent(isInstructionEditor);
					// The editors are hidden before focus moves on, so the next editor opens
					// without the confirmed one still visible.
					this.HideActiveEditors();
					OnConfirmMoveToNextEditorHandler(NextEditorDirection.Default);
					e.Handled = true;
				}
				else if (e.Key == Key.Escape)
				{
					// Escape hides the editor without confirming, which discards the edit.
					this.HideActiveCmntEditor();
					e.Handled = true;
				}
			}
		}

		#endregion

		#endregion
	}

	#endregion
}
