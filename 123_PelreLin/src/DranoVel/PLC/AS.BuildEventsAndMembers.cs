/*
 * Drives the C-language part of building an AS device project. Before the main build it assigns
 * addresses to the C global variable sheet and creates a global instance for C function blocks. It
 * then writes the C resource and source files, runs the GNU C compiler through a batch file and
 * builds the function-name-to-address map. After that it checks data-exchange area usage and
 * releases the addresses again. The shared gnuCcompiler object carries state between the steps:
 * PreBuildEvent fills its error list, instance list and output buffers; the message events and
 * CompileSucessHandler read them; PostBuildEvent clears the instance list.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Plc.Function.IOMapping;
using PelreLin.DranoVel.Plc.Function.Oscilloscope;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DIAStudio.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DIAStudio.RegistryInfo;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.PLC;
using WpfApplication = System.Windows.Application;

namespace PelreLin.DranoVel.PLC
{
    public partial class AS : PLCDeviceBase, IGnuCCompile, IBuildEvent, IDisposable, IFindReplace, IBatchReplaceRegister, IUpdateItemsCheckStatusAndCodeUsage
    {
        #region Private Methods
        #region Variable definition
        private string C_FB_FUNCTION_DSP_STR = "C";
        /// <summary>
        /// Appended to a C function block name before the hex counter to form its instance name, so
        /// FB "Motor" gets "Motor_Ux0" for counter 0 and "Motor_UxA" for counter 10.
        /// </summary>
        private string C_FB_DEFAULT_INSTANCE_SUFFIX = "_U";
        private long GNU_C_DataExchangeDevice_DefaultEnd = 999;
        private long AS300_C_ROM_MAX_SIZE = 65536;
        private long AS300_C_RAM_MAX_SIZE = 8192;
        #region for C
        /// <summary>
        /// When true, the POU list handed to the compiler and the C function block instance
        /// creation consider only active POUs; otherwise all POUs are used.
        /// </summary>
        private bool EnableCPouActiveFunction { get; set; } = true;
        private List<Variable> AllVariablesUsageExceptCVar = new List<Variable>();
        #region -device:CreateAllCPouFile()
        private readonly String STR_type = "type";
        #endregion
        #endregion
        private ErrorCodeDefinitionManager errorCodeDefManager = new ErrorCodeDefinitionManager();
        private ILibRepositoryManager libraryRepository = IoC.Get<ILibRepositoryManager>();
        #endregion
        #region for C
        /// <summary>
        /// Wraps the given text in a C worksheet body and registers it as a PROGRAM POU in the
        /// project's POU manager, with an interface resolved from the IoC container. It returns the
        /// registered POU.
        /// </summary>
        public POU Add_CFakePouForAddressMapInfoHandler(ProgrammingLanguage lang, string pouName, string pouContent)
        {
            CWorkSheet workSheet = new CWorkSheet();
            // A null content string becomes an empty worksheet text instead of being stored as
            // null.
            workSheet.Text = pouContent ?? string.Empty;
            Body body = new Body(workSheet);

            POU fakePou = new POU(pouName, PouType.PROGRAM, body, IoC.Get<PouInterface>());
            ProgrammingProjectFunction.ProgrammingProject.PouManager.AddPou(fakePou);
            return fakePou;
        }

        /// <summary>
        /// Only the boolean result of the lookup is used; the found POU is discarded.
        /// </summary>
        public bool IsExistCFakePouForAddressMapInfoHandler(string poName)
        {
            POU checkPou = null;
            return ProgrammingProjectFunction.ProgrammingProject.PouManager.TryGetCFakePouByName(poName, out checkPou);
        }

        /// <summary>
        /// Resolves a C file reference to a POU or resource name in this order: exact match among C
        /// POU names, then the name with ".h"/".c" removed, then an exact match among C resource
        /// names. For example, "Main.c" finds the POU "Main" when no POU is named "Main.c". An
        /// empty string means nothing matched.
        /// </summary>
        public string FindCorrespondingPOUHandler(string pouReferenceName)
        {
            String poname = string.Empty;
            // Replace removes every occurrence of ".h" and ".c", not only a trailing one, so
            // "Lib.h" becomes "Lib".
            String simpleName = pouReferenceName.Replace(".h", string.Empty).Replace(".c", string.Empty);
            // All C POUs are searched here, active or not.
            var poUList = GetC_PouNameList(false);
            var q1 = poUList.Where(name => name == pouReferenceName); //Check if pouReferenceName is in POU program name list
            var q2 = poUList.Where(name => name == simpleName); //Check if pouReferenceName is without postfix in POU program name list
            if (q1.Any())
                poname = q1.First();
            else if (q2.Any())
                poname = q2.First();
            else
            {   //Check if pouReferenceName is in CResource file list
                // Resource names are compared only with the full reference, extension included.
                var additionalcList = GetCResourceNameList();
                var q3 = additionalcList.Where(name => name == pouReferenceName); //Check if pouReferenceName is in POU program name list
                if (q3.Any())
                    poname = q3.First();
            }
            return poname;
        }

        /// <summary>
        /// Uses the same lookup order as FindCorrespondingPOUHandler, but over POUs of every
        /// language, and returns the POU type. When nothing matches, the result is
        /// default(PouType), the enum's zero value.
        /// </summary>
        public PouType FindCorrespondingPOUTypeHandler(string pouReferenceName)
        {
            PouType type = default(PouType); // set a default type;
            var pouList = GetPouListHandler(false);
            String simpleName = pouReferenceName.Replace(".h", string.Empty).Replace(".c", string.Empty);

            var pou1 = pouList.Where(pou => pou.Name == pouReferenceName);
            var pou2 = pouList.Where(pou => pou.Name == simpleName);
            if (pou1.Any())
                type = pou1.First().PouType;
            else if(pou2.Any())
                type = pou2.First().PouType;
            else
            {
                var additionalcList = GetCResourceListHandler();
                var q3 = additionalcList.Where(pou => pou.Name == pouReferenceName); //Check if pouReferenceName is in POU program name list
                if (q3.Any())
                    type = q3.First().PouType;
            }
            return type;
        }

        /// <summary>
        /// Returns the name of the first C-type global variable sheet, or an empty string when the
        /// project has none.
        /// </summary>
        public string GetCGlobalVarTableNameHandler()
        {
            var str = string.Empty;
            if (ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.C, out var pSheet))
            {
                str = pSheet.Name;
            }
            return str;
        }

        public string GetIdentifiedNameHandler()
        {
            return Name;
        }

        public bool IsEnableCPouActiveFunctionHandler()
        {
            return this.EnableCPouActiveFunction;
        }

        public List<Variable> InstanceList
        {
            // instance list will only be usable after pre-build event
            get { return gnuCcompiler.FbInstanceVarList; }
        }

        /// <summary>
        /// Runs the whole C build before the main compile and returns true only when every C step
        /// succeeded. It also returns false when there is no compiler or no C program, so false
        /// does not by itself mean an error was recorded. Errors go into the compiler's own error
        /// list, which GetAdditionalErrorMessagesEvent later exposes.
        /// </summary>
        public bool PreBuildEvent()
        {
            bool isCompileSucess = false;
            String compilerOutput = string.Empty;
            // Temporary files and all output buffers are cleared first, on every call, so
            // CompileSucessHandler reports 0 bytes rather than the previous build's sizes whenever
            // no new binaries are produced.
            gnuCcompiler?.DeleteTempFile();
            if (gnuCcompiler != null)
            {
                gnuCcompiler.ExecutionCode = null;
                gnuCcompiler.DataCode = null;
                gnuCcompiler.SourceCode = null;
                gnuCcompiler.DLLForSimulator = null;
                gnuCcompiler.MapForSimulator = null;
            }
            if (gnuCcompiler != null && IsCprogramsExisted())
            {
                // Starts as true; each later step can only switch it to false, and steps guarded
                // by it are skipped once it is false.
                isCompileSucess = true;
                // store FbInstanceVarList and allocatedVarAddress, 
                // gnuCcompiler.Initialization() will clear them later;
                var tmpFbInstanceVarList = gnuCcompiler.FbInstanceVarList;
                var tmpErrorMsgList = gnuCcompiler.ErrorMsgList;
                var tmpAllocatedVarAddress = gnuCcompiler.AllocatedVarAddress;

                // Initialization() clears the compiler's lists in place, so the references taken
                // just above still reach the lists that the steps below fill.
                gnuCcompiler.Initialization(); // clear all relevant temp vars; 

                // The exchange area bounds are used twice: to place the C global variables and to
                // check usage after compiling.
                int exchangeAreaAddStart = 0, exchangeAreaAddEnd = 0, exchangeAreaSize = 0;
                GetCdataExchangeInfo(ref exchangeAreaAddStart, ref exchangeAreaAddEnd, ref exchangeAreaSize);

                //Allocate address to C Global Variables
                Allocate_C_GlobalTable(GetCGlobalVarList(), exchangeAreaAddStart, exchangeAreaAddEnd, ref tmpErrorMsgList, ref tmpAllocatedVarAddress);

                //Create Virtual C FB Instance Global Variable List
                if (!CreateVirtualCFBInstGlobalVarList(ref tmpFbInstanceVarList))
                {
                    // A C function block for which no instance name could be found stops code
                    // generation. The exchange usage check and address release below still run.
                    ErrorMessage errorMessage = new ErrorMessage();
                    errorMessage.ItemType = ErrorListItemType.Error;
                    errorMessage.ErrorCode = @"0500.0314";
                    errorMessage.SourceType = SourceType.CompilerInConsistency;
                    errorMessage.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_CANT_CREATE_CFB_INSTANCE");
                    tmpErrorMsgList.Add(errorMessage);
                    isCompileSucess = false;
                }

                // The compiler receives only active C POU names when EnableCPouActiveFunction is
                // set.
                gnuCcompiler.SetPouNameList(GetC_PouNameList(EnableCPouActiveFunction));
                // The check looks at all POUs, active or not, for any C POU.
                if (isCompileSucess && GNU_C_CheckIfCSoruceCodeExists()) //only generate when .c exists
                {
                    String outputFilePath = gnuCcompiler.C_OutputFilePath;
                    String projectPath = GetProjectPath();
                    // With locked source, no files are regenerated and nothing is compiled. Only
                    // the address map is rebuilt from the existing CCodeData.bin and CCodeFile.bin
                    // in the project path.
                    if (IsGNU_C_SourceCodeLockedHandler())
                    {
                        if (isCompileSucess && !gnuCcompiler.CreateCcodeFunctionName2AddressMapFromMapFile(projectPath, outputFilePath, ref tmpErrorMsgList, "CCodeData.bin", "CCodeFile.bin"))
                            isCompileSucess = false;
                    }
                    else
                    {
                        //Create .c & .h file
                        var tmpGlobalVarList = GetCGlobalVarList();
                        IEnumerable<string> resourceFilePaths = null;
                        // A failed resource export counts as a failure only when the source folder
                        // does not exist afterwards; export errors are still added to the list.
                        if (isCompileSucess && !SaveAsCResourceFiles(gnuCcompiler.C_SourceFilePath, out resourceFilePaths, ref tmpErrorMsgList) && !Directory.Exists(gnuCcompiler.C_SourceFilePath))
                            isCompileSucess = false;
                        if (isCompileSucess && !gnuCcompiler.CreateCFiles(tmpGlobalVarList, ref tmpErrorMsgList))
                            isCompileSucess = false;

                        // Reset before the batch run fills it, so the dispatcher call below shows
                        // only this run's output.
                        compilerOutput = String.Empty;
                        if (isCompileSucess && !gnuCcompiler.CreateAndExeBatFile(ref compilerOutput, ref tmpErrorMsgList, "CCodeFile.bin", "CCodeData.bin"))
                            isCompileSucess = false;

                        // The output is queued to the WPF dispatcher at Background priority and is
                        // appended on the UI thread later. It runs even after a failed step; when
                        // the batch was skipped, the text is empty and a single blank line is
                        // appended.
                        WpfApplication.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            this.OutputCCompilerMessages(compilerOutput);
                        }));

                        // Unlike the steps above, this runs regardless of earlier failures, so its
                        // errors are also collected. Its file names are passed in the reverse
                        // order of the batch call's.
                        if (!gnuCcompiler.CreateCcodeFunctionName2AddressMapFromMapFile(projectPath, outputFilePath, ref tmpErrorMsgList, "CCodeData.bin", "CCodeFile.bin"))
                            isCompileSucess = false;
                    }
                }
                // calculate data exchange device usage;
                String Default_MemAllocate_Address = gnuCcompiler.Default_MemAllocate_Address;
                // Going over the limit only adds error 0500.0313 and leaves the return value
                // unchanged. For example, an area of 0..999 has size 1000, and a usage of 1001
                // reports the error.
                GNU_C_DataExchangeDeviceUsage = gnuCcompiler.GNU_C_GetDataExchangeDeviceUsage(Default_MemAllocate_Address, exchangeAreaAddStart, exchangeAreaAddEnd);
                if (GNU_C_DataExchangeDeviceUsage > exchangeAreaSize)
                {
                    ErrorMessage message = new ErrorMessage();
                    message.ItemType = ErrorListItemType.Error;
                    message.SourceType = SourceType.CompilerInConsistency;
                    message.ErrorCode = "0500.0313";//"Data-exchange device usage exceeds limit."
                    message.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_REACH_EXCHANGE_AREA_LIMIT");
                    tmpErrorMsgList.Add(message);
                }

                // unallocate address to C Global Variables
                tmpAllocatedVarAddress = gnuCcompiler.AllocatedVarAddress;
                // AllocatedVarAddress is re-read, then the addresses given to the C global sheet
                // at the start of this method are released.
                gnuCcompiler.UnAllocate_C_GlobalTable(GetCGlobalVarList(), ref tmpAllocatedVarAddress);
            }
            return isCompileSucess;

        }

        /// <summary>
        /// Prefers the open project's directory, then the application path from the path manager,
        /// then an empty string.
        /// </summary>
        private String GetProjectPath()
        {
            String path = BribeLorPathManager.Instance().Project?.Directory;
            if (path == null)
            {
                path = BribeLorPathManager.Instance().BribeLorPath;
                if (path == null)
                {
                    path = string.Empty;
                }
            }
            return path;
        }
        /// <summary>
        /// Ensures the folder exists, then exports every C resource file into it. Success is
        /// whatever the resource manager's export reports, and filePathList stays null when the
        /// folder cannot be created.
        /// </summary>
        private bool SaveAsCResourceFiles(string folder, out IEnumerable<string> filePathList, ref List<ErrorMessage> pErrorMsgList)
        {
            bool isSuccess = false;
            filePathList = null; // set initial value
            if (!Directory.Exists(folder))
            {
                if (!FileUtility.CreateDirectory(folder))
                {
                    ErrorMessage errorMessage = new ErrorMessage();
                    errorMessage.ItemType = ErrorListItemType.Error;
                    errorMessage.ErrorCode = @"0500.0316";
                    errorMessage.SourceType = SourceType.CompilerMessage;
                    errorMessage.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_CREATE_C_SOURCE_FILE_PATH_FAILURE");
                    pErrorMsgList.Add(errorMessage);
                    // Returns false with error 0500.0316 and no export attempt.
                    return isSuccess;
                }
            }
            else
            {
                //Need to delete exist file first , since SicPou/DycPou won't be changed;
                foreach (String resourceName in GetCResourceNameList())
                {
                    // Paths are built by plain concatenation, so the folder must already end with
                    // a separator: folder "out\" and resource "Util" give "out\Util.h".
                    if (System.IO.File.Exists(folder + resourceName + ".h"))
                        System.IO.File.Delete(folder + resourceName + ".h");

                    if (System.IO.File.Exists(folder + resourceName + ".c"))
                        System.IO.File.Delete(folder + resourceName + ".c");
                }
            }

            // The .h/.c files of each resource were deleted just before, so the export writes
            // every resource file afresh.
            isSuccess = ProgrammingProjectFunction.ProgrammingProject.CLangResourceManager.ExportFiles(folder, out filePathList);

            return isSuccess;
        }
        /// <summary>
        /// With no compiler, a fresh empty list is returned, so callers never get null.
        /// </summary>
        public List<ErrorMessage> GetAdditionalErrorMessagesEvent()
        {

            if (gnuCcompiler != null)
            {
                return gnuCcompiler.ErrorMsgList;
            }
            return new List<ErrorMessage>();
        }
        /// <summary>
        /// Returns the compiler's error list when it has no entries, otherwise a new empty list. In
        /// both cases the returned list is empty at the time of return and never null.
        /// </summary>
        public List<ErrorMessage> GetAdditionalInfoMessagesEvent()
        {
            List<ErrorMessage> infoMsg = null;
            //Append C OP memory usage
            if (gnuCcompiler != null && gnuCcompiler.ErrorMsgList.Count == 0)
            {
                infoMsg = gnuCcompiler.ErrorMsgList;
                var lang = UIFrameworkManager.LanguageManager;
                int exchangeAreaAddStart = 0, exchangeAreaAddEnd = 0, exchangeAreaSize = 0;
                GetCdataExchangeInfo(ref exchangeAreaAddStart, ref exchangeAreaAddEnd, ref exchangeAreaSize);
            }
            if (infoMsg == null)
                infoMsg = new List<ErrorMessage>();
            return infoMsg;
        }

        /// <summary>
        /// Builds an Information row of the form "title: usage/max unit". Title "ROM", usage 1200,
        /// max 65536 and unit "Bytes" give "ROM: 1200/65536 Bytes". A usage of -1 is shown as "--",
        /// giving "ROM: --/65536 Bytes".
        /// </summary>
        private void AppendCompilerInfo(string title, long usage, long max, string unit, ref List<ErrorMessage> pInfoMsgList)
        {
            ErrorMessage msg = new ErrorMessage();
            msg.ItemType = ErrorListItemType.Information;
            msg.SourceType = SourceType.CompilerMessage;
            msg.CompilerType = ErrorListType.Compiler;

            if (usage == -1)
            {
                msg.Description = title + ": " + "--" + "/" + max.ToString() + " " + unit;
            }
            else
            {
                msg.Description = title + ": " + usage.ToString() + "/" + max.ToString() + " " + unit;
            }
            pInfoMsgList.Add(msg);
        }
        /// <summary>
        /// Adds a source-memory warning when the compiled rate is over 100 percent and neither this
        /// build nor the earlier stage produced errors. It then clears the C FB instances and
        /// resets the address scan flag, and it always returns true.
        /// </summary>
        public bool PostBuildEvent(int preErrorCount)
        {
            // UpdateCompiledMessage fills this rate by reference; a value of, for example, 105.0
            // triggers the warning.
            double complateRate = 0;
            this.UpdateCompiledMessage(ref complateRate);
            if (complateRate > 100.0 && UIFrameworkManager.ErrorListManager.ErrorItemCount == 0 && preErrorCount == 0)
            {
                // ElementAt(1) requires the resource list to hold at least two rows.
                var sourceMemoryRes = this.ProgResourceList.ElementAt(1); // It's Source memory resource
                UIFrameworkManager.ErrorListManager.AddItem(new PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItem(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.Compiler, ErrorListItemType.Warning,
                        UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED") + ": " + sourceMemoryRes.Usage + ".\n" + UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED_SOLUTION")));
            }

            if (gnuCcompiler != null)
            {
                // Once cleared, InstanceList stays empty until the next PreBuildEvent fills it
                // again.
                gnuCcompiler.FbInstanceVarList.Clear(); // Clear FB_Instance_VarList 
                this.IsAddressUsageScanned = false;
            }
            return true;
        }

        /// <summary>
        /// Collects, in POU list order, the names of POUs written in C; with isPOUActiveOnly set,
        /// only active POUs are considered.
        /// </summary>
        public List<String> GetC_PouNameList(bool isPOUActiveOnly = false)
        {
            var pouList = GetPouListHandler(isPOUActiveOnly);
            POU pou = null;
            List<String> functionName2AddressMapList = new List<String>();
            for (int i = 0; i < pouList.Count; i++)
            {
                pou = pouList[i];
                if (pou.CodeLanguage == ProgrammingLanguage.C)
                {
                    functionName2AddressMapList.Add(pou.Name);
                }
            }
            return functionName2AddressMapList;
        }
        /// <summary>
        /// Copies the variables of the first C-type global sheet into a new list, or returns an
        /// empty list when there is no such sheet, so callers never get null.
        /// </summary>
        public List<Variable> GetCGlobalVarList()
        {
            List<Variable> pVarList = null;
            if (ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.C, out var pSheet))
            {
                pVarList = pSheet.GetVarVariables().ToList();
            }

            if (pVarList == null)
            {
                pVarList = new List<Variable>();
            }

            return pVarList;
        }

        /// <summary>
        /// Unlike GetCGlobalVarList, this returns null when the project has no Global-type sheet.
        /// </summary>
        public ObservableCollection<Variable> GetDefaultGlobalVarList()
        {
            ObservableCollection<Variable> variableWorkSheet = null;
            if (ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.Global, out var globalVariableWorkSheet))
            {
                variableWorkSheet = globalVariableWorkSheet.VariableWorkSheet;
            }
            return variableWorkSheet;
        }

        /// <summary>
        /// For each C function block, tries candidate names with counters 0, 1, 2 and so on, and
        /// adds the first acceptable one as a global instance variable. A null list, or a block
        /// whose every candidate is rejected, returns false at once, and the blocks after it are
        /// not processed.
        /// </summary>
        private bool CreateVirtualCFBInstGlobalVarList(ref List<Variable> Tmp_pVarLis)
        {
            if (Tmp_pVarLis == null)
                return false;

            var pouList = GetPouListHandler(EnableCPouActiveFunction);
            for (int i = 0; i < pouList.Count; i++)
            {
                var pou = pouList[i];
                if (pou.PouType == PouType.FUNCTION_BLOCK &&
                    pou.CodeLanguage == ProgrammingLanguage.C)
                {
                    for (int j = 0; j <= 0x7FFF; j++) // 0x7FFF is a magic number set by structure design
                    {
                        // The counter is written as uppercase hex after an "x", so j = 255 gives
                        // "xFF".
                        string xHex = string.Format("x{0:X}", j);
                        string FBInstanceName = pou.Name + C_FB_DEFAULT_INSTANCE_SUFFIX + xHex;
                        // Reaching this value means all 32767 candidates, counters 0 to 0x7FFE,
                        // were rejected.
                        if (j == 0x7FFF)
                        {
                            return false;
                        }
                        else if (!FBInstanceName.IsValidMultiLangIdentifier() || !FBInstanceName.IsLengthUnderLimit() ||
                                 !ProgrammingProjectFunction.KeyWordManager.IsValidObjectName(FBInstanceName) ||
                                 ProgrammingProjectFunction.ProgrammingProject.CheckIsObjectNameDuplicated(FBInstanceName))
                        {
                            // Rejected names include those that are not valid identifiers, are too
                            // long, are keywords or duplicate an existing project object; the next
                            // counter is then tried.
                            continue;
                        }
                        else
                        {
                            CFBInstanceVar_Add(pou.Name, FBInstanceName, ref Tmp_pVarLis);
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds an instance only when no variable in the list already has the function block's name
        /// as its data type, so each C function block type gets at most one instance in the list.
        /// </summary>
        private void CFBInstanceVar_Add(string FBName, string FBInsName, ref List<Variable> Tmp_pVarLis)
        {
            bool exist = false;
            if (Tmp_pVarLis != null)
            {
                for (int i = 0; i < Tmp_pVarLis.Count; i++)
                {
                    if ((Tmp_pVarLis[i].DataType).ToString() == FBName)
                    {
                        exist = true;
                        break;
                    }
                }
            }
            if (!exist)
            {
                // The instance is a VAR_GLOBAL of a derived type named after the function block,
                // with empty address, initial value and comment.
                Variable var = new Variable(FBInsName, new PelreLin.DranoVel.Tag.Type.DerivedType(FBName), VarScope.VAR_GLOBAL);
                var.Address = string.Empty;
                var.InitialValue = new SimpleValue { Value = string.Empty };
                var.Comment = string.Empty;
                Tmp_pVarLis.Add(var);
            }
        }

        /// <summary>
        /// Returns true as soon as any POU, active or not, is written in C.
        /// </summary>
        private bool GNU_C_CheckIfCSoruceCodeExists()
        {
            var pouList = GetPouListHandler(false);
            for (int i = 0; i < pouList.Count; i++)
            {
                if (pouList[i].CodeLanguage == ProgrammingLanguage.C)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends each line of the compiler output to the output window and reports whether there
        /// was any text. "a\r\nb" gives the lines "a" and "b"; an empty string still appends one
        /// empty line.
        /// </summary>
        private bool OutputCCompilerMessages(string compilerOutput)
        {
            var 	isGotCompilerMessage 		= compilerOutput != null && compilerOutput != string.Empty;
            var 	Lines 						= compilerOutput.Split(new string[] { Environment.NewLine, "\r\n", "\r", "\n" }, StringSplitOptions.None);

            foreach (String line in Lines)
            {
                UIFrameworkManager.OutputManager.AppendLine(line);
            }

            return isGotCompilerMessage;
        }

        /// <summary>
        /// Starts from the compiler's default exchange area, start default to size minus 1, so a
        /// size of 1000 gives an end of 999. If the first allocation unit exists, its current
        /// bounds replace the defaults. Returns true only in that second case.
        /// </summary>
        private bool GetCdataExchangeInfo(ref int addressExchangeStart, ref int addressExchangeEnd, ref int exchangeSize)
        {
            bool hasHwcFile = false;
            addressExchangeStart = this.gnuCcompiler.Address_Exchange_Start_Default;
            addressExchangeEnd = this.gnuCcompiler.Address_Exchange_Size - 1;
            exchangeSize = this.gnuCcompiler.Address_Exchange_Size;

            if (ispCompilationFunction.AllocationResourceManager != null &&
                ispCompilationFunction.AllocationResourceManager.AllocationUnitList != null &&
                ispCompilationFunction.AllocationResourceManager.AllocationUnitList.Count > 0)
            {
                addressExchangeStart = ispCompilationFunction.AllocationResourceManager.AllocationUnitList[0].CurrentLowerBound;
                addressExchangeEnd = ispCompilationFunction.AllocationResourceManager.AllocationUnitList[0].CurrentUpperBound;
                // The size counts both ends, so bounds 100..599 give 500.
                exchangeSize = Math.Abs(addressExchangeEnd - addressExchangeStart + 1);
                hasHwcFile = true;
            }

            return hasHwcFile;
        }

        /// <summary>
        /// Reports the C binary size as ROM usage, the data size as RAM usage and the exchange
        /// usage from the last PreBuildEvent. Null buffers count as 0 bytes. The values go to the
        /// ISP resource function under localized labels.
        /// </summary>
        public void CompileSucessHandler(object sender, CompileResultEventArgs e)
        {
            if (this.gnuCcompiler != null)
            {
                var lang = UIFrameworkManager.LanguageManager;
                Dictionary<string, long> usages = new Dictionary<string, long>();

                long romUsage = gnuCcompiler.ExecutionCode == null ? 0 : gnuCcompiler.ExecutionCode.Length;
                usages.Add(lang.GetString("PRG_C_BIN_USAGE"), romUsage);

                long ramUsage = (gnuCcompiler.DataCode == null ? 0 : gnuCcompiler.DataCode.Length);
                usages.Add(lang.GetString("PRG_C_VARIABLE_USAGE"), ramUsage);

                usages.Add(lang.GetString("PRG_C_DATA_EXCHANGE_USAGE"), GNU_C_DataExchangeDeviceUsage);
                (this.ispCompilationFunction.ProgResourceFunction as IspProgResourceFunction).RefreshAdditionalCompileResult(usages);
            }
        }

        /// <summary>
        /// After the base handling, points the ISP compilation and the C compiler output at a
        /// per-device temp folder. Device name "AS01" gives the temp path plus "\AS01"; an empty
        /// name uses the temp path itself.
        /// </summary>
        protected void OnDataChanged(string changeID, SourceId sourceId)
        {
            base.OnDataChanged(changeID, sourceId);
            String MyFBPath = (this.Name != null && this.Name != String.Empty) ? (FileUtility.GetTempFilePath() + "\\" + this.Name) : FileUtility.GetTempFilePath();
            if (ispCompilationFunction != null)
                ispCompilationFunction.ChangeTempFilePath(MyFBPath);

            if (gnuCcompiler != null)
            {
                // The compiler's output path gets a trailing backslash on top of the device
                // folder.
                gnuCcompiler.C_OutputFilePath = MyFBPath + "\\";
            }
        }

        #endregion

        #endregion
        /// <summary>
        /// Both constructors run the same device setup after the base constructor.
        /// </summary>
        public AS() : base()
        {
            InitialAsDevice();
        }

        public AS(PlcDdf ddf) : base(ddf)
        {
            InitialAsDevice();
        }

        public override PlcDeviceTypeCode DeviceTypeCode
        {
            get { return PlcDeviceTypeCode.AS; }
        }


        /// <summary>
        /// Each tool accessor reads and stores its node under a fixed string key. The setter is
        /// internal, so only this assembly can attach the node.
        /// </summary>
        public PelreLin.DranoVel.Plc.Function.Oscilloscope.PlcDataTracer DataTracer
        {
            get { return this.GetToolNode<Plc.Function.Oscilloscope.PlcDataTracer>("PLC_DATA_TRACER"); }
            internal set { this.AddToolNode("PLC_DATA_TRACER", value); }
        }

        public PelreLin.DranoVel.Plc.Function.Oscilloscope.PlcDataLogger DataLogger
        {
            get { return this.GetToolNode<Plc.Function.Oscilloscope.PlcDataLogger>("PlcDataLogger"); }
            internal set { this.AddToolNode("PlcDataLogger", value); }
        }

        public PelreLin.DranoVel.Plc.Function.EtherCAT.PlcEtherCAT PlcEtherCAT
        {
            get { return this.GetToolNode<Plc.Function.EtherCAT.PlcEtherCAT>(PlcEtherCAT.NODE_NAME); }
            internal set { this.AddToolNode(PlcEtherCAT.NODE_NAME, value); }
        }

        ///IOMapping部分：
        public PelreLin.DranoVel.Plc.Function.IOMapping.IOMappingManager IOMappingManager
        {
            get { return this.GetToolNode<Plc.Function.IOMapping.IOMappingManager>("HWC_IOMAP_IOMAPPING"); }
            internal set { this.AddToolNode("HWC_IOMAP_IOMAPPING", value); }
        }

        /// <summary>The resource rows of the compiler; index 1 is the source memory.</summary>
        public override IEnumerable<PelreLin.DranoVel.Programming.Compilation.Function.Resource.ProgResourceItem> ProgResourceList
        {
            // Null when there is no ISP compilation function or it has no resource function.
            get { return ispCompilationFunction?.ProgResourceFunction?.ProgResourceList; }
        }

        private string FilePath { get; set; }

        public override bool CanCompile
        {
            // Compiling is allowed when the device is editable, or when it is not editable but is
            // in online edit mode.
            get { return (!this.DeviceInfoObject.CanNotEdit) || this.DeviceInfoObject.IsOnlineEditMode; }
        }

        public override bool IsCompiled
        {
            // Compile state comes from the ISP compilation manager.
            get { return this.ispCompilationFunction.IspCompilationManager.IsCompiled; }
        }

        public override bool IsCompiling
        {
            get { return this.ispCompilationFunction.IspCompilationManager.IsCompiling; }
        }
        #region Event

        /// <summary>
        /// Compile Success Event
        /// </summary>
        public override event EventHandler IsCompiledSuccess;

        /// <summary>
        /// Compile Finish Event
        /// </summary>
        public override event Action CompileFinish;
        #endregion
    }
}
