/*
 * Connects the AS device object to a GNU C compiler through event handlers, so the compiler can
 * ask the project about addresses, POUs, C resource files, memory limits, source locks and
 * optimization options. BindingCompilerEvent attaches each handler once, and
 * UnBindingCompilerEvent detaches them; both return how many events they touched. An address check
 * looks first at the C global variable sheet. It then looks at a cached list of every other global
 * and POU-local variable, and asks the address usage manager only when that list is empty.
 * GetVariablesUsageExceptCVar fills the cache and Allocate_C_GlobalTable empties it before
 * allocating. RAM and ROM usage figures are plain fields that the compiler writes and reads back
 * through the set and get handlers.
 */
using PelreLin.DranoVel.Plc.Devices.AS;
using PelreLin.DranoVel.Plc.Function.PlcReset;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.PLC;
namespace PelreLin.DranoVel.PLC
{
    using PelreLin.DranoVel.Auxiliary.Function.PlcReset;
    using PelreLin.DranoVel.Plc.Devices.AS;
    using PelreLin.DranoVel.Plc.Function.Calendar;
    using PelreLin.DranoVel.Plc.Function.CardUtility;
    using PelreLin.DranoVel.Plc.Function.Programming.DeviceResourceAssignSetting;
    using PelreLin.DranoVel.PLC.Devices;
    using PelreLin.DranoVel.Programming.Checker.Usage;
    using PelreLin.DIAStudio.Programming.Compilation;
    using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
    using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
    using PelreLin.DranoVel.Programming.Compilation.IspSystem;
    using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
    using PelreLin.DranoVel.Programming.Project.Library;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
    using PelreLin.DranoVel.Programming.Utility.Error;
    using PelreLin.DranoVel.Programming.Utility.Language;
    using PelreLin.DranoVel.Programming.Utility.Option;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DIAStudio.Tag.Type;
    using ElementaryDataType = PelreLin.DranoVel.Tag.Type.ElementaryDataType;
    using ArrayType = PelreLin.DranoVel.Tag.Type.ArrayType;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PelreLin.DIAStudio.Programming.Address;
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.IspProgramming.Project;
    using PelreLin.DranoVel.PositionPlanTable.Function;
    using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

    [Tag("[DVP_AddDevice]")]
    [Tag("[XYZ]")]
    public partial class AS : PLCDeviceBase, IGnuCCompile, IBuildEvent, IDisposable, IFindReplace, IBatchReplaceRegister, IUpdateItemsCheckStatusAndCodeUsage
    {
        #region Binding PLC related device MENU event

        /// <summary>
        /// Subscribes this object's handlers to 23 compiler events. Each handler is added only when
        /// that event's count property is zero, so calling this again on the same compiler attaches
        /// no second copy, and an event already served by some other subscriber is skipped. The
        /// return value is how many handlers this call attached, from 0 to 23: for example 23 on a
        /// fresh compiler and 0 on a second call.
        /// </summary>
        public int BindingCompilerEvent(GNU_C_Compiler Ccompiler)
        {
            int iSuccess = 0;

            // If Space is assigned to C,  Can't be set as other address
            if (Ccompiler.ExamIfSpaceHasBeenUsedEventCount == 0)
            {
                Ccompiler.ExamIfSpaceHasBeenUsedEvent += IsAddressHasBeenUsedHandler;
                iSuccess++;
            }

            if (Ccompiler.IfDeviceUsedInCGlobalVariableTableEventCount == 0)
            {
                // This narrower check is also the first step inside IsAddressHasBeenUsedHandler,
                // so the compiler can ask about the C sheet alone or about every variable.
                Ccompiler.IfDeviceUsedInCGlobalVariableTableEvent += IsAddressUsedInCGlobalVariableTableHandler;
                iSuccess++;
            }

            if (Ccompiler.IsValidAutoVarAddressInTagEventCount == 0)
            {
                Ccompiler.IsValidAutoVarAddressInTagEvent += IsValidAutoVarAddressInTagHandler;
                iSuccess++;
            }

            if (Ccompiler.GetCResourceListEventCount == 0)
            {
                Ccompiler.GetCResourceListEvent += GetCResourceListHandler;
                iSuccess++;
            }

            if (Ccompiler.GetCFakePouForAddressMapEventCount == 0)
            {
                Ccompiler.GetCFakePouForAddressMapEvent += GetCFakePouForAddressMapHandler;
                iSuccess++;
            }

            if (Ccompiler.GetPouListEventCount == 0)
            {
                Ccompiler.GetPouListEvent += GetPouListHandler;
                iSuccess++;
            }

            if (Ccompiler.CheckIfCresourcefileNameConflict2POUNameEventCount == 0)
            {
                Ccompiler.CheckIfCresourcefileNameConflict2POUNameEvent += IsCResourceFileNameConflict2POUNameHandler;
                iSuccess++;
            }

            // Add resource global variable size to datamanager
            if (Ccompiler.GetGNU_C_Resource_GlobalVariableUsageEventCount == 0)
            {
                // The getter and setter for the same figure are attached together so the compiler
                // can store a size and later read back that same field.
                Ccompiler.GetGNU_C_Resource_GlobalVariableUsageEvent += GetGNU_C_Resource_GlobalVariableUsageHandler;
                iSuccess++;
            }

            if (Ccompiler.SetGNU_C_Resource_GlobalVariableUsageEventCount == 0)
            {
                Ccompiler.SetGNU_C_Resource_GlobalVariableUsageEvent += SetGNU_C_Resource_GlobalVariableUsageHandler;
                iSuccess++;
            }

            // add bin file size to data manager
            if (Ccompiler.GetGNU_C_BIN_FILE_ROM_UsageEventCount == 0)
            {
                Ccompiler.GetGNU_C_BIN_FILE_ROM_UsageEvent += GetGNU_C_BIN_FILE_ROM_UsageHandler;
                iSuccess++;
            }

            if (Ccompiler.SetGNU_C_BIN_FILE_ROM_UsageEventCount == 0)
            {
                Ccompiler.SetGNU_C_BIN_FILE_ROM_UsageEvent += SetGNU_C_BIN_FILE_ROM_UsageHandler;
                iSuccess++;
            }

            if (Ccompiler.C_RAM_MAX_SIZEEventCount == 0)
            {
                // These limit handlers hand back fixed AS300 values, while the usage handlers
                // above hand back whatever the compiler last stored.
                Ccompiler.C_RAM_MAX_SIZEEvent += C_RAM_Max_SizeHandler;
                iSuccess++;
            }

            if (Ccompiler.C_ROM_MAX_SIZEEventCount == 0)
            {
                Ccompiler.C_ROM_MAX_SIZEEvent += C_ROM_MaxSizeEHandler;
                iSuccess++;
            }

            if (Ccompiler.IsGNU_C_SourceCodeLockedEventCount == 0)
            {
                Ccompiler.IsGNU_C_SourceCodeLockedEvent += IsGNU_C_SourceCodeLockedHandler;
                iSuccess++;
            }

            if (Ccompiler.GetGNU_C_COMPILER_OPTIMIZE_LEVEL_EventCount == 0)
            {
                Ccompiler.GetGNU_C_COMPILER_OPTIMIZE_LEVEL_Event += GetGNU_C_CompilerOptimizeLevelHandler;
                iSuccess++;
            }

            if (Ccompiler.Add_CResourcePouEventCount == 0)
            {
                // Lets the compiler create C resource POUs in the project through
                // Add_CResourcePouHandler.
                Ccompiler.Add_CResourcePouEvent += Add_CResourcePouHandler;
                iSuccess++;
            }

            if (Ccompiler.Add_CFakePouForAddressMapInfoEventCount == 0)
            {
                Ccompiler.Add_CFakePouForAddressMapInfoEvent += Add_CFakePouForAddressMapInfoHandler;
                iSuccess++;
            }

            if (Ccompiler.IsExistCFakePouForAddressMapInfoEventCount == 0)
            {
                Ccompiler.IsExistCFakePouForAddressMapInfoEvent += IsExistCFakePouForAddressMapInfoHandler;
                iSuccess++;
            }

            if (Ccompiler.FindCorrespondingPOUEventCount == 0)
            {
                Ccompiler.FindCorrespondingPOUEvent += FindCorrespondingPOUHandler;
                iSuccess++;
            }

            if (Ccompiler.FindCorrespondingPOUTypeEventCount == 0)
            {
                Ccompiler.FindCorrespondingPOUTypeEvent += FindCorrespondingPOUTypeHandler;
                iSuccess++;
            }

            if (Ccompiler.GetCGlobalVarTableNameEventCount == 0)
            {
                Ccompiler.GetCGlobalVarTableNameEvent += GetCGlobalVarTableNameHandler;
                iSuccess++;
            }

            if (Ccompiler.GetIdentifiedNameEventCount == 0)
            {
                Ccompiler.GetIdentifiedNameEvent += GetIdentifiedNameHandler;
                iSuccess++;
            }

            if (Ccompiler.IsEnableCPouActiveFunctionEventCount == 0)
            {
                Ccompiler.IsEnableCPouActiveFunctionEvent += IsEnableCPouActiveFunctionHandler;
                iSuccess++;
            }

            return iSuccess;
        }

        /// <summary>
        /// Detaches the same 23 handlers that BindingCompilerEvent attaches. A handler is removed
        /// whenever its event has any subscriber, and the count rises in that case whichever
        /// handler was subscribed. Right after a fresh bind this returns 23; called again it
        /// returns 0, since every event count is then zero.
        /// </summary>
        public int UnBindingCompilerEvent(GNU_C_Compiler Ccompiler)
        {
            int iSuccess = 0;
            // IsAddressHasBeenUsedHandler
            if (Ccompiler.ExamIfSpaceHasBeenUsedEventCount > 0)
            {
                Ccompiler.ExamIfSpaceHasBeenUsedEvent -= IsAddressHasBeenUsedHandler;
                iSuccess++;
            }

            // IsAddressUsedInCGlobalVariableTableHandler
            if (Ccompiler.IfDeviceUsedInCGlobalVariableTableEventCount > 0)
            {
                Ccompiler.IfDeviceUsedInCGlobalVariableTableEvent -= IsAddressUsedInCGlobalVariableTableHandler;
                iSuccess++;
            }

            if (Ccompiler.IsValidAutoVarAddressInTagEventCount > 0)
            {
                Ccompiler.IsValidAutoVarAddressInTagEvent -= IsValidAutoVarAddressInTagHandler;
                iSuccess++;
            }

            // GetCResourceListHandler
            if (Ccompiler.GetCResourceListEventCount > 0)
            {
                Ccompiler.GetCResourceListEvent -= GetCResourceListHandler;
                iSuccess++;
            }

            if (Ccompiler.GetCFakePouForAddressMapEventCount > 0)
            {
                Ccompiler.GetCFakePouForAddressMapEvent -= GetCFakePouForAddressMapHandler;
                iSuccess++;
            }

            // GetPouListHandler
            if (Ccompiler.GetPouListEventCount > 0)
            {
                Ccompiler.GetPouListEvent -= GetPouListHandler;
                iSuccess++;
            }

            // IsCResourceFileNameConflict2POUNameHandler
            if (Ccompiler.CheckIfCresourcefileNameConflict2POUNameEventCount > 0)
            {
                Ccompiler.CheckIfCresourcefileNameConflict2POUNameEvent -= IsCResourceFileNameConflict2POUNameHandler;
                iSuccess++;
            }

            // GetGNU_C_Resource_GlobalVariableUsageHandler
            if (Ccompiler.GetGNU_C_Resource_GlobalVariableUsageEventCount > 0)
            {
                Ccompiler.GetGNU_C_Resource_GlobalVariableUsageEvent -= GetGNU_C_Resource_GlobalVariableUsageHandler;
                iSuccess++;
            }

            if (Ccompiler.SetGNU_C_Resource_GlobalVariableUsageEventCount > 0)
            {
                Ccompiler.SetGNU_C_Resource_GlobalVariableUsageEvent -= SetGNU_C_Resource_GlobalVariableUsageHandler;
                iSuccess++;
            }

            // GetGNU_C_BIN_FILE_ROM_UsageHandler
            if (Ccompiler.GetGNU_C_BIN_FILE_ROM_UsageEventCount > 0)
            {
                Ccompiler.GetGNU_C_BIN_FILE_ROM_UsageEvent -= GetGNU_C_BIN_FILE_ROM_UsageHandler;
                iSuccess++;
            }

            if (Ccompiler.SetGNU_C_BIN_FILE_ROM_UsageEventCount > 0)
            {
                Ccompiler.SetGNU_C_BIN_FILE_ROM_UsageEvent -= SetGNU_C_BIN_FILE_ROM_UsageHandler;
                iSuccess++;
            }

            if (Ccompiler.C_RAM_MAX_SIZEEventCount > 0)
            {
                Ccompiler.C_RAM_MAX_SIZEEvent -= C_RAM_Max_SizeHandler;
                iSuccess++;
            }

            if (Ccompiler.C_ROM_MAX_SIZEEventCount > 0)
            {
                Ccompiler.C_ROM_MAX_SIZEEvent -= C_ROM_MaxSizeEHandler;
                iSuccess++;
            }

            if (Ccompiler.IsGNU_C_SourceCodeLockedEventCount > 0)
            {
                Ccompiler.IsGNU_C_SourceCodeLockedEvent -= IsGNU_C_SourceCodeLockedHandler;
                iSuccess++;
            }

            if (Ccompiler.GetGNU_C_COMPILER_OPTIMIZE_LEVEL_EventCount > 0)
            {
                Ccompiler.GetGNU_C_COMPILER_OPTIMIZE_LEVEL_Event -= GetGNU_C_CompilerOptimizeLevelHandler;
                iSuccess++;
            }

            if (Ccompiler.Add_CResourcePouEventCount > 0)
            {
                Ccompiler.Add_CResourcePouEvent -= Add_CResourcePouHandler;
                iSuccess++;
            }

            if (Ccompiler.Add_CFakePouForAddressMapInfoEventCount > 0)
            {
                Ccompiler.Add_CFakePouForAddressMapInfoEvent -= Add_CFakePouForAddressMapInfoHandler;
                iSuccess++;
            }

            if (Ccompiler.IsExistCFakePouForAddressMapInfoEventCount > 0)
            {
                Ccompiler.IsExistCFakePouForAddressMapInfoEvent -= IsExistCFakePouForAddressMapInfoHandler;
                iSuccess++;
            }

            if (Ccompiler.FindCorrespondingPOUEventCount > 0)
            {
                Ccompiler.FindCorrespondingPOUEvent -= FindCorrespondingPOUHandler;
                iSuccess++;
            }

            if (Ccompiler.FindCorrespondingPOUTypeEventCount > 0)
            {
                Ccompiler.FindCorrespondingPOUTypeEvent -= FindCorrespondingPOUTypeHandler;
                iSuccess++;
            }

            if (Ccompiler.GetCGlobalVarTableNameEventCount > 0)
            {
                Ccompiler.GetCGlobalVarTableNameEvent -= GetCGlobalVarTableNameHandler;
                iSuccess++;
            }

            if (Ccompiler.GetIdentifiedNameEventCount > 0)
            {
                Ccompiler.GetIdentifiedNameEvent -= GetIdentifiedNameHandler;
                iSuccess++;
            }

            if (Ccompiler.IsEnableCPouActiveFunctionEventCount > 0)
            {
                Ccompiler.IsEnableCPouActiveFunctionEvent -= IsEnableCPouActiveFunctionHandler;
                iSuccess++;
            }

            return iSuccess;
        }
        #endregion Binding PLC related device MENU event

        /// <summary>
        /// Byte size of the bin file output, as last stored by SetGNU_C_BIN_FILE_ROM_UsageHandler;
        /// it stays 0 until the compiler sets it.
        /// </summary>
        private long GNU_C_BIN_FILE_ROM_Usage = 0;
        /// <summary>
        /// Size last stored by SetGNU_C_Resource_GlobalVariableUsageHandler and returned unchanged
        /// by the matching getter; 0 until set.
        /// </summary>
        private long GNU_C_Resource_GlobalVariableUsage = 0;
        private long GNU_C_DataExchangeDeviceUsage = 0;
        private long GNU_C_DataExchangeDevice_DefaultStart = 0;
        /// <summary>
        /// Latch for the lazy scan in IsAddressHasBeenUsedHandler: once true, non-forced calls
        /// reuse AllVariablesUsageExceptCVar as it stands instead of gathering variables again.
        /// </summary>
        private bool IsAddressUsageScanned = false;
        VarModifiedUpateCenter varModifiedUpateCenter = null;
        FunctionModifiedUpateCenter functionModifiedUpateCenter = null;
        DebugManager debugManager = null;
        /// <summary>
        /// Compiler that Allocate_C_GlobalTable delegates to; it has to be assigned before that
        /// method runs, because the call goes straight through it.
        /// </summary>
        GNU_C_Compiler gnuCcompiler = null;
        InitialValueEffect initialValueEffect = null;
        PlcCalendarManager plcCalendar = null;
        CardUtilityManager CardUtility = null;
        PlcResetManager plcReset = null;
        ImportManager importManager = null;
        ExportManager exportManager = null;
        UploadManager uploadManager = null;
        DownloadManager downloadManager = null;
        private AllocationResourceManager allocationResourceManager = null;
        private ProgrammingLibraryManager libManager = null;

        PlcDeviceResourceAssignSettingManager plcDRAS = null;


        /// <summary>
        /// Empties the cached variable list first, so later address checks do not match variables
        /// gathered before the allocation. It then hands the list from GetCGlobalVarList and the
        /// data exchange range to the compiler. The bool result, the error list and the address map
        /// all come back from the compiler's own allocation.
        /// </summary>
        private bool Allocate_C_GlobalTable(List<Variable> pCGlobalVarList, int cDataExchangeAreaStartNumber, int cDataExchangeAreaEndNumber, ref List<ErrorMessage> pErrorMsgList, ref Dictionary<string, string> allocatedVarAddress)
        {
            AllVariablesUsageExceptCVar.Clear();
            return gnuCcompiler.Allocate_C_GlobalTable(GetCGlobalVarList(), cDataExchangeAreaStartNumber, cDataExchangeAreaEndNumber, ref pErrorMsgList, ref allocatedVarAddress);
        }

        /// <summary>
        /// Appends, without clearing, the variables of the first Global, RetainGlobal,
        /// ConstantGlobal, ExternalGlobal and T_VAR sheets, skipping any type that has no sheet. It
        /// then adds the local variables of every program, function block and function POU, active
        /// or not. The return value is the list's total count, which includes anything already in
        /// it before the call.
        /// </summary>
        private int GetVariablesUsageExceptCVar(ref List<Variable> variables)
        {
            GlobalVarWorkSheet varWorkSheet = null;
            if (ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.Global, out varWorkSheet))
            {
                variables.AddRange(varWorkSheet.VariableWorkSheet);
            }

            if (ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.RetainGlobal, out varWorkSheet))
            {
                variables.AddRange(varWorkSheet.VariableWorkSheet);
            }

            if (ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.ConstantGlobal, out varWorkSheet))
            {
                variables.AddRange(varWorkSheet.VariableWorkSheet);
            }

            if (ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.ExternalGlobal, out varWorkSheet))
            {
                variables.AddRange(varWorkSheet.VariableWorkSheet);
            }

            if (ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.T_VAR, out varWorkSheet))
            {
                variables.AddRange(varWorkSheet.VariableWorkSheet);
            }

            // C Global  Every C programs use "Base register(SB).
            // As long as any C program use C Global variable, Global D Number will be assigned
            // Therefor, don't scan C Global

            foreach (var pou in this.GetPouListHandler(false))
            {
                // Each POU's own declared variables are included, so an address bound to a local
                // variable also counts as used.
                variables.AddRange(pou.GetVarWorkSheet().GetVarVariables().ToList());
            }
            return variables.Count;
        }

        /// <summary>
        ///  The address has been used?
        /// </summary>
        /// <param name="address"></param>
        /// <returns>Address usage in words, 0: Unused </returns>
        public int IsAddressHasBeenUsedHandler(string address, bool isForceScanAddressUsage = true)
        {
            // Returns the size in words of whatever occupies the address, or 0 when nothing is
            // found. The C global sheet is checked first. Only if that gives 0 is the cached list
            // of other variables searched, and only if that list is empty is the address usage
            // manager asked.
            int iSuccess = 0;
            // A forced scan, the default, gathers variables on every call. A non-forced call
            // gathers them only while IsAddressUsageScanned is false and then sets the flag, so
            // later non-forced calls reuse the cached list.
            if (isForceScanAddressUsage)
            {
                GetVariablesUsageExceptCVar(ref AllVariablesUsageExceptCVar);
            }
            else if (!IsAddressUsageScanned)
            {
                GetVariablesUsageExceptCVar(ref AllVariablesUsageExceptCVar);
                IsAddressUsageScanned = true;
            }

            // Check for global variable first.
            iSuccess = IsAddressUsedInCGlobalVariableTableHandler(address);
            // A nonzero size from the C sheet is final, so a C global at this address hides any
            // other variable placed there.
            if (iSuccess == 0)
            {
                if (AllVariablesUsageExceptCVar.Count > 0)
                {
                    foreach (var variable in AllVariablesUsageExceptCVar)
                    {
                        // Matches the exact address or a member address built on it: checking D100
                        // matches a variable at D100 or one at D100.3. The first match ends the
                        // search.
                        if (variable.Address == address || variable.Address.Contains(address + "."))
                        {
                            // The size comes from the variable's whole data type, not from how
                            // much of it starts at the checked address.
                            iSuccess = new IspVarTypeSizer(ProgrammingProjectFunction.ProgrammingProject).GetTypeSizeInWords(variable.DataType);
                            break;
                        }
                    }
                }
                else
                {
                    // Reached only when the cached list is empty, for example a non-forced call
                    // after Allocate_C_GlobalTable emptied it. Usage is then only known as yes or
                    // no, so a hit reports 1 word.
                    if (AddressFunction.AddressUsageManager.ContainsAddressUsage(address))
                    {
                        iSuccess = 1;
                    }
                }
            }

            return iSuccess;
        }

        /// <summary>
        /// Looks up the address in the first C global variable sheet and returns the size in words
        /// of the first variable placed there, or 0. The size comes from the type text: DWORD
        /// counts as 2 words per element, WORD or STRING as 1, and an array multiplies by its
        /// element count, so a DWORD array with count 10 gives 20. A matching variable of any other
        /// type stops the search and leaves 0.
        /// </summary>
        public int IsAddressUsedInCGlobalVariableTableHandler(string address)
        {
            int iSuccess = 0;

            GlobalVarWorkSheet varWorkSheet = null;
            if (ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.C, out varWorkSheet))
            {
                foreach (Variable var in varWorkSheet.GetVarVariables())
                {
                    if (var.Address == address || var.Address.Contains(address + "."))
                    {
                        int arrayCount = 1;
                        // A variable that is not an array counts as one element.
                        if (var.DataType is ArrayType)
                        {
                            arrayCount = (var.DataType as ArrayType).GetArrayCount();
                        }
                        else
                        {
                            arrayCount = 1;
                        }
                        string type = var.DataType.ToString();
                        // DWORD is tested before WORD because the text DWORD also contains WORD;
                        // in the reverse order a DWORD would be sized as 1 word.
                        if (type.Contains(ElementaryDataType.DWORD.ToString()))
                        {
                            iSuccess = 2 * arrayCount;
                            break;
                        }
                        else if (type.Contains(ElementaryDataType.STRING.ToString()))
                        {
                            iSuccess = arrayCount;
                            break;
                        }
                        else if (type.Contains(ElementaryDataType.WORD.ToString()))
                        {
                            iSuccess = arrayCount;
                            break;
                        }
                        else if (type.Contains(ElementaryDataType.WSTRING.ToString()))
                        {
                            iSuccess = 2 * arrayCount;
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            return iSuccess;
        }

        /// <summary>
        /// Accepts an address for an automatically placed variable when all of these hold: the tag
        /// address manager knows it, its format validates, and the manager either marks it as
        /// system allocated or the address starts with D. An address the manager does not know is
        /// accepted only when it is empty, so a variable with no address passes.
        /// </summary>
        public bool IsValidAutoVarAddressInTagHandler(string address)
        {
            bool isSuccess = false;

            AddressInfo addressInfo = null;
            if (AddressFunction.AddressManager.TryGetAddressInfoInTag(address, out addressInfo))
            {
                Addressing addressing = null;
                if (AddressFunction.AddressManager.ValidateAddressFormatInTag(address, out addressing))
                {
                    if (AddressFunction.AddressManager.IsSystemAllocateAddress(addressInfo, addressing))
                    {
                        isSuccess = true;
                    }
                    else if (address[0] == 'D')
                    {
                        isSuccess = true;
                    }
                }
            }
            else
            {
                if (address == string.Empty)
                {
                    isSuccess = true;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Obtain the C Resource List
        /// </summary>
        /// <returns></returns>
        public List<POU> GetCResourceListHandler()
        {
            // Copies the project's C resource list into a new list, so callers can add to or
            // remove from the result without changing the manager's list. The POU objects
            // themselves are shared.
            List<POU> pouList = new List<POU>();
            pouList.AddRange(ProgrammingProjectFunction.ProgrammingProject.CLangResourceManager.CResourceList);
            return pouList;
        }

        /// <summary>
        /// Fetches a C fake POU by name from the project's POU manager and hands back the out value
        /// directly.
        /// </summary>
        public POU GetCFakePouForAddressMapHandler(string pouName)
        {
            POU pou = null;
            ProgrammingProjectFunction.ProgrammingProject.PouManager.TryGetCFakePouByName(pouName, out pou);
            return pou;
        }
        /// <summary>
        /// Obtain C Resource Name List
        /// </summary>
        /// <returns></returns>
        public List<string> GetCResourceNameList()
        {
            // Names come back in the same order as GetCResourceListHandler returns the resources.
            List<POU> pouList = GetCResourceListHandler();
            List<string> cResourceNameList = new List<string>();
            foreach (POU pou in pouList)
            {
                cResourceNameList.Add(pou.Name);
            }
            return cResourceNameList;
        }
        /// <summary>
        /// Obtain all Pou list
        /// </summary>
        /// <returns></returns>
        public List<POU> GetPouListHandler(bool isPOUActiveOnly = false)
        {
            // Programs come first, then function blocks, then functions; callers that stop at the
            // first match see POUs in this order.
            List<POU> allPouList = new List<POU>();
            allPouList.AddRange(ProgrammingProjectFunction.ProgrammingProject.PouManager.GetProgramPouList());
            allPouList.AddRange(ProgrammingProjectFunction.ProgrammingProject.PouManager.GetFbPouList());
            allPouList.AddRange(ProgrammingProjectFunction.ProgrammingProject.PouManager.GetFunctionPouList());

            // Only POU Active
            if (isPOUActiveOnly == true)
            {
                // ToList takes a snapshot of the inactive POUs first, because removing from
                // allPouList while a LINQ query over it is still being enumerated would throw.
                foreach (POU pou in allPouList.Where(pou => pou.Active == false).ToList())
                {
                    allPouList.Remove(pou);
                }
            }

            return allPouList;
        }

        /// <summary>
        /// Identify if C Program Existed or not
        /// </summary>
        /// <returns>bool， True：C Program Existed or Cfile. False：Not existed</returns>
        private bool IsCprogramsExisted()
        {
            // Any C resource file is enough. Only when there is none are POUs searched for the
            // GNU_C_FB language, and that search covers only active POUs when
            // EnableCPouActiveFunction is true.
            bool isCexist = false;
            List<POU> CResourceList = GetCResourceListHandler();
            if (CResourceList != null && CResourceList.Count > 0)
            {
                isCexist = true;
            }
            else
            {
                List<POU> pouList = GetPouListHandler(EnableCPouActiveFunction);
                foreach (POU pou in pouList)
                {
                    if (pou.CodeLanguage == ProgrammingLanguage.GNU_C_FB)
                    {
                        isCexist = true;
                        break;
                    }
                }
            }

            return isCexist;
        }

        /// <summary>
        /// Check if the GNU C Input Resource FileName and POU Names conflict
        /// </summary>
        /// <param name="CFileName"></param>
        /// <returns>0: No conflict, 1: Conflict with a POU name, 2: Multiple C resource file names</returns>
        public int IsCResourceFileNameConflict2POUNameHandler(string CFileName, int CheckType)
        {
            // Returns 1 as soon as the file name equals the name of any POU, active or not, plus
            // .c, e.g. POU Main against Main.c, before resource files are counted. Otherwise it
            // counts resource files with exactly this name: CheckType 0 reports 2 on any match,
            // other values only on two or more. With one resource named a.c, checking a.c gives 2
            // for CheckType 0 and 0 for CheckType 1. Comparisons are case sensitive, so main.c
            // does not clash with Main.
            List<POU> pouList = GetPouListHandler();
            List<POU> CResourceList = GetCResourceListHandler();
            int CFileNameFindTimes = 0;
            POU checkPOU = null;
            for (int i = 0; i < pouList.Count; i++)
            {
                checkPOU = pouList[i];
                // Determine if the C file name is the same as the name of a POU
                if (CFileName == (checkPOU.Name + ".c"))
                {
                    // Error Message: POUName conflict with C hardware Module
                    return 1;
                }
            }

            for (int i = 0; i < CResourceList.Count; i++)
            {
                if (CFileName == CResourceList[i].Name)
                {
                    CFileNameFindTimes++;
                }
            }

            if (CheckType == 0)
            {
                if (CFileNameFindTimes > 0)
                {
                    // Error Message: multiple C resource file names
                    return 2;
                }
            }
            else
            {
                if (CFileNameFindTimes > 1)
                {
                    // Error Message: multiple C resource file names
                    return 2;
                }
            }

            return 0;
        }

        /// <summary>
        /// Obtain Resource's share data amount of bytes
        /// </summary>
        /// <returns></returns>
        public long GetGNU_C_Resource_GlobalVariableUsageHandler()
        {
            // Returns the last size passed to the setter, or 0 if none was set on this object.
            return GNU_C_Resource_GlobalVariableUsage;
        }

        public bool SetGNU_C_Resource_GlobalVariableUsageHandler(long size)
        {
            // The value is stored as given, with no range check, and the call always reports true.
            GNU_C_Resource_GlobalVariableUsage = size;
            return true;
        }
        /// <summary>
        /// Obtain the total amount byte volume of Resource processing output, the volume of Program uses Memory to MEMMAP .bin. Right now use byte to count
        /// </summary>
        /// <returns></returns>
        public long GetGNU_C_BIN_FILE_ROM_UsageHandler()
        {
            return GNU_C_BIN_FILE_ROM_Usage;
        }

        public bool SetGNU_C_BIN_FILE_ROM_UsageHandler(long size)
        {
            // Overwrites rather than adds, so repeated calls keep only the last size.
            GNU_C_BIN_FILE_ROM_Usage = size;
            return true;
        }
        /// <summary>
        /// Both limit handlers return the AS300 values unchanged; no comparison with the usage
        /// fields is made here.
        /// </summary>
        public long C_RAM_Max_SizeHandler()
        {
            return AS300_C_RAM_MAX_SIZE;
        }
        public long C_ROM_MaxSizeEHandler()
        {
            return AS300_C_ROM_MAX_SIZE;
        }

        /// <summary>
        /// Identify is the Source Lock enabled
        /// </summary>
        /// <returns>bool ，True：Lock ,False：Unlock</returns>
        public bool IsGNU_C_SourceCodeLockedHandler()
        {
            // Source counts as locked only when C code exists and at least one GNU_C_FB POU or C
            // resource has SourceLock set. This POU scan covers all POUs regardless of
            // EnableCPouActiveFunction, unlike IsCprogramsExisted. So once any C code is found,
            // even an inactive locked C POU makes this true.
            bool islocked = false;
            if (IsCprogramsExisted())
            {
                List<POU> pouList = GetPouListHandler(false);
                foreach (POU pou in pouList)
                {
                    if (pou.CodeLanguage == ProgrammingLanguage.GNU_C_FB && pou.SourceLock == true)
                    {
                        islocked = true;
                        break;
                    }
                }

                if (islocked == false)
                {
                    // C resources are checked only when no POU was locked, and they also need the
                    // GNU_C_FB language to count.
                    List<POU> CResourceList = GetCResourceListHandler();
                    foreach (POU CResource in CResourceList)
                    {
                        if (CResource.CodeLanguage == ProgrammingLanguage.GNU_C_FB && CResource.SourceLock == true)
                        {
                            islocked = true;
                            break;
                        }
                    }
                }
            }

            return islocked;
        }

        /// <summary>
        /// Obtain Compiler optimization level
        /// </summary>
        /// <returns></returns>
        public string GetGNU_C_CompilerOptimizeLevelHandler()
        {
            // Appends the setting's text, with Level_ removed, to -O: a value that prints as
            // Level_2 yields -O2, the GCC optimization flag.
            var option = ProgrammingSettingOption.Instance();
            return "-O" + option.CCompilerOption_Optimization.ToString().Replace("Level_", string.Empty);
        }
        /// <summary>
        /// Builds a POU of type C_RESOURCE around a new C worksheet that holds the given text,
        /// storing null text as an empty string. It resolves the POU interface object from the
        /// Caliburn.Micro IoC container, adds the POU to the project's POU manager and returns the
        /// POU.
        /// </summary>
        public POU Add_CResourcePouHandler(ProgrammingLanguage lang, string pouName, string pouContent)
        {
            // Generate CWorkSheet
            CWorkSheet cWorkSheet = new CWorkSheet();
            cWorkSheet.Text = pouContent != null ? pouContent : string.Empty;
            // Generate content
            Body content = new Body(cWorkSheet);
            // Generate POU
            POU cResource = new POU(pouName, PouType.C_RESOURCE, content, Caliburn.Micro.IoC.Get<PouInterface>());
            // Add POU
            ProgrammingProjectFunction.ProgrammingProject.PouManager.AddPou(cResource);
            // Return result
            return cResource;
        }
    }
}
