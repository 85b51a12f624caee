/*
 * Answers the ladder editor's queries against the project model: variables, POUs, data types,
 * addresses, library details, POU pasting and a high-speed counter dialog. Most methods forward to
 * the ProgrammingProject, VarAddressManager, KeyWordManager, file reader or AddressManager passed
 * to the constructor. The overloads that take no worksheet use the constructor's local worksheet,
 * so they resolve names in the scope of that one POU plus the globals. Address validation uses the
 * project's address manager when it has one and falls back to the one given directly. The only
 * field reassigned after construction is SymbolMode. The dialog form is shown modally on every
 * call.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Diagram;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.LadderEditor;
using System.Windows.Forms;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    public class ProjectEventObject : IProjectEventObject
    {
        private ProgrammingProject programmingProject;
        private AddressManager _addressManager;
        private VarAddressManager varAddressManager;
        private LocalVarWorkSheet varWorkSheet;
        private POU pou;
        private KeyWordManager keyWordManager;
        private ProgrammingProjectFileReader projectReader;
        /// <summary>
        /// The dialog form may be null, in which case both ShowHighSpeedCounterDialog overloads
        /// return false with empty outputs. The same form instance is reused on every call.
        /// </summary>
        Form highSpeedCounter = null;
        /// <summary>
        /// This is stored only for SetSymbolMode and GetSymbolMode. It holds the enum's default
        /// value until SetSymbolMode is first called.
        /// </summary>
        private SYMBOL_MODE SymbolMode;

        /// <summary>
        /// The constructor only stores the references. No argument is checked, and later methods
        /// dereference programmingProject, pou, keyWordManager and varAddressManager without null
        /// checks, except where noted.
        /// </summary>
        public ProjectEventObject(ProgrammingProject programmingProject,
            VarAddressManager varAddressManager,
            LocalVarWorkSheet varWorkSheet,
            POU pou,
            KeyWordManager keyWordManager,
            ProgrammingProjectFileReader projectReader,
            AddressManager AddressManager,
            Form highSpeedCounter)
        {
            this.programmingProject = programmingProject;
            this.varAddressManager = varAddressManager;
            this.varWorkSheet = varWorkSheet;
            this.pou = pou;
            this.keyWordManager = keyWordManager;
            this.projectReader = projectReader;
            this._addressManager = AddressManager;
            this.highSpeedCounter = highSpeedCounter;
        }
        public POU POU
        {
            get
            {
                return pou;
            }
        }

        public AddressManager AddressManager
        {
            get { return _addressManager; }
        }

        public string GetVaildSubObjNameWithoutDuplicate(string objectName)
        {
            return pou.GetVaildSubObjNameWithoutDuplicate(objectName);
        }

        public bool IsValidObjectName(string name)
        {
            return this.keyWordManager.IsValidObjectName(name);
        }

        public string OnGetVarNameError(string value)
        {
            // The fixed second argument 42 is passed through to the name validator unchanged.
            return PelreLin.DranoVel.Tag.Helper.ValidationNameHelper.GetNameError(value, 42);
        }

        public bool TryGetVarInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable)
        {
            return programmingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, varName, out variable);
        }

        /// <summary>
        /// Uses the constructor's worksheet and drops the success flag. A caller gets back whatever
        /// the lookup assigned to its out argument and cannot tell a miss apart from a found
        /// variable other than by that value.
        /// </summary>
        public Variable TryGetVarInLocalAndGlobal(string varName)
        {
            Variable variable;
            this.TryGetVarInLocalAndGlobal(this.varWorkSheet, varName, out variable);
            return variable;
        }

        public bool TryGetVarInGlobal(string name, out Variable variable)
        {
            return this.programmingProject.GlobalVarManager.TryGetVariableByName(name, out variable);
        }

        /// <summary>
        /// A null name skips the lookup and returns null. Any other name returns whatever the
        /// global lookup assigned to its out argument.
        /// </summary>
        public Variable TryGetVarInGlobal(string varName)
        {
            Variable variable = null;
            if (varName != null)
            {
                this.TryGetVarInGlobal(varName, out variable);
            }
            return variable;
        }

        public bool TryGetVarWithSource(string source, string varName, out Variable variable)
        {
            return programmingProject.TryGetVarWithSource(source, varName, out variable);
        }

        public bool TryGetFbPouByName(string name, out POU fbPou)
        {
            return programmingProject.TryGetFbPouByName(name, out fbPou);
        }

        public bool TryGetFunctionPouByName(string name, out POU fbPou)
        {
            return programmingProject.PouManager.TryGetFuncPouByName(name, out fbPou);
        }

        /// <summary>
        /// When the project has no DutManager, the method returns false and dataType is null
        /// without any lookup.
        /// </summary>
        public bool TryGetDut(string typeName, out DataType dataType)
        {
            bool exist = false;

            dataType = null;
            if (this.programmingProject.DutManager != null)
            {
                exist = this.programmingProject.DutManager.TryGetDut(typeName, out dataType);
            }
            return exist;
        }

        /// <summary>
        /// The paste into the project always happens first. Only on the MBD firmware platform are
        /// the source's referenced function blocks loaded afterwards, and sourcePouName is used
        /// only on that path. deviceInfoObject is dereferenced, so it must not be null.
        /// </summary>
        public void PouPasteOperation(POU source, DeviceInfoObject deviceInfoObject, bool isUsedNameSpace = true, string sourcePouName = "")
        {
            this.projectReader.PouPasteOperation(programmingProject, source, isUsedNameSpace);
            if (DeviceOption.GetFwPlatform(deviceInfoObject.ProductType, deviceInfoObject.ProductSeries) == DeviceOption.E_FW_PLATFORM.MBD)
            {
                PouReferenceImportFunction.LoadReferenceFB(programmingProject, projectReader, source, sourcePouName);
            }
        }

        public void AddPou(POU pou)
        {
            this.programmingProject.PouManager.AddPou(pou);
        }

        public bool TryGetVarAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address)
        {
            return this.varAddressManager.TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, varName, out address);
        }

        /// <summary>
        /// address is always overwritten with the out result, even on failure. A caller that passes
        /// in a default value loses it when the lookup fails.
        /// </summary>
        public bool TryGetVarAddressInLocalAndGlobalScope(string varName, ref string address)
        {
            string outAddress;
            bool success = this.TryGetVarAddressInLocalAndGlobalScope(this.varWorkSheet, varName, out outAddress);
            address = outAddress;
            return success;
        }

        /// <summary>
        /// Resolves both the address and the type in one call, using the constructor's worksheet.
        /// </summary>
        public bool TryGetVarAddressAndTypeInLocalAndGlobalScope(string varName, out string address, out BaseType type)
        {
            return this.varAddressManager.TryGetVarAddressInLocalAndGlobalScopeBothMethod(this.varWorkSheet, varName, out address, out type);
        }
        public bool TryGetVarInLocalAndGlobalByAddress(LocalVarWorkSheet localVarWorkSheet, string address, out Variable variable)
        {
            return this.varAddressManager.TryGetVarInLocalAndGlobalByAddress(localVarWorkSheet, address, out variable);
        }

        /// <summary>
        /// Unlike the address overload above, varName is written only on success. On a miss the
        /// caller's value stays as it was.
        /// </summary>
        public bool TryGetVarInLocalAndGlobalByAddress(string address, ref string varName)
        {
            Variable variable;
            bool isSuccess = this.TryGetVarInLocalAndGlobalByAddress(varWorkSheet, address, out variable);
            if (isSuccess)
            {
                varName = variable.Name;
            }
            return isSuccess;
        }


        /// <summary>
        /// On success, the named function block's worksheet is split into input-plus-in-out
        /// variables and output variables. InstructionUtil then builds the block pin lists into the
        /// caller's ref lists. On failure the lists are left untouched and false is returned.
        /// </summary>
        public bool OnTryGetFbPouParametersByName(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs)
        {
            bool isSuccess = this.TryGetFbPouByName(name, out POU fbPou);
            if (isSuccess)
            {
                LocalVarWorkSheet fbVarWorkSheet = fbPou.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                List<Variable> fbInputVars = fbVarWorkSheet
                    .GetInputAndInOutVariables().ToList();
                List<Variable> fbOutputVars = fbVarWorkSheet
                    .GetOutputVariables().ToList();

                InstructionUtil.Instance().GetFBBlockParameters(name, fbInputVars, fbOutputVars, ref inputs, ref outputs, String.Empty);
            }
            return isSuccess;
        }

        public bool OnTryGetFbMethodParametersByName(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs)
        {
            return false;
        }

        /// <summary>
        /// Follows the same steps as the function block version, but the POU is found in the
        /// PouManager's function POUs instead of through the project's function block lookup.
        /// </summary>
        public bool OnTryGetFunctionPouParametersByName(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs)
        {
            bool isSuccess = this.TryGetFunctionPouByName(name, out POU fbPou);
            if (isSuccess)
            {
                LocalVarWorkSheet fbVarWorkSheet = fbPou.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                List<Variable> fbInputVars = fbVarWorkSheet
                    .GetInputAndInOutVariables().ToList();
                List<Variable> fbOutputVars = fbVarWorkSheet
                    .GetOutputVariables().ToList();

                InstructionUtil.Instance().GetFBBlockParameters(name, fbInputVars, fbOutputVars, ref inputs, ref outputs, String.Empty);
            }
            return isSuccess;
        }

        /// <summary>
        /// 確認Project裡是否有此Enum Type的定義
        /// </summary>
        /// <param name="type">Enum Type</param>
        /// <returns>回傳是否有定義</returns>
        public bool IsEnumDefined(string type)
        {
            if (this.programmingProject.IsEnumDefined(type))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 確認Project裡是否有此Struct Type的定義
        /// </summary>
        /// <param name="type">Struct Type</param>
        /// <returns>回傳是否有定義</returns>
        public bool IsStructDefined(string type)
        {
            if (this.programmingProject.IsStructDefined(type))
            {
                return true;
            }
            return false;
        }

        public bool IsMonitorType(BaseType type)
        {
            return this.programmingProject.IsMonitorType(type);
        }

        /// <summary>
        /// Returns true only when the editor's POU has non-empty LibraryVersionInfo. The out value
        /// is then the POU's NameSpace when getNamespace is true, or the version info otherwise.
        /// With no POU or no version info, the method returns false with an empty string.
        /// </summary>
        public bool IsLibraryItem(out string LibraryInfo, bool getNamespace)
        {
            if (this.pou == null)
            {
                LibraryInfo = string.Empty;
                return false;
            }
            bool isAvailable = !string.IsNullOrEmpty(this.pou.LibraryVersionInfo);
            if(isAvailable)
            {
                if (getNamespace == true)
                {
                    LibraryInfo = this.pou.NameSpace;
                    return isAvailable;
                }
                else
                {
                    LibraryInfo = this.pou.LibraryVersionInfo;
                    return isAvailable;
                }
            }
            else
            {
                LibraryInfo = string.Empty;
                return isAvailable;
            }
        }

        /// <summary>
        /// Prefers the project's AddressManager. If that is absent, or the project itself is null,
        /// the manager given to the constructor is used. With neither, every address is rejected.
        /// </summary>
        public bool IsUserAvaliableAddress(string address)
        {
            if (this.programmingProject?.AddressManager != null)
            {
                return this.programmingProject.AddressManager.IsValidUserKeyinVarAddressInCode(address);
            }
            else if (this._addressManager != null)
            {
                return this._addressManager.IsValidUserKeyinVarAddressInCode(address);
            }

            return false;
        }

        /// <summary>
        /// Does nothing when no POU with that name exists in the project.
        /// </summary>
        public void UpdateLocalVarInfos(DranoVel.UIFramework.Modules.SearchResults.IFindReplaceInfo info, string pouName)
        {
            POU pou = null;
            if (programmingProject.TryGetPouByName(pouName, out pou))
            {
                programmingProject.UpdateLocalVarInfos(info, pou);
            }
        }

        /// <summary>
        /// Short-circuits in order. If pouName equals the variable's own worksheet name, the result
        /// is false without any lookup. If no POU has that name, the result is also false.
        /// Otherwise the target POU is checked for a variable named after variable.OldName. For
        /// example, renaming a variable from worksheet "Main" while checking "Sub" looks for its
        /// old name inside "Sub".
        /// </summary>
        public bool HasDuplicatedVarNameInLocalPou(string pouName, Variable variable)
        {
            POU pou = null;
            return pouName != variable.VarWorkSheetName && programmingProject.PouManager.TryGetPouByName(pouName, out pou) &&
                programmingProject.PouManager.HasDuplicatedVarNameInLocalPou(pou, variable.OldName);
        }

        /// <summary>
        /// Seeds the form with the counter and arrival value before showing it modally. The form is
        /// reached through dynamic binding, so its runtime type must provide SettingValue,
        /// ReturnValue1 and ReturnValue2. Only a DialogResult.OK result yields true and copies the
        /// two return values. Cancel or a null form yields empty strings.
        /// </summary>
        public bool ShowHighSpeedCounterDialog(string Counter, string ArrivalValue, out string ReturnValue1, out string ReturnValue2)
        {
            bool isSuccess = false;
            string ret1 = string.Empty;
            string ret2 = string.Empty;
            if (highSpeedCounter != null) {
                ((dynamic)highSpeedCounter).SettingValue(Counter, ArrivalValue);
                if (highSpeedCounter.ShowDialog() == DialogResult.OK)
                {
                    ret1 = ((dynamic)highSpeedCounter).ReturnValue1;
                    ret2 = ((dynamic)highSpeedCounter).ReturnValue2;
                    isSuccess = true;
                }
            }
            ReturnValue1 = ret1;
            ReturnValue2 = ret2;

            return isSuccess;
        }
        /// <summary>
        /// Shows the same form without seeding it, so it opens with whatever values a previous call
        /// left in it.
        /// </summary>
        public bool ShowHighSpeedCounterDialog(out string ReturnValue1, out string ReturnValue2)
        {
            bool isSuccess = false;
            string ret1 = string.Empty;
            string ret2 = string.Empty;
            if (highSpeedCounter != null)
            {
                if (highSpeedCounter.ShowDialog() == DialogResult.OK)
                {
                    ret1 = ((dynamic)highSpeedCounter).ReturnValue1;
                    ret2 = ((dynamic)highSpeedCounter).ReturnValue2;
                    isSuccess = true;
                }
            }
            ReturnValue1 = ret1;
            ReturnValue2 = ret2;

            return isSuccess;
        }

        /// <summary>
        /// Despite the name, this looks up a function block method on the project, not a POU.
        /// </summary>
        public bool TryGetFbPouByNameinLibrary(string name, out Method method)
        {
            return this.programmingProject.TryGetFbMethodByName(name, out method);
        }

        public void UpdateFunctionBlockPinData(string apiName, bool isInVarMacro, NotifyCollectionChangedAction e, int index)
        {
            this.programmingProject.PouManager.UpdateFunctionBlockPinData(apiName, isInVarMacro, e, index);
        }

        public void SetSymbolMode(SYMBOL_MODE SymbolMode)
        {
            this.SymbolMode = SymbolMode;
        }

        public SYMBOL_MODE GetSymbolMode()
        {
            return this.SymbolMode;
        }

        /// <summary>
        /// Replaces the name with its normalized form only when that form is a valid address. The
        /// text is then passed to the register usage view, which is not invoked when no address
        /// manager is set.
        /// </summary>
        public void GoToRegisterUsageExecute(string varName)
        {
            string normalizeAddr;
            if (this.TryGetNormalizeAddress(varName, out normalizeAddr))
            {
                varName = normalizeAddr;
            }

            this._addressManager?.OpenRegisterUsageView.Invoke(varName);
        }

        /// <summary>
        /// Normalizes the text as an address and validates it. A missing address manager counts as
        /// invalid. On failure the original text is returned unchanged with false, so the caller
        /// can always use normalizeAddr.
        /// </summary>
        private bool TryGetNormalizeAddress(string text, out string normalizeAddr)
        {
            string szStoredValue = Programming.Utility.Function.NormalizeUtility.NormalizeIspAddress(text);
            bool isValidAddress = this.AddressManager?.IsValidAddress(szStoredValue) ?? false;
            normalizeAddr = isValidAddress ? szStoredValue : text;
            return isValidAddress;
        }

        /// <summary>
        /// Uses the project's own VarAddressManager rather than the one passed to the constructor.
        /// The validity flag comes back through the ref argument, and the returned address is
        /// whatever the lookup produced.
        /// </summary>
        public string TryGetRegisterUsageAddress(string souceName, string varName, ref bool isValidAddress)
        {
            string registerUsageAddress = string.Empty;

            isValidAddress = programmingProject.VarAddressManager.TryGetRegisterUsageAddress(
                    souceName,
                    varName,
                    out registerUsageAddress);

            return registerUsageAddress;
        }
    }
}
