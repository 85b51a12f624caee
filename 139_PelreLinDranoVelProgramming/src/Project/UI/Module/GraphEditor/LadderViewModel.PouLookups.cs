/*
 * Answers name, address, comment, enum and state queries from the graphic ladder editor by passing
 * them to the POU manager, the library manager and host-supplied event delegates, and moves the
 * canvas to a network and block for debug or search results. The function-block, method and
 * function parameter lookups follow one pattern: resolve the POU, read its input/in-out and output
 * variables from its local variable worksheet, build pins through InstructionUtility, then derive
 * a replace flag from the POU, PouVarsDiffManager and whether an undo action is running. Most
 * canvas-facing members reach the LadderCanvasVM through the DataContext chain of
 * LadderEditorView, so the view must already be built and bound. GotoPosition defers its work to
 * the dispatcher at Loaded priority. Before the first view load it stores the target in
 * ErrPosition, and GotoDefaultPosition replays it later.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using static PelreLin.DranoVel.Programming.Utility.Conversion.Utilities;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox, ILibraryFunction, IDisposable, IPouEditor, IVarEditor, IPreCheck, ICommandRerouter, IBookmarkBase, IFindReplace, IBatchReplaceRegister, IFindAllReference, IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages, IApiToolBoxFunction
    {
        #region Events
        /// <summary>
        /// Function Block 實例化時取得Function Block的Parameter資訊
        /// </summary>
        /// <param name="name"></param>
        /// <param name="inputs"></param>
        /// <param name="outputs"></param>
        private bool OnTryGetFbPouParametersByName(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs,out bool IsReplace,string LibraryInfo)
        {
            // Starts false. It stays false when the lookup fails, unless the undo branch below
            // changes it.
            bool isReplaceTemp = false;

            POU fbPouTemp;
            // When a library name is given, the lookup name is prefixed with that library's
            // namespace. For example, a library whose NameSpace is "NS" turns "TON" into "NS.TON".
            // Only the first library with that name is used, and an unknown library leaves the
            // name unchanged. The qualified name is also the one passed on to
            // GetFBBlockParameters.
            if(!string.IsNullOrEmpty(LibraryInfo))
            {
                var libraryObjs = LibraryFunction.LibraryManager.Libraries.Where(l => l.Name == LibraryInfo);
                if(libraryObjs!=null && libraryObjs.Any())
                {
                    name = libraryObjs.First().NameSpace + "." + name;
                }
            }
            // The graphic-lang handler resolves the name to a function-block POU, and its result
            // decides whether pins are built and what this method returns.
            bool result = OnGraphicLangTryGetFbPouByNameHandler(name, out fbPouTemp);
       
            if (result)
            {
                // The namespace reaches the pin builder only when the device type and series
                // support namespaces; otherwise an empty string is passed.
                string nameSpace = DeviceOption.IsSupportNameSpace(productType, deviceInfoObject?.ProductSeries) ? fbPouTemp.NameSpace : "";

                var varWorkSheet = fbPouTemp.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                // In-out variables go into the input list, so they appear on the input side of the
                // block.
                var inputList = varWorkSheet.GetInputAndInOutVariables().ToList();
                var outputList = varWorkSheet.GetOutputVariables().ToList();
                // Fills the caller's inputs and outputs lists by reference. When the lookup fails
                // they are left as the caller passed them.
                InstructionUtility.GetFBBlockParameters(name, inputList, outputList, ref inputs, ref outputs, nameSpace);
                // Starts from the POU's own replace flag; the block below may override it.
                isReplaceTemp = fbPouTemp.IsReplace;
            }

            // For a POU not flagged IsReplace, the flag is recomputed only when IsFbInstance is
            // false: an unmodified POU in PouVarsDiffManager yields true and a modified one yields
            // false. When IsFbInstance is true it keeps the POU's false value.
            if (fbPouTemp != null && !fbPouTemp.IsReplace)
            {
                if (fbPouTemp != null && !IsFbInstance)
                {
                    isReplaceTemp = !PouVarsDiffManager.IsModified(fbPouTemp.Name);
                }
            }
            else
            {
                //復原中禁止判斷為被替換Pou
                if (undoableActionManager.ActionIsExecuting)
                {
                    // Reached when the POU is null or flagged IsReplace. For example, IsReplace
                    // true gives false while an undo executes, but stays true otherwise.
                    isReplaceTemp = false;
                }
            }

            // The out flag is assigned on every path, including a failed lookup.
            IsReplace = isReplaceTemp;
            return result;
        }

        /// <summary>
        /// Works like the function-block lookup but for a method, with no library qualification.
        /// The Method is cast to POU to read its namespace, worksheet, return type and replace
        /// flag.
        /// </summary>
        private bool OnTryGetFbMethodParametersByName(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace)
        {
            bool isReplaceTemp = false;

            Method fbMethodTemp;
            bool result = OnGraphicLangTryGetFbMethodByNameHandler(name, out fbMethodTemp);
            if (result)
            {
                string nameSpace = DeviceOption.IsSupportNameSpace(productType, deviceInfoObject?.ProductSeries) ? ((POU)fbMethodTemp).NameSpace : "";

                var varWorkSheet = ((POU)fbMethodTemp).PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                var inputList = varWorkSheet.GetInputAndInOutVariables().ToList();
                var outputList = varWorkSheet.GetOutputVariables().ToList();
                // A synthetic local variable named after the method and typed with its ReturnType
                // stands for the return value.
                Variable retValue = new Variable(name, ((POU)fbMethodTemp).ReturnType, VarScope.Local);
                // Inserting at index 0 makes the return value the first output pin, ahead of the
                // declared outputs.
                outputList.Insert(0, retValue);
                InstructionUtility.GetFBBlockParameters(name, inputList, outputList, ref inputs, ref outputs, nameSpace);
                isReplaceTemp = ((POU)fbMethodTemp).IsReplace;
            }

            // Same replace rules as the function-block lookup, applied to the method viewed as a
            // POU.
            if (fbMethodTemp != null && !((POU)fbMethodTemp).IsReplace)
            {
                if (fbMethodTemp != null && !IsFbInstance)
                {
                    isReplaceTemp = !PouVarsDiffManager.IsModified(((POU)fbMethodTemp).Name);
                }
            }
            else
            {
                //復原中禁止判斷為被替換Pou
                if (undoableActionManager.ActionIsExecuting)
                {
                    isReplaceTemp = false;
                }
            }

            IsReplace = isReplaceTemp;
            return result;
        }

        /// <summary>
        /// Function實例化時取得Function的Parameter資訊
        /// </summary>
        /// <param name="name"></param>
        /// <param name="inputs"></param>
        /// <param name="outputs"></param>
        private bool OnTryGetFunctionPouParametersByName(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace)
        {

            // Function variant of the parameter lookup. Like the method lookup, it adds the return
            // value as the first output and applies the same replace rules.
            bool isReplaceTemp = false;

            POU fctPouTemp;
            bool result = OnGraphicLangTryGetFunctionPouByNameHandler(name, out fctPouTemp);

            if (result)
            {
                string nameSpace = DeviceOption.IsSupportNameSpace(productType, deviceInfoObject?.ProductSeries) ? fctPouTemp.NameSpace : "";

                var varWorkSheet = fctPouTemp.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                var inputList = varWorkSheet.GetInputAndInOutVariables().ToList();
                var outputList = varWorkSheet.GetOutputVariables().ToList();

                // For a function "F" with outputs [a, b], the output list becomes [F, a, b] before
                // pins are built.
                Variable retValue = new Variable(name, fctPouTemp.ReturnType, VarScope.Local);
                outputList.Insert(0, retValue);

                InstructionUtility.GetFBBlockParameters(name, inputList, outputList, ref inputs, ref outputs, nameSpace);
                isReplaceTemp = fctPouTemp.IsReplace;
            }


            // Recomputes the flag from the diff manager only for a POU not flagged IsReplace and
            // only when IsFbInstance is false; otherwise the undo check can only clear it.
            if (fctPouTemp != null && !fctPouTemp.IsReplace)
            {
                if (fctPouTemp != null && !IsFbInstance)
                {
                    isReplaceTemp = !PouVarsDiffManager.IsModified(fctPouTemp.Name);
                }
            }
            else
            {
                //復原中禁止判斷為被替換Pou
                if (undoableActionManager.ActionIsExecuting)
                {
                    isReplaceTemp = false;
                }
            }

            IsReplace = isReplaceTemp;
            return result;
        }

        /// <summary>
        /// 判斷此Project是否為Program
        /// </summary>
        private bool OnIsProgramHandler()
        {
            // True only for PouType.PROGRAM; function blocks and functions give false.
            return POUType == PouType.PROGRAM;
        }

        /// <summary>
        /// 判斷此Project是否為Function Block
        /// </summary>
        private bool OnIsFunctionBlockHandler()
        {
            return POUType == PouType.FUNCTION_BLOCK;
        }

        /// <summary>
        /// 檢查FB是否有增值過
        /// </summary>
        /// <param name="name">FB名稱</param>
        /// <param name="isFBinstanceExist">是否FB被實例化</param>
        private bool OnIsFunctionBlockInstanceExistHandler(string name, ref bool isFBinstanceExist)
        {
            // Returns true only when a function-block POU is found. A function found by the second
            // lookup sets isFBinstanceExist to false but still returns false. When neither lookup
            // succeeds, the ref flag is left untouched.
            bool result = false;
            POU fbPouTemp;
            if (OnGraphicLangTryGetFbPouByNameHandler(name, out fbPouTemp))
            {
                //判斷若為SFC不進行instance檢查
                if (fbPouTemp.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    // A function block written in SFC reports no instance, so it skips the
                    // instance check.
                    isFBinstanceExist = false;
                }
                else
                {
                    isFBinstanceExist = true;
                }

                result = true;
            }
            else if (OnGraphicLangTryGetFunctionPouByNameHandler(name, out fbPouTemp))
            {
                isFBinstanceExist = false;
            }
            return result;
        }

        /// <summary>
        /// 判斷FB是否存在
        /// </summary>
        /// <param name="name">名稱</param>
        private bool OnTryGetFbPouByName(string name)
        {
            POU fbPouTemp;
            // Existence check only; the resolved POU is discarded.
            return OnGraphicLangTryGetFbPouByNameHandler(name, out fbPouTemp);
        }

        private bool OnIsSFCPouCheckByName(string name)
        {
            POU pou;
            bool IsSFCPou = false;
            // Queries pouManager directly rather than the graphic-lang handler, so any POU type
            // found by name is checked. A missing POU gives false.
            pouManager.TryGetPouByName(name, out pou);
            if (pou!=null)
            {
                // Compares the language's enum name as text, so only the value named exactly "SFC"
                // matches.
                IsSFCPou = pou.CodeLanguage.ToString().Equals("SFC");
            }
            return IsSFCPou;
        }

        private bool OnTryGetFbPouAttrByName(string fbName, out bool isDeltaLib)
        {
            // The out flag is false unless the function-block lookup succeeds, in which case it
            // copies the POU's IsDeltaLib.
            isDeltaLib = false;

            POU fbPou;
            bool success = OnGraphicLangTryGetFbPouByNameHandler(fbName, out fbPou);
            if (success)
                isDeltaLib = fbPou.IsDeltaLib;

            return success;
        }

        private bool OnTryGetPlcStates(out bool isRun)
        {
            // Always succeeds; isRun mirrors the current IsRun property.
            isRun = IsRun;
            return true;
        }

        /// <summary>
        /// 取得FB的Pin變數
        /// </summary>
        /// <param name="name">FB名稱</param>
        /// <param name="pinName">Pin名稱</param>
        private Variable OnTryGetFbPouPinByName(string name, string pinName)
        {
            POU fbPou;
            // Returns whatever TryGetVariableByName puts out for the pin name, or null when the
            // function block itself is not found.
            if (OnGraphicLangTryGetFbPouByNameHandler(name, out fbPou))
            {
                Variable tempVar = null;
                fbPou.TryGetVariableByName(pinName, out tempVar);
                return tempVar;
            }
            return null;
        }

        private bool OnTryGetFunctionPouByName(string name)
        {
            POU fctPouTemp;
            return OnGraphicLangTryGetFunctionPouByNameHandler(name, out fctPouTemp);
        }

        private Variable OnTryGetFunctionPouPinByName(string name, string pinName)
        {
            POU fbPou;
            // Same as the function-block pin lookup but resolves the name through the function
            // handler.
            if (OnGraphicLangTryGetFunctionPouByNameHandler(name, out fbPou))
            {
                Variable tempVar = null;
                fbPou.TryGetVariableByName(pinName, out tempVar);
                return tempVar;
            }
            return null;
        }


        //GetFbPouName
        private bool OnTryGetFbPouName(string input, out string FBname)
        {
            POU pou;
            bool success = OnGraphicLangTryGetFbPouByNameHandler(input, out pou);
            // The out name is empty whenever the lookup fails.
            FBname = string.Empty;
            if (success)
            {
                // With namespace support the POU's FullName is returned, otherwise its plain Name.
                // Device type and series come from deviceInfoObject here rather than from the
                // productType field.
                FBname = DeviceOption.IsSupportNameSpace(deviceInfoObject.ProductType, deviceInfoObject.ProductSeries) ? pou.FullName : pou.Name;
            }

            return success;
        }

        //GetFctPouName
        private bool OnTryGetFunctionPouName(string input, out string FunctionName)
        {
            POU pou;
            bool success = OnGraphicLangTryGetFunctionPouByNameHandler(input, out pou);
            FunctionName = string.Empty;
            if (success)
            {
                // Same naming rule as the function-block version: FullName when namespaces are
                // supported, plain Name otherwise.
                FunctionName = DeviceOption.IsSupportNameSpace(deviceInfoObject.ProductType, deviceInfoObject.ProductSeries) ? pou.FullName : pou.Name;
            }

            return success;
        }

        private bool OnTryGetMethodByGlobalId(object guid, out Method method)
        {
            // The out method stays null on every failing path.
            method = null;

            // The object may be a library item rather than an id. The POU is then taken from
            // either of the two library item types and accepted only when its PouType is METHOD.
            if (guid is PLCLibraryItem)
            {
                var PLC_Pou = (guid as ProgrammingSyvoNiaPouItem)?.Pou;
                if (PLC_Pou == null)
                    PLC_Pou = (guid as ProgrammingUserDefinedLibraryPouItem)?.Pou;

                if (PLC_Pou != null && PLC_Pou.PouType == PouType.METHOD)
                {
                    method = PLC_Pou as Method;
                    return true;
                }
            }
            else
            {
                // Any other object is treated as a global id and searched in the methods of every
                // function-block POU; a null list gives false.
                IEnumerable<POU> FBList = pouManager?.GetFbPouList();
                if (FBList == null)
                    return false;

                foreach (var pou in FBList)
                {
                    // Null POUs and POUs without a MethodManager are skipped, because the
                    // null-conditional call yields null for them.
                    if (pou == null)
                        continue;

                    var temp = pou.MethodManager?.IsMethodExist(guid);
                    if (temp == null || temp == false)
                        continue;

                    // The first function block that reports the id decides the result; later
                    // function blocks are not searched.
                    return pou.MethodManager.TryGetMethodByGlobalId(guid, out method);
                }
            }

            return false;
        }

        private bool OnIsMethodExist(object guid)
        {
            // Existence means the global-id lookup succeeds; the found method is discarded.
            Method method = null;
            return OnTryGetMethodByGlobalId(guid, out method);
        }
        #endregion
        #region Delegate
        #region For Tag

        /// <summary>
        /// 取得監看的類型
        /// </summary>
        /// <param name="varName">監看變數名稱</param>
        /// <param name="address">監看的內建編號</param>
        /// <returns>若回傳的內建編號為FFFF,FA00~FAFF則為UD變數的UD Index否則為內建編號</returns>
        public bool OnTryGetVarAddressInLocalAndGlobalScope(string varName, ref string address)
        {
            // Returns false and leaves address unchanged when no handler is subscribed or both
            // lookups fail.
            bool isSuccess = false;
            if (OnGraphicLangTryGetVarAddressInLocalAndGlobalScopeEvent != null)
            {
                string addressTemp;
                {
                    // First tries the bare name against the local worksheet and global scope.
                    isSuccess = OnGraphicLangTryGetVarAddressInLocalAndGlobalScopeEvent(localVarWorkSheet, varName, out addressTemp, true);
                    // Constants are not retried. Other names are qualified by POU kind and looked
                    // up again. For example, variable "x" in program "Main" becomes "Main.x", and
                    // in a function block it gets FBInstancePrefix instead.
                    if (!isSuccess && !IsConstants(varName))
                    {
                        // Other POU types keep the name unchanged, so the second lookup repeats
                        // the first.
                        switch (POUType)
                        {
                            case PouType.PROGRAM:
                                varName = POUName + "." + varName;
                                break;
                            case PouType.FUNCTION_BLOCK:
                                varName = FBInstancePrefix + "." + varName;
                                break;
                            case PouType.FUNCTION:
                                varName = POUName + "." + varName;
                                break;
                        }

                        isSuccess = OnGraphicLangTryGetVarAddressInLocalAndGlobalScopeEvent(localVarWorkSheet, varName, out addressTemp, true);
                    }
                    if (isSuccess)
                    {
                        // The caller's address is overwritten only on success.
                        address = addressTemp;
                    }
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// 取得監看的類型
        /// </summary>
        /// <param name="varName">監看變數名稱</param>
        /// <param name="address">監看的內建編號</param>
        /// <param name="dataType">監看的變數類型</param>
        /// <returns></returns>
        public bool OnTryGetVarAddressTypeInLocalAndGlobalScope(string varName, ref string address, ref BaseType dataType)
        {
            bool isSuccess = false;
            if (OnGraphicLangTryGetVarAddressTypeInLocalAndGlobalScopeEvent != null)
            {
                string addressTemp;
                BaseType dataTypeTemp;

                // A single lookup with no qualified retry; address and dataType are written only
                // on success.
                isSuccess = OnGraphicLangTryGetVarAddressTypeInLocalAndGlobalScopeEvent(localVarWorkSheet, varName, out addressTemp, out dataTypeTemp, true);
                if (isSuccess)
                {
                    address = addressTemp;
                    dataType = dataTypeTemp;
                }
            }

            return isSuccess;
        }
        /// <summary>
        /// 透過位址取得欲監看的變數
        /// </summary>
        /// <param name="address">物件的位址</param>
        /// <param name="variable">回傳的變數</param>
        public bool OnTryGetVarInstanceInLocalAndGlobalByAddressHandler(string address, ref Variable variable)
        {
            bool isSuccess = false;
            if (OnGraphicLangTryGetVarInLocalAndGlobalByAddressEvent != null)
            {
                Variable variableTemp;
                isSuccess = OnGraphicLangTryGetVarInLocalAndGlobalByAddressEvent(localVarWorkSheet, address, out variableTemp);
                // The ref variable receives the handler's out value even when the lookup fails.
                // Without a handler it is left untouched.
                variable = variableTemp;
            }

            return isSuccess;
        }

        public bool OnTryGetVarInLocalAndGlobalByAddressHandler(string address, ref string varName)
        {
            bool isSuccess = false;
            // A null address is turned into an empty string before it reaches the converter
            // handler.
            if (address == null)
                address = string.Empty;

            if (OnGraphicLangTryGetVarConverterEvent != null)
            {
                string variableTemp;
                isSuccess = OnGraphicLangTryGetVarConverterEvent(localVarWorkSheet, address, out variableTemp);
                if (isSuccess)
                {
                    // The variable name is written back only on success.
                    varName = variableTemp;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 藉由控制自變數的位址取得自變數註解
        /// </summary>
        /// <param name="address">自變數的位址</param>
        /// <returns>回傳為自變數的註釋</returns>
        public string OnGraphicLangTryGetCommentByAddressHandler(string address)
        {
            if (OnGraphicLangTryGetCommentByAddressEvent != null)
            {
                // Without a subscriber the comment is an empty string, never null from this
                // method.
                return OnGraphicLangTryGetCommentByAddressEvent(address);
            }
            return string.Empty;
        }
        /// <summary>
        /// 位址是否為自變數編號
        /// </summary>
        public bool OnGraphicLangIsValidUserKeyinVarAddressHandler(string addressString)
        {
            // Like the other forwarders below, this returns false when no handler is attached.
            return OnGraphicLangIsValidUserKeyinVarAddressEvent != null ? OnGraphicLangIsValidUserKeyinVarAddressEvent(addressString) : false;
        }

        /// <summary>
        /// 位址是否為可監看的
        /// 一般暫存器或是D或是自訂型別之成員
        /// </summary>
        public bool OnGraphicLangIsMonitorableAddressHandler(string addressString)
        {
            bool result = false;
            var dataType = string.Empty;
            // The first branch needs three things: the UD-variable monitor tool, a successful
            // scope lookup whose returned string (held in dataType) is non-empty, and that string
            // not being floating point per Model.Utilities.IsFloatingPoint.
            if (Option.OnIsToolExisted(LDToolPattern.MONITOR_UD_VARIABLE) && OnTryGetVarAddressInLocalAndGlobalScope(addressString, ref dataType)
                && !string.IsNullOrEmpty(dataType) && !PelreLin.DranoVel.Programming.Model.Utilities.IsFloatingPoint(dataType))//如果address是Local常數 則dataType會為空
            {
                result = true;
            }
            else if (OnGraphicLangIsMonitorableAddressEvent != null)
            {
                // Otherwise the host event decides. With no subscriber the result stays false.
                result = OnGraphicLangIsMonitorableAddressEvent(addressString);
            }

            return result;
        }
        /// <summary>
        /// 類型是否為可監看的
        /// </summary>
        public bool OnGraphicLangIsMonitorableTypeHandler(BaseType type)
        {
            // False when there is no programming project.
            return programmingProject?.IsMonitorType(type) ?? false;
        }

        /// <summary>
        /// 藉由自變數的位址判斷是否可以強制運作Bit元素
        /// </summary>
        public bool OnGraphicLangCanAddressBeForceOnAndOffHandler(string addressString)
        {
            return OnGraphicLangCanAddressBeForceOnAndOffEvent != null ? OnGraphicLangCanAddressBeForceOnAndOffEvent(addressString) : false;
        }

        /// <summary>
        /// 藉由自變數的位址判斷是否可以強制運作trigger元素
        /// </summary>
        public bool OnGraphicLangCanAddressBeTriggerHandler(string addressString)
        {
            return (OnGraphicLangCanAddressBeTriggerEvent != null) ? OnGraphicLangCanAddressBeTriggerEvent(addressString) : false;
        }

        private bool OnGraphicLangIsValidDataTypeAddressHandler(BaseType dataType, string address)
        {
            // Passes null as the third argument; false when no handler is attached.
            return OnGraphicLangIsValidDataTypeAddressEvent?.Invoke(dataType, address, null) ?? false;
        }

        /// <summary>
        /// 判斷自變數是否可以輸入註釋
        /// </summary>
        /// <param name="address">自變數的位址</param>
        /// <param name="isCanEdit">是否可以編輯</param>
        /// <returns>是否可以輸入註釋</returns>
        public bool OnGraphicLangIsCommentAvailableHandler(string address, ref bool isCanEdit)
        {
            // isCanEdit is set only by the handler. Without one it keeps the caller's value and
            // the result is false.
            return OnGraphicLangIsCommentAvailableEvent != null ? OnGraphicLangIsCommentAvailableEvent(address, ref isCanEdit) : false;
        }

        /// <summary>
        /// 依據address設定註解
        /// </summary>
        public void OnGraphicLangTrySetCommentHandler(string address, string comment)
        {
            if (OnGraphicLangTrySetCommentEvent != null)
            {
                OnGraphicLangTrySetCommentEvent(address, comment);
            }
        }
        /// <summary>
        /// 藉由常數值取得列舉
        /// </summary>
        /// <param name="typeName">列舉型別名稱(不存在)</param>
        /// <param name="enumValue">常數值</param>
        /// <param name="enumType">列舉名稱</param>
        /// <returns>True 存在; False 不存在</returns>
        public bool OnGraphicLangGetEnumDefinedHandler(string typeName, int enumValue, ref string enumType)
        {
            // enumType is written only by the handler; without one the result is false and the ref
            // value is unchanged.
            return OnGraphicLangGetEnumDefinedEvent != null ? OnGraphicLangGetEnumDefinedEvent(typeName, enumValue, ref enumType) : false;
        }
        /// <summary>
        /// 藉由列舉型別名稱取得常數值
        /// </summary>
        /// <param name="typeName">列舉型別名稱(不存在)</param>
        /// <param name="enumType">列舉名稱</param>
        /// <param name="enumValue">常數值</param>
        /// <returns>True 存在; False 不存在</returns>
        public bool OnGraphicLangGetEnumValueHandler(string typeName, string enumType, ref int enumValue)
        {
            // enumValue is written only by the handler; without one the result is false.
            return OnGraphicLangGetEnumValueEvent != null ? OnGraphicLangGetEnumValueEvent(typeName, enumType, ref enumValue) : false;
        }
        /// <summary>
        /// 判斷列舉是否存在
        /// </summary>
        /// <param name="typeName">列舉型別名稱(不存在)</param>
        /// <param name="enumType">列舉名稱</param>
        /// <returns>True 存在; False 不存在</returns>
        public bool OnGraphicLangIsEnumDefinedHandler(string typeName, string enumType)
        {
            return OnGraphicLangIsEnumDefinedEvent != null ? OnGraphicLangIsEnumDefinedEvent(typeName, enumType) : false;
        }

        public bool IsOnToolbarEditor()
        {
            var view = LadderEditorView as UserControl;
            // Delegates to the editor view, which must be a LadderEditorView.
            return (view as LadderEditorView).IsOnToolbarEditor();
        }

        public bool IsOnActiveEditorMode()
        {
            // Walks from the editor view's DataContext (LadderEditorVM) to its canvas view, then
            // to that view's LadderCanvasVM, which answers the question.
            var monitor_view = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            return ((monitor_view.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM).IsOnActiveEditorMode();
        }
        #endregion
        #endregion
        
        #region ReadOnly
        public bool IsReadOnlyMode()
        {
            // Read-only in every online mode except MODE_MONITOR and EXECUTING. For example,
            // MODE_MONITOR returns false and any other mode returns true.
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR || OnlineMode == ProgrammingDef.ONLINE_MODE.EXECUTING)
                return false;

            return true;
        }
        #endregion

        #region Debug
        /// <summary>
        /// Holds the Program name last passed to GotoPosition. GotoPosition compares it with the
        /// next call to decide whether the canvas activates its editor. It starts as null, not
        /// empty.
        /// </summary>
        private string RecordPreviousProgram { get; set; }
        public void GotoDefaultPosition()
        {
            if (IsRunGotoposition && ErrPosition != null)
            {
                int startLocation = ErrPosition.StartLocation == null ? 0 : (int)ErrPosition.StartLocation;
                GotoPosition(ErrPosition.MainLocation, ErrPosition.SubLocation, startLocation, ErrPosition.TextOffset, ErrPosition.TextLength, ErrPosition.SourceName, isJumpToBreakPoint: ErrPosition.IsJumpToBreakPoint);
            }
        }

        private bool OnIsFirstViewLoadedHandler()
        {
            // No subscriber counts as "not yet loaded", so GotoPosition stores its target instead
            // of moving.
            if (OnIsFirstViewLoadedEvent == null)
            {
                return false;
            }

            return OnIsFirstViewLoadedEvent();
        }

        public string GetPosDescriptionByProgramLocation(long networkIndex, Guid blockID, ref string displayName)
        {
            // Network 0 with an empty block id means there is no target, so it yields an empty
            // description.
            if (networkIndex == 0)
            {
                if (blockID.Equals(default(Guid)))
                {
                    return "";
                }
            }
            var monitor_view = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var vm = (monitor_view.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;

            if (!vm.CanGoToPosition(networkIndex))
            {
                return "";
            }
            // The network is found by index and the block by a long id converted from the Guid
            // through GuidToLong.
            var networkData = vm.GraphicCanvasModel().FindNetworkByIndex((int)networkIndex) as NetworkCanvasData;
            var uintID = PelreLin.DranoVel.Programming.Model.Utilities.GuidToLong(blockID);
            var blockData = networkData.FindBlockByUUID(uintID) as BlockCanvasData;

            ObjectTextBase displayNameObj;
            Guid pinId = Guid.Empty;
            double time = 0;
            Guid foundPinId;
            double MeasureTime = 0;
            // Searches for the text object matching the block id with an empty pin id; the measure
            // and time values are only scratch inputs.
            displayNameObj = networkData.FindBlockObjectByGUID(blockID, pinId, ref MeasureTime, ref time, out foundPinId) as ObjectTextBase;

            if (displayNameObj != null)
            {
                // displayName is written only when a text object is found; otherwise it keeps the
                // caller's value.
                displayName = displayNameObj.Text;
            }
            
            // The description returned is the network's name for the block.
            return networkData.GetBlockName(blockData);
        }


        /// <summary>
        /// GotoPosition
        /// </summary>
        /// <param name="networkIndex"></param>
        /// <param name="blockID"></param>
        /// <param name="txtLine"></param>
        /// <param name="txtOffset"></param>
        /// <param name="txtLength"></param>
        /// <param name="Program"></param>
        /// <param name="isJumpToBreakPoint"></param>
        /// <param name="pinID">point(port name) id</param>
        public void GotoPosition(long networkIndex, Guid blockID, int txtLine = -1, int txtOffset = 0, int txtLength = 0, string Program = "", bool isJumpToBreakPoint = false, Guid pinID = new Guid())
        {
            //程式開啟時Network Index = 0, guid datagrid欄位值為 00000000
            if (networkIndex == 0)
            {
                if (blockID.Equals(default(Guid)))
                {
                    return;
                }
            }
            // Resolves the canvas view model through the same DataContext chain as the other
            // canvas-facing members.
            var monitor_view = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var vm = (monitor_view.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;

            // Targets the canvas cannot reach are ignored before any focus or navigation is
            // queued.
            if (! vm.CanGoToPosition(networkIndex))
            {
                return;
            }

            //讓Editor Focus在畫面上，但這可能會改變畫面視角
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => 
            { vm?.OnFocus();
            }));
            // The focus request above is queued first, so it runs even when the target is only
            // stored. Before the first view load the target is kept in ErrPosition with a null sub
            // location, and GotoDefaultPosition replays it.
            if (!OnIsFirstViewLoadedHandler())
            {
                this.ErrPosition = new PelreLin.DranoVel.Programming.Utility.Debug.ProgramLocation(Program, null, (int)networkIndex, blockID);
                this.ErrPosition.StartLocation = txtLine;
                this.ErrPosition.TextOffset = txtOffset;
                this.ErrPosition.TextLength = txtLength;
                this.ErrPosition.IsJumpToBreakPoint = isJumpToBreakPoint;
                return;
            }

            // Flag selection and navigation run later at Loaded priority, after pending layout.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                // An empty Program skips the flag logic, so ActiveEditorFlag keeps whatever value
                // it already had.
                if (Program.ToString() != "")
                {
                // Targeting the same block turns the active editor off and another block turns it
                // on. The program comparison below can override this.
                if (vm.IsTheSameBlock((int)networkIndex, blockID, pinID))
                {
                    vm.ActiveEditorFlag = false;
                }
                else
                {
                    vm.ActiveEditorFlag = true;
                }

                    // The block-based flag survives only when the recorded name is empty. A
                    // changed program forces true and records the name, and the same program
                    // forces false. For example, "A" followed by "A" gives false, and "A" followed
                    // by "B" gives true.
                    if (RecordPreviousProgram == string.Empty)
                {
                    RecordPreviousProgram = Program.ToString();
                }
                    else if (RecordPreviousProgram != Program.ToString())
                {
                    vm.ActiveEditorFlag = true;
                    RecordPreviousProgram = Program.ToString();
                }
                    else
                    {
                        vm.ActiveEditorFlag = false;
                    }
                }

            // The network index is narrowed to int for the canvas, which receives the text range,
            // breakpoint flag and pin id.
            vm.GotoPosition((int)networkIndex, blockID, txtLine, txtOffset, txtLength, isJumpToBreakPoint, pinID);
            }));
        }

        /// <summary>
        /// 設定 GotoPosition 時 是否進入GotoPosition流程
        /// </summary>
        /// <param name="isGotoPosition"></param>
        public void SetGotoPositionFlag(bool isGotoPosition, HandlerSource GotoSource=HandlerSource.None)
        {
            var monitor_view = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var vm = (monitor_view.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;

            // The flag is set on the canvas view model without any condition.
            vm.IsGotoPosition = isGotoPosition;
            // The source is copied only when it is not None, an active editor exists and the
            // canvas reports it is online.
            if (GotoSource != HandlerSource.None && vm.ActiveEditor != null && vm.OnIsOnlineHandler())
            {
                vm.ActiveEditor.GotoSource = GotoSource;
            }
        }

        #endregion

        #region IProject
        private void InlineSTView_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records which child view has focus and closes any open canvas context menu.
            FocusView = sender;
            var monitor_view = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var vm = (monitor_view.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
            vm.OnClearContextMenu();
        }

        private void VariableTableView_GotFocus(object sender, RoutedEventArgs e)
        {
            FocusView = sender;
            var monitor_view = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var vm = (monitor_view.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
            vm.OnClearContextMenu();

            // Focusing the variable table also hides a visible inline editor, clearing its current
            // text id to 0 first.
            if (vm.IsShowActiveInlineEditor())
            {
                vm.CurrentObjInlineTextID = 0;
                vm.HideActiveInlineEditor();
            }
        }

        private void LadderEditorView_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only records focus; the canvas state is not touched.
            FocusView = sender;
        }
        #endregion

        #region ISearchReplace
        public bool FindCurrentBlockInfo(ref long blockID, ref HIT_TYPE hitType)
        {
            var monitor_view = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var vm = (monitor_view.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
            // Delegates to the canvas view model, which fills blockID and hitType by reference.
            return vm.FindCurrentBlockInfo(ref blockID, ref hitType);
        }
        /// <summary>
        /// 請不要複製使用，此方法與FindCurrentBlockInfo是有差別的上手前先仔細研究程式碼
        /// </summary>
        /// <param name="blockID"></param>
        /// <param name="hitType"></param>
        /// <param name="networkID"></param>
        /// <returns></returns>
        public bool TryFindCurrentBlockInfo(out long blockID, out HIT_TYPE hitType,out long networkID)
        {
            var monitor_view = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            // Reaches the canvas view model through a UserControl cast, and returns the network id
            // as well as the block and hit type.
            var vm = (monitor_view.LadderCanvasView as UserControl)?.DataContext as LadderCanvasVM;
            return vm.TryFindCurrentBlockInfo(out blockID, out hitType, out networkID);
        }


        public bool FindLastBlockInfo(ref long blockID, ref HIT_TYPE hitType)
        {
            var monitor_view = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var vm = (monitor_view.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
            // Delegates to the canvas view model for the last block instead of the current one.
            return vm.FindLastBlockInfo(ref blockID, ref hitType);
        }
        #endregion

        #region Method
        public void ToggleProgrammingEditMode()
        {
            var monitor_view = (LadderEditorView as FrameworkElement).DataContext as LadderEditorVM;
            // Resolves the editor view model through a FrameworkElement cast and lets it switch
            // the editing mode.
            monitor_view.OnToggleProgrammingEditMode();
        }

        public void RaiseOnDisposeEvent()
        {
            // Does nothing when no handler is attached.
            OnDisposedEvent?.Invoke();
        }
        public void ChangeContactOrCoilType(long blockID, long networkID, HIT_TYPE hitType, KeyConverter keyConverter, KeyEventArgs e)
        {
            var monitor_view = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var vm = (monitor_view.LadderCanvasView as UserControl)?.DataContext as LadderCanvasVM;

            #region Contact類型轉換
            // Contacts are converted with the key converter and key event, coils with the key
            // event only; any other hit type is ignored.
            if (hitType == HIT_TYPE.CONTACT_ID)
            {
                ChangeContactType(blockID, networkID, keyConverter, e, vm);
            }
            #endregion
            #region Coil類型切換
            else if (hitType == HIT_TYPE.HIT_COIL)
            {
                ChangeCoilType(blockID, networkID, e, vm);
            }
            #endregion
        }
        #endregion
    }
}
