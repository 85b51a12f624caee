/*
 * Turns text typed into CFC editor elements into the descriptions the diagram needs.
 * GetVariableInformation resolves a variable or address expression into a CfcVariableInfo, in this
 * order: constant check, normalization and token analysis, direct address, scoped (local)
 * variable, global variable, bit suffix, then monitor capability flags. GetApiBlockInformation and
 * GetLabelInformation build CfcBlockInfo pin layouts for operator, API and compare-command blocks
 * and for labels. GetOpApiList supplies the operator names offered for the current POU type. The
 * methods share the partial class's fields, such as curPou, fbInstance, addressManager,
 * varAddressManager, variableHelper, varSubCmtManager and addressCommentManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using PelreLin.Component.Common.Utils;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Address;
using Addressing = PelreLin.DranoVel.Programming.Address.Addressing;
using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.Properties;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using Obledex.GraphicEngine.CFC;
using Obledex.GraphicEngine.CFC.UiSupport;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.GraphicObject;
using DevExpress.Mvvm.Native;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor
{
    public partial class CFCEditViewModel : DeviceDocumentPanelViewModel, IDebugFunction, IDebugable, IFindReplace,
        IBatchReplaceRegister, IObserver, IOnlineEditFunction,ISetRegisterable, IToolBoxFunction,IApiToolBoxFunction,
        ILibraryFunction,IShowToolBox,ICommandRerouter,IPouEditor,IVarEditor,IDisposable, IFindAllReference
    {
        #region Private Methods

        /// <summary>
        /// Returns null only for empty or default placeholder text, or when token analysis fails.
        /// Every other path returns a non-null info, because an unresolved expression falls back to
        /// a symbol-only info at the end. The info's SymbolName is set to the normalized
        /// expression, not to the caller's original text.
        /// </summary>
        private CfcVariableInfo GetVariableInformation(string expression)
        {
            // Counts as a constant if a literal check passes, or if the text, converted to decimal
            // display form, is a constant expression in the format the conversion reports.
            bool IsConstantFormat(string exString)
            {
                if (exString.IsConstants() || exString.IsFloatingPoint() || exString.IsString()) return true;
                var expNew = string.Empty;
                var format = DisplayFormat.Auto;
                // Both out values are overwritten here, so the initial empty string and Auto
                // format only satisfy definite assignment.
                WriteRegValueAdaptor.ConvertToNewFormat(exString, DisplayFormat.Decimal, out expNew, out format);
                if (expNew.IsConstantsExpression(format)) return true;
                return false;
            }
            // Blocks monitoring for addresses that start with PR, TR, CR or HCR. HCR needs its own
            // check because it does not start with CR. Only the scoped-variable branch applies
            // this filter; the global branch does not.
            bool IsAddressSupportMonitoring(string addr)
            {
                if (addr.StartsWith("PR") || addr.StartsWith("TR") || addr.StartsWith("CR") || addr.StartsWith("HCR")) return false;
                return true;

            }

            // Placeholder or empty text has nothing to resolve, so the caller gets null.
            if (IsDefaultVariableString(expression) || string.IsNullOrEmpty(expression))
                return null;

            VariableNameUtils analysisResult = null;
            CfcVariableInfo returnInfo = null;
            string varName = string.Empty;

            // A constant is marked verified with only a symbol name. It has no RealDev, so the
            // capability step below falls into the datatype branch and, with no datatype, disables
            // negate and set/reset.
            if (IsConstantFormat(expression))
            {
                returnInfo = new CfcVariableInfo { SymbolName = expression };
                returnInfo.IsVerification = true;
            }
            else
            {
                // The normalized name replaces expression for the rest of the method, including
                // the SymbolName written at the end.
                expression = GetNormalizeRegisterDeviceName(expression);
                // If token analysis fails, the method returns null with no symbol-only fallback,
                // unlike an unresolved name further down.
                if (!VariableNameUtils.AnalysisVariableValidToken(expression, out analysisResult)) return null;
                // A direct device address: Dev and RealDev both hold the upper-cased VariableName.
                // Bit handling or body substitution below may still rewrite them.
                if (addressManager.IsValidAddress(analysisResult.VariableName))
                {
                    var address = analysisResult.VariableName.ToUpper();
                    returnInfo = new CfcVariableInfo
                    {
                        Dev = address,
                        RealDev = address,
                    };
                    if (!string.IsNullOrEmpty(returnInfo.Dev))
                    {
                        // The comment is looked up from UnmodifiedBody passed through
                        // ModifyAddressHeader, not from the upper-cased VariableName.
                        string modifyAddr = ModifyAddressHeader(analysisResult.UnmodifiedBody);
                        returnInfo.DevComment = addressCommentManager.GetCommentByAddress(modifyAddr);
                    }
                    // Direct addresses are tagged LocalVar as well.
                    returnInfo.ExpressionDefine = ExpressionDef.LocalVar;
                    returnInfo.IsVerification = true;
                }
                else
                {
                    // Builds the scoped name from the edited FB instance's name, or from the POU
                    // name, plus NameBody. For example, NameBody "Counter" in POU "Main" gives
                    // "Main.Counter". varName is also reused at the end to choose ExpressionDefine
                    // when nothing resolves.
                    varName = string.Empty;
                    if (fbInstance != null)
                    {
                        varName = fbInstance.Name + "." + analysisResult.NameBody;
                    }
                    else
                    {
                        varName = curPou.Name + "." + analysisResult.NameBody;
                    }

                    Variable variableInfo;

                    // Local lookup comes first. The global lookup below runs only if this one did
                    // not produce an info.
                    if (returnInfo == null && variableHelper.TryGetVarByExpression(varName, out variableInfo))
                    {
                        string address;
                        BaseType type;
                        // If the variable maps to an address that supports monitoring, the info
                        // carries that address and the address's datatype. If not, the else branch
                        // uses the declared datatype instead.
                        if (varAddressManager != null && varAddressManager.TryGetVarAddressAndTypeWithSourceAndVarName(varName, out address, out type)
                            && IsAddressSupportMonitoring(address))
                        {
                            returnInfo = new CfcVariableInfo
                            {
                                SymbolName = analysisResult.VariableName,
                                SymbolComment = variableInfo.Comment ?? string.Empty,
                                Datatype = type
                            };
                            string cmt;
                            // A sub-comment found in local or global scope overrides the declared
                            // comment for the symbol.
                            if (varSubCmtManager != null && varSubCmtManager.TryGetVarSubCmtInLocalAndGlobal(curPou.GetVarWorkSheet() as LocalVarWorkSheet,
                                analysisResult.NameBody, out cmt, false, true))
                            {
                                returnInfo.SymbolComment = cmt ?? string.Empty;
                            }
                            // Dev is shown only when the address may be typed in code, but RealDev
                            // is always set. Capability checks use RealDev, so monitoring still
                            // works when Dev is empty.
                            if (addressManager.IsValidUserKeyinVarAddressInCode(address))
                            {
                                returnInfo.Dev = address;
                            }

                            returnInfo.RealDev = address;
                            returnInfo.ClassName = variableInfo.ShowVarClassString;
                            if (!string.IsNullOrEmpty(returnInfo.Dev))
                            {
                                string modifyAddr = ModifyAddressHeader(returnInfo.Dev);
                                returnInfo.DevComment = addressCommentManager.GetCommentByAddress(modifyAddr);
                            }
                            returnInfo.ExpressionDefine = ExpressionDef.LocalVar;
                            returnInfo.IsVerification = true;
                        }
                        else
                        {
                            // There is no usable address (no mapping, or a PR/TR/CR/HCR address).
                            // The info is built from the declaration alone and RealDev stays
                            // empty, so capabilities come from the datatype branch further down.
                            returnInfo = new CfcVariableInfo
                            {
                                SymbolName = variableInfo.Name,
                                Datatype = variableInfo.DataType
                            };
                            string cmt;
                            if (varSubCmtManager != null && varSubCmtManager.TryGetVarSubCmtInLocalAndGlobal(curPou.GetVarWorkSheet() as LocalVarWorkSheet,
                                analysisResult.NameBody, out cmt, false, true))
                            {
                                returnInfo.SymbolComment = cmt;
                            }
                            returnInfo.ClassName = variableInfo.ShowVarClassString;
                            if (!string.IsNullOrEmpty(returnInfo.Dev))
                            {
                                string modifyAddr = ModifyAddressHeader(returnInfo.Dev);
                                returnInfo.DevComment = addressCommentManager.GetCommentByAddress(modifyAddr);
                            }
                            returnInfo.ExpressionDefine = ExpressionDef.LocalVar;
                            returnInfo.IsVerification = true;
                        }
                    }
                    // Global fallback: looks up NameBody without any scope prefix. The address key
                    // is then the variable's worksheet name plus NameBody, for example
                    // "GlobalVars.Speed".
                    if (returnInfo == null && variableHelper.TryGetVarByExpression(analysisResult.NameBody, out variableInfo))
                    {
                        string globalName = variableInfo.VarWorkSheetName + "." + analysisResult.NameBody;
                        string address;
                        BaseType type;
                        // Unlike the local branch, no monitoring prefix filter is applied to the
                        // global address.
                        if (varAddressManager != null && varAddressManager.TryGetVarAddressAndTypeWithSourceAndVarName(globalName, out address, out type))
                        {
                            returnInfo = new CfcVariableInfo
                            {
                                SymbolName = analysisResult.VariableName,
                                SymbolComment = variableInfo.Comment ?? string.Empty,
                                Datatype = type
                            };

                            string cmt;
                            if (varSubCmtManager != null && varSubCmtManager.TryGetVarSubCmtInLocalAndGlobal(curPou.GetVarWorkSheet() as LocalVarWorkSheet,
                                analysisResult.NameBody, out cmt, false, true))
                            {
                                returnInfo.SymbolComment = cmt;
                            }

                            if (addressManager.IsValidUserKeyinVarAddressInCode(address))
                            {
                                returnInfo.Dev = address;
                            }
                            returnInfo.RealDev = address;

                            returnInfo.ClassName = variableInfo.ShowVarClassString;
                            if (!string.IsNullOrEmpty(returnInfo.Dev))
                            {
                                string modifyAddr = ModifyAddressHeader(returnInfo.Dev);
                                returnInfo.DevComment = addressCommentManager.GetCommentByAddress(modifyAddr);
                            }
                            // Global symbols are tagged GlobalVar. The rest of this block mirrors
                            // the local branch: Dev only when typable, RealDev always.
                            returnInfo.ExpressionDefine = ExpressionDef.GlobalVar;
                            returnInfo.IsVerification = true;
                        }
                        else
                        {
                            // No address mapping for the global variable, so symbol, comment and
                            // datatype come from its declaration.
                            returnInfo = new CfcVariableInfo
                            {
                                SymbolName = variableInfo.Name,
                                SymbolComment = variableInfo.Comment ?? string.Empty,
                                Datatype = variableInfo.DataType
                            };

                            string cmt;
                            if (varSubCmtManager != null && varSubCmtManager.TryGetVarSubCmtInLocalAndGlobal(curPou.GetVarWorkSheet() as LocalVarWorkSheet, analysisResult.NameBody, out cmt, false, true))
                            {
                                returnInfo.SymbolComment = cmt;
                            }

                            returnInfo.ClassName = variableInfo.ShowVarClassString;

                            if (!string.IsNullOrEmpty(returnInfo.Dev))
                            {
                                string modifyAddr = ModifyAddressHeader(returnInfo.Dev);
                                returnInfo.DevComment = addressCommentManager.GetCommentByAddress(modifyAddr);
                            }
                            returnInfo.ExpressionDefine = ExpressionDef.GlobalVar;
                            returnInfo.IsVerification = true;
                        }
                    }
                    // A bit suffix turns a word-sized symbol or address into a single BOOL bit of
                    // it.
                    if (!string.IsNullOrEmpty(analysisResult.BitNum))
                    {
                        // Bit access needs a known non-BOOL datatype. If returnInfo is null, has
                        // no datatype, or is already BOOL, the else branch replaces it with a
                        // symbol-only info.
                        if (returnInfo != null && returnInfo.Datatype != null && !returnInfo.Datatype.ToString().Equals("BOOL"))
                        {
                            int bitNum;
                            // If parsing fails, bitNum stays 0, which always passes the range
                            // check below.
                            int.TryParse(analysisResult.BitNum, out bitNum);
                            string datatypeString = returnInfo.Datatype.ToString();
                            // The bit index must fit the type width: below 16 for WORD/INT, below
                            // 32 for DWORD/DINT, below 64 for LWORD/LINT. For example, WORD with
                            // bit 16 clears the info, and the end of the method rebuilds a
                            // symbol-only one. Other types are not range-checked. Because && binds
                            // tighter than ||, the last group behaves like the first two.
                            if (((datatypeString.Equals("WORD") || datatypeString.Equals("INT")) && bitNum >= 16) ||
                                ((datatypeString.Equals("DWORD") || datatypeString.Equals("DINT")) && bitNum >= 32) ||
                                (datatypeString.Equals("LWORD") || datatypeString.Equals("LINT")) && bitNum >= 64)
                            {
                                returnInfo = null;
                            }
                            else
                            {
                                // The bit itself is BOOL, whatever the container's type was.
                                returnInfo.Datatype = new ElementaryType(ElementaryDataType.BOOL);
                                string keyDev;
                                string keyInput;
                                // If the whole unmodified body (including the bit) has its own
                                // address in local or global scope, that pair is used for
                                // substitution. Otherwise the resolved word address replaces
                                // NameBody.
                                if (varAddressManager.TryGetVarAddressInLocalAndGlobalScope(curPou.GetVarWorkSheet() as LocalVarWorkSheet, analysisResult.UnmodifiedBody, out keyDev))
                                {
                                    keyInput = analysisResult.UnmodifiedBody;
                                }
                                else
                                {
                                    keyDev = returnInfo.Dev;
                                    keyInput = analysisResult.NameBody;
                                }
                                // Without a key address, Dev and RealDev keep their earlier values
                                // and only the datatype changes.
                                if (!string.IsNullOrEmpty(keyDev))
                                {
                                    if (addressManager.IsValidUserKeyinVarAddressInCode(keyDev))
                                    {
                                        // string.Replace swaps every occurrence of keyInput in
                                        // VariableName for keyDev. The result is upper-cased, so
                                        // the address keeps the variable's bit suffix.
                                        returnInfo.Dev =
                                            analysisResult.VariableName.Replace(keyInput, keyDev).ToUpper();
                                    }

                                    returnInfo.RealDev =
                                        analysisResult.VariableName.Replace(keyInput, keyDev).ToUpper();

                                    if (!string.IsNullOrEmpty(returnInfo.Dev))
                                    {
                                        // The comment comes from the base address keyDev, not from
                                        // the composed bit address.
                                        string modifyAddr = ModifyAddressHeader(keyDev);
                                        returnInfo.DevComment = addressCommentManager.GetCommentByAddress(modifyAddr);
                                    }
                                }
                            }
                        }
                        else
                        {
                            returnInfo = new CfcVariableInfo
                            {
                                SymbolName = expression,
                            };
                        }
                    }
                    else if (returnInfo != null && !string.IsNullOrEmpty(returnInfo.RealDev))
                    {
                        string unmodifiedBody = analysisResult.UnmodifiedBody;
                        string dev = !string.IsNullOrEmpty(returnInfo.Dev) ? returnInfo.Dev : returnInfo.RealDev;
                        if (addressManager.IsValidUserKeyinVarAddressInCode(dev))
                        {
                            returnInfo.Dev = analysisResult.VariableName.Replace(unmodifiedBody, dev).ToUpper();
                        }

                        returnInfo.RealDev = analysisResult.VariableName.Replace(unmodifiedBody, dev).ToUpper();
                    }
                }
            }
            // Nothing resolved: a symbol-only info. It counts as verified only if the default
            // search logic knows the member string.
            if (returnInfo == null)
            {
                returnInfo = new CfcVariableInfo
                {
                    SymbolName = expression,
                };
                if (defaultSearchLogic.IsMemberStringExisted(expression))
                {
                    returnInfo.IsVerification = true;
                }
                // varName is only built in the non-address branch, so constants and direct
                // addresses skip this classification.
                if (!string.IsNullOrEmpty(varName))
                {
                    returnInfo.ExpressionDefine = GetExpressionDefine(varName);
                }
            }
            else
            {
                // Resolution may have stored the variable's bare name. This puts back the full
                // normalized expression the user typed.
                if (!returnInfo.SymbolName.Equals(expression))
                {
                    returnInfo.SymbolName = expression;
                }
                if (!string.IsNullOrEmpty(returnInfo.RealDev))
                {
                    Addressing addressing;
                    // Both calls write addressing. The second call's result overwrites the first,
                    // so the checks below use the addressing from the set-value check.
                    returnInfo.CanSetOnOff = CanAddressBeSetOnAndOff(returnInfo.RealDev, out addressing);
                    returnInfo.CanSetValue = CanAddressBeSetValue(returnInfo.RealDev, out addressing);
                    // Negate and set/reset are offered only for addresses that can be switched on
                    // and off but cannot take a value, that is, bit-like devices.
                    if (returnInfo.CanSetOnOff != MonitorAttribute.None)
                    {
                        returnInfo.CanSetNegate = returnInfo.CanSetValue == MonitorAttribute.None;
                        returnInfo.CanSetOrReset = returnInfo.CanSetValue == MonitorAttribute.None;
                    }
                    if (addressing != null)
                    {
                        // SizeUnit X draws a BOOL rectangle, and W or D draws the timer-style
                        // rectangle. Other units keep the default.
                        if (addressing.SizeUnit == SizeUnit.X)
                        {
                            returnInfo.DrawRectType = DrawRectangleType.Bool;
                        }
                        else if (addressing.SizeUnit == SizeUnit.W || addressing.SizeUnit == SizeUnit.D)
                        {
                            returnInfo.DrawRectType = DrawRectangleType.Timer;
                        }
                        // Decorated or bit-aggregated addresses cannot be forced on/off or
                        // written, but the negate and set/reset flags set above are left as they
                        // are.
                        if ((addressing.Decoration != null || addressing.BitsAggregation != null))
                        {
                            if (returnInfo.CanSetOnOff != MonitorAttribute.None)
                            {
                                returnInfo.CanSetOnOff = MonitorAttribute.None;
                            }
                            if (returnInfo.CanSetValue != MonitorAttribute.None)
                            {
                                returnInfo.CanSetValue = MonitorAttribute.None;
                            }
                        }
                    }
                }
                else if (returnInfo.Datatype != null && returnInfo.Datatype.ToString().Equals("BOOL"))
                {
                    returnInfo.CanSetNegate = true;
                    returnInfo.CanSetOrReset = true;
                }
                else
                {
                    returnInfo.CanSetNegate = false;
                    returnInfo.CanSetOrReset = false;
                }

                // A variable with a class string whose datatype is not a monitor type loses every
                // set capability, including any granted by its address.
                if (!string.IsNullOrEmpty(returnInfo.ClassName) && !programmingProject.IsMonitorType(returnInfo.Datatype))
                {
                    returnInfo.CanSetOnOff = MonitorAttribute.None;
                    returnInfo.CanSetValue = MonitorAttribute.None;
                    returnInfo.CanSetNegate = false;
                    returnInfo.CanSetOrReset = false;
                }

                // analysisResult is null for constants, hence the null-conditional. Expressions
                // with either EP part cannot be forced or written.
                if (!string.IsNullOrEmpty(analysisResult?.EpBitStr) || !string.IsNullOrEmpty(analysisResult?.EpWordStr))
                {
                    returnInfo.CanSetOnOff = MonitorAttribute.None;
                    returnInfo.CanSetValue = MonitorAttribute.None;
                }
            }

            return returnInfo;
        }



        /// <summary>
        /// Classifies a scoped name through IsExpressionGlobalOrLocalVar. A match with isFb false
        /// gives LocalVar, a match with isFb true gives GlobalVar, and no match gives Default.
        /// </summary>
        private ExpressionDef GetExpressionDefine(string expression)
        {
            bool isFb; Variable variableInfo;

            if (IsExpressionGlobalOrLocalVar(expression, out isFb, out variableInfo))
            {
                if (!isFb)
                {
                    return ExpressionDef.LocalVar;
                }
                return ExpressionDef.GlobalVar;
            }

            return ExpressionDef.Default;
        }



        /// <summary>
        /// Matching is case-insensitive because the name is upper-cased first. Fixed layouts are
        /// tried first (OUT/RST/INV, AND/OR, then FB_NP/FB_PN inside function blocks), then the API
        /// library, then compare commands. Anything else gives null.
        /// </summary>
        private CfcBlockInfo GetApiBlockInformation(string blockName)
        {
            blockName = blockName.ToUpper();
            if (blockName.Equals("OUT") || blockName.Equals("RST") || blockName.Equals("INV"))
            {
                bool isInvbool = false;
                // INV is built as an OUT block with a negated input pin, so the returned block
                // name is never INV.
                if (blockName.Equals("INV"))
                {
                    blockName = "OUT";
                    isInvbool = true;
                }
                //EN、二進制接腳、常數
                CfcBlockInfo blockInfo = new CfcBlockInfo
                {
                    IsCreateShownEn = false,
                    IsSupportEn = false,
                    CanEnSetVisible = false,
                    BlockName = blockName,
                    IsAutoAddVars = true,
                    VarExpDefaultFormat = VariableExpressionDefaultFormat.Symbol,
                    InstanceName = string.Empty
                };

                //Input
                CfcPinInfo pinInfo = new CfcPinInfo();
                pinInfo.PinAttr = CfcPinInfo.PinAttribute.Input;
                pinInfo.IsNegate = isInvbool;
                pinInfo.AddPinTypes(new List<BaseType>() { new ElementaryType(ElementaryDataType.BOOL) });
                blockInfo.AddPinInfo(pinInfo);
                //Output
                CfcPinInfo outputPinInfo= new CfcPinInfo();
                outputPinInfo.PinAttr = CfcPinInfo.PinAttribute.Output;
                outputPinInfo.AddPinTypes(new List<BaseType>() { new ElementaryType(ElementaryDataType.BOOL) });
                blockInfo.AddPinInfo(outputPinInfo);
                return blockInfo;
            }

            // AND/OR start with two BOOL inputs and one BOOL output. CanEditInPin lets the user
            // add BOOL inputs, never dropping below 2 and with no practical upper bound.
            if (blockName.Equals("AND") || blockName.Equals("OR"))
            {

                //EN、二進制接腳、常數
                CfcBlockInfo blockInfo = new CfcBlockInfo
                {
                    IsCreateShownEn = false,
                    IsSupportEn = false,
                    CanEnSetVisible = false,
                    BlockName = blockName,
                    IsAutoAddVars = true,
                    VarExpDefaultFormat = VariableExpressionDefaultFormat.Symbol,
                    InstanceName = string.Empty
                };
                {
                    //Input1
                    CfcPinInfo pinInfo = new CfcPinInfo();
                    pinInfo.PinAttr = CfcPinInfo.PinAttribute.Input;
                    pinInfo.AddPinTypes(new List<BaseType>() { new ElementaryType(ElementaryDataType.BOOL) });
                    blockInfo.AddPinInfo(pinInfo);
                }
                {
                    //Input2
                    CfcPinInfo pinInfo = new CfcPinInfo();
                    pinInfo.PinAttr = CfcPinInfo.PinAttribute.Input;
                    pinInfo.AddPinTypes(new List<BaseType>() { new ElementaryType(ElementaryDataType.BOOL) });
                    blockInfo.AddPinInfo(pinInfo);
                }
                {
                    //Output
                    CfcPinInfo pinInfo = new CfcPinInfo();
                    pinInfo.PinAttr = CfcPinInfo.PinAttribute.Output;
                    pinInfo.AddPinTypes(new List<BaseType>() { new ElementaryType(ElementaryDataType.BOOL) });
                    blockInfo.AddPinInfo(pinInfo);
                }
                blockInfo.CanEditInPin = new CanInpinEditInfo
                {
                    MinInPinNumber = 2,
                    MaxInPinNumber = int.MaxValue
                };
                blockInfo.CanEditInPin.InpinInfo.AddPinTypes(new List<BaseType>() { new ElementaryType(ElementaryDataType.BOOL) });
                return blockInfo;
            }
            PouType pouType = curPou.PouType;
            // FB_NP and FB_PN are built only when the current POU is a FUNCTION_BLOCK. In other
            // POUs those names fall through to the library lookups.
            if (pouType.Equals(PouType.FUNCTION_BLOCK))
            {
                if (blockName.Equals("FB_NP") || blockName.Equals("FB_PN"))
                {
                    CfcBlockInfo blockInfo = new CfcBlockInfo
                    {
                        IsCreateShownEn = false,
                        IsSupportEn = false,
                        CanEnSetVisible = false,
                        BlockName = blockName,
                        IsAutoAddVars = true,
                        VarExpDefaultFormat = VariableExpressionDefaultFormat.Symbol,
                        InstanceName = string.Empty
                    };
                    {
                        //Input1
                        CfcPinInfo pinInfo = new CfcPinInfo();
                        pinInfo.PinAttr = CfcPinInfo.PinAttribute.Input;
                        pinInfo.AddPinTypes(new List<BaseType>() { new ElementaryType(ElementaryDataType.BOOL) });
                        blockInfo.AddPinInfo(pinInfo);
                    }
                    {
                        //Input2
                        CfcPinInfo pinInfo = new CfcPinInfo();
                        pinInfo.PinAttr = CfcPinInfo.PinAttribute.Input;
                        pinInfo.AddPinTypes(new List<BaseType>() { new ElementaryType(ElementaryDataType.BOOL) });
                        blockInfo.AddPinInfo(pinInfo);
                    }
                    {
                        //Output
                        CfcPinInfo pinInfo = new CfcPinInfo();
                        pinInfo.PinAttr = CfcPinInfo.PinAttribute.Output;
                        pinInfo.AddPinTypes(new List<BaseType>() { new ElementaryType(ElementaryDataType.BOOL) });
                        blockInfo.AddPinInfo(pinInfo);
                    }
                    return blockInfo;
                }
            }

            //先確認是否為API
            int sPinCount = 0;
            string funName = string.Empty;
            List<string> formalNames = new List<string>();
            List<List<BaseType>> pinTypes = new List<List<BaseType>>();
            bool isCmpAndEqu = false;
            ProgrammingApi apifn; //non cmp api
            // The API library is checked before compare commands, and a hit is delegated entirely
            // to CreateApiBlockOnDesigner.
            if (libraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(blockName, out apifn))
            {
                return CreateApiBlockOnDesigner(apifn);
            }

            //非API 確認是否為CMP的Api
            if (libraryFunction.CompareCommandManager.TryGetCompareCommandByName(blockName, ref sPinCount, ref formalNames, ref pinTypes, ref isCmpAndEqu)
                || libraryFunction.CompareCommandManager.TryGetCompareCommandByInstruction(blockName, ref funName, ref sPinCount,
                    ref formalNames, ref pinTypes, ref isCmpAndEqu))
            {
                // Every input needs its own type list; if the declared count and the type lists
                // disagree, no block is produced.
                if (sPinCount != pinTypes.Count) return null;
                // A hit by name leaves funName empty, so the upper-cased typed name is used.
                if (string.IsNullOrEmpty(funName))
                {
                    funName = blockName;
                }
                // A compare command that IsSupportCompareCommand rejects ends at the final return
                // null.
                if (IsSupportCompareCommand(funName))
                {
                    CfcBlockInfo blockInfo = new CfcBlockInfo
                    {
                        IsCreateShownEn = false,
                        IsSupportEn = false,
                        CanEnSetVisible = false,
                        BlockName = funName,
                        IsAutoAddVars = true,
                        VarExpDefaultFormat = VariableExpressionDefaultFormat.Symbol,
                        InstanceName = string.Empty,
                    };

                    // Only the ATMR, ATMRM and ATMRH commands show an EN pin; all other compare
                    // blocks have none.
                    if (funName.Equals("ATMR") || funName.Equals("ATMRM") || funName.Equals("ATMRH"))
                    {
                        blockInfo.IsSupportEn = true;
                        blockInfo.IsCreateShownEn = true;
                    }

                    for (int index = 0; index < sPinCount; index++)
                    {
                        CfcPinInfo newPinInfo = new CfcPinInfo();
                        newPinInfo.PinAttr = CfcPinInfo.PinAttribute.Input;
                        newPinInfo.AddPinTypes(pinTypes[index]);
                        // A missing or empty formal name defaults to S plus the 1-based position,
                        // for example index 0 becomes "S1" and index 2 becomes "S3".
                        if (formalNames.Count > 0 && formalNames.Count > index && !string.IsNullOrEmpty(formalNames[index]))
                        {
                            newPinInfo.FormalParameter = formalNames[index];
                        }
                        else
                        {
                            //預設是這個
                            newPinInfo.FormalParameter = "S" + (index + 1).ToString();
                        }


                        blockInfo.AddPinInfo(newPinInfo);
                    }

                    //Out
                    CfcPinInfo outPinInfo = new CfcPinInfo();
                    outPinInfo.PinAttr = CfcPinInfo.PinAttribute.Output;
                    outPinInfo.AddPinTypes(new List<BaseType>() { new ElementaryType(ElementaryDataType.BOOL) });
                    blockInfo.AddPinInfo(outPinInfo);

                    return blockInfo;


                }
            }

            return null;
        }

        /// <summary>
        /// Treats text ending in ':' as a label, returned upper-cased with no auto-added variables,
        /// for example "loop:" becomes "LOOP:". For empty text, LastOrDefault yields '\0', so the
        /// result is null.
        /// </summary>
        private CfcBlockInfo GetLabelInformation(string labelName)
        {
            if (labelName.LastOrDefault() == ':')
            {
                return new CfcBlockInfo()
                {
                    BlockName = labelName.ToUpper(),
                    IsAutoAddVars = false
                };
            }
            return null;
        }

        /// <summary>
        /// Lists OUT, AND and OR first. RST and INV are accepted by GetApiBlockInformation but are
        /// not offered here. Compare commands are added only when the compare manager is available.
        /// </summary>
        private IEnumerable<IOpApiItem> GetOpApiList()
        {
            List<IOpApiItem> rtnList = new List<IOpApiItem>();
            rtnList.Add(new OpApiItem("OUT"));
            rtnList.Add(new OpApiItem("AND"));
            rtnList.Add(new OpApiItem("OR"));
            if (libraryFunction != null && libraryFunction.CompareCommandManager != null)
            {
                HashSet<string> cmpCommand = libraryFunction.CompareCommandManager.GetCompareCommandNameList();
                // INV is left out of the compare commands offered to the user.
                cmpCommand.Remove("INV"); //排除

                //FB不要的POU不能會放
                PouType pouType = curPou.PouType;
                // PROGRAM POUs skip compare commands of the FB category. Other POU types besides
                // FUNCTION_BLOCK get only OUT, AND and OR.
                if (pouType.Equals(PouType.PROGRAM))
                {
                    foreach (var cmd in cmpCommand)
                    {
                        if (libraryFunction.CompareCommandManager.IsFBCompareCommand(cmd)) continue; //FBCmp類別
                        if (IsSupportCompareCommand(cmd))
                        {
                            rtnList.Add(new OpApiItem(cmd));
                        }
                    }
                }
                else if ((pouType = curPou.PouType).Equals(PouType.FUNCTION_BLOCK)) //FB
                {
                    // Function blocks also get FB_NP and FB_PN, matching the FB-only branch in
                    // GetApiBlockInformation, plus every supported compare command, including the
                    // FB-category ones.
                    rtnList.Add(new OpApiItem("FB_NP"));
                    rtnList.Add(new OpApiItem("FB_PN"));
                    foreach (var cmd in cmpCommand)
                    {
                        if (IsSupportCompareCommand(cmd))
                        {
                            rtnList.Add(new OpApiItem(cmd));
                        }
                    }
                }
            }

            return rtnList;
        }
        #endregion Private Methods
    }
}
