/*
 * Turns a project's C global variable table, C resource files and C-language POUs into C sources,
 * builds them with a MinGW gcc batch file, and reads the results back as code and data binaries, a
 * function address table and RAM/ROM usage figures. The host supplies every project query (device
 * occupancy, POU lists, size limits, locked state, names) through Func events, and several methods
 * invoke these without a null check, so they must be subscribed first. The methods share state
 * left by earlier calls: C_POUNameList must be set before CreateCFiles, Allocate_C_GlobalTable
 * gives variables the D addresses that CreateCFiles turns into macros, and CreateAndExeBatFile
 * compiles what CreateCFiles wrote. CreateCcodeFunctionName2AddressMapFromMapFile then reads the
 * map file left by the build. UnAllocate_C_GlobalTable clears the allocation maps and sets the
 * compile flags from the error list.
 */
using PelreLin.DIAStudio.Programming.Compilation;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLinDranoVelCompilerCPouDLLCreatorWrapper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Compilation
{
    public class GNU_C_Compiler : ICCompilationManager
    {
        #region Constants
        /// <summary>
        /// Bin folder appended to NativeCPath for the DLL build; the wrapper in
        /// CreateDLLForSimulator receives it as its compiler path, while the main build uses
        /// GNUC_BIN_PATH.
        /// </summary>
        private const string GNUC_BIN_PATH_S = @"MinGW_S\bin_";
        /// <summary>
        /// Base name of the .h and .o pair that CreateDLLForSimulator copies from NativeCPath into
        /// the source folder before building the simulator DLL.
        /// </summary>
        private const string DELTA_INTERNAL_FUNC_NAME = "delta_internal_func";       
        /// <summary>
        /// Bin folder appended to NativeCPath; the generated batch file sets PATH to exactly this
        /// folder, so gcc, objcopy and objdump are looked up only there.
        /// </summary>
        private const string GNUC_BIN_PATH = @"MinGW\bin_";
        /// <summary>
        /// Copied from NativeCPath into the source folder by CreateCFiles, and included first by
        /// every generated .c file.
        /// </summary>
        private const string C_HeaderFileName = "Dheader.inc";
        /// <summary>
        /// Generated by CreateCFiles with one macro or pointer declaration per global variable and
        /// a prototype per POU, and included by every generated .c file.
        /// </summary>
        private const string C_GlobalVarHeaderFileName = "CGlobalVarHeader.inc";
        /// <summary>
        /// Linker script read straight from NativeCPath; the map, out and dis files below are
        /// written to the output folder by the batch file.
        /// </summary>
        private const string C_LinkFileName = "test.ld";
        private const string C_MapFileName = "test.map";
        private const string C_OutFileName = "test.out";
        private const string C_DisFileName = "test.dis";
        private const string C_BatFileName = "C_Compile.bat";
        /// <summary>
        /// The built-in function .c and .h files are copied from NativeCPath; the .c is always the
        /// last source on the gcc command line and the .h is included by every generated file.
        /// </summary>
        private const string C_BuildinFunctions_FileName_c = "delta_built_in_func.c";
        private const string C_BuildinFunctions_FileName_h = "delta_built_in_func.h";
        /// <summary>
        /// Generated file that gives each array variable a pointer to its D area; it is always the
        /// first source passed to gcc.
        /// </summary>
        private const string C_SetArrayAdrFileName_c = "delta_SetArrayFile.c";
        #endregion

        #region Member Variable
        /// <summary>
        /// Set true by Initialization and cleared by UnAllocate_C_GlobalTable only when the error
        /// list shows the build as finished.
        /// </summary>
        private bool isCompiling = false;
        private bool isCompiled = false;
        /// <summary>
        /// The three path fields use string.Empty to mean "not yet computed"; their getters fill
        /// them in lazily on first read.
        /// </summary>
        private string c_SourceFilePath = string.Empty;
        private string c_OutputFilePath = string.Empty;
        private string nativeCPath = string.Empty;

        /// <summary>
        /// Names of the C POUs; each name is both the generated file name (name + ".c") and the
        /// generated function name, and it is the key of AddressMapTable.
        /// </summary>
        private List<string> C_POUNameList;
        /// <summary>
        /// File names of the C resource POUs after the trailing letter fix-up in CreateCFiles; both
        /// gcc and the simulator DLL build compile every entry.
        /// </summary>
        private List<string> C_ResourceFileNameList;
        private List<POU> PouList_CResource;

        /// <summary>
        /// Together with the default start number 0, the default exchange area is D0 through D999,
        /// the range GNU_C_GetDataExchangeDeviceUsage scans when called with no arguments.
        /// </summary>
        public const int GNU_C_DEVICE_EXCHANGE_SIZE = 1000;
        public const int GNU_C_DEVICE_EXCHANGE_START_NO_DEFAULT = 0;
        public const int GNU_C_COMPILER_OPTIMIZE_LEVEL_DEFAULT_O2 = 2;
        public const int GNU_C_COMPILER_CFB_INS_NAME_MAX_NO = 32767;
        public int GNU_C_BIN_FILE_ROM_Usage;
        public int GNU_C_BIN_DATA_RAM_Usage;
        public int GNU_C_DataExchangeDeviceUsage;
        public int GNU_C_Resource_GlobalVariableUsage;

        /// <summary>
        /// Device letter used for automatic allocation; the allocation and usage code builds "D" +
        /// number directly.
        /// </summary>
        public const string DEFAULT_MEM_ALLOCATE_ADDRESS = "D";

        /// <summary>
        /// Next device number the allocator tries; Allocate_C_GlobalTable resets it to the area
        /// start and each successful allocation moves it just past the words taken.
        /// </summary>
        private int D_device_point;
        /// <summary>
        /// Read by GetFbInstanceName, which matches each entry's data-type text against a POU name,
        /// and cleared by Initialization.
        /// </summary>
        private List<Variable> fbInstanceVarList;
        private List<ErrorMessage> errorMsgList;
        private Dictionary<string, string> allocatedVarAddress;
        /// <summary>
        /// Maps an allocated address string such as "D10" or "D12.0" to the largest size in words
        /// recorded there; GNU_C_GetDataExchangeDeviceUsage sums these.
        /// </summary>
        private Dictionary<string, int> allocatedAddress;
        /// <summary>
        /// Created on first use; CreateCFiles clears its map, CreateAndExeBatFile fills it from the
        /// gcc map file, and the address table method adds or restores POU entries.
        /// </summary>
        private CRealAddressMapParser addressMapParser;

        /// <summary>
        /// Output names of the data binary (.data, .rdata and .rodata sections) and the code binary
        /// (.text section) cut from the linked file by objcopy.
        /// </summary>
        public const string c_BinDataFileName = "CCodeData.bin";
        public const string c_BinCodeFileName = "CCodeFile.bin";
        /// <summary>
        /// Written to the output folder by CreateCcodeFunctionName2AddressMapFromMapFile and
        /// deleted by DeleteTempFile.
        /// </summary>
        public const string C_AddressMapTableFileName = "CFB2AddressMapTable.map";
        public const string C_InstanceMapTableFileName = "CFB2InstanceMapTable.map";
        #endregion

        #region AS Simulator       
        /// <summary>
        /// DLL produced by the simulator wrapper in the output folder and loaded into
        /// DLLForSimulator when the wrapper returns 0.
        /// </summary>
        public const string c_DLLForSimulatorFileName = "CPouDLL.dll";
        /// <summary>
        /// Simulator address list, one line per AddressMapTable entry, written to the output
        /// folder.
        /// </summary>
        private const string C_MapFileNameForSimulator = "DllMap.txt";
        /// <summary>
        /// Input file for the DLL wrapper listing the POU and resource file names with their
        /// counts.
        /// </summary>
        private const string C_InfoFileNameForSimulator = "DllInfo.txt";
        /// <summary>
        /// CreateDLLForSimulator returns this text on success and the wrapper's nonzero result as a
        /// number string otherwise.
        /// </summary>
        private const string C_CreateDLLResultForSimulator_Success = "OK";
        public bool ShowCompilingMessage { get; set; } = true;
        #endregion

        #region Properties
        public bool ShowOutPut { get; set; }
        public bool ClearMsgBeforeStart { get; set; }

        public bool IsCompiling
        {
            get
            {
                return isCompiling;
            }
        }

        public bool IsCompiled
        {
            get
            {
                return isCompiled;
            }
        }

        public bool ContainDebugInfo { get; }
        public byte[] ExecutionCode { get; set; }
        public byte[] DataCode { get; set; }
        public byte[] DLLForSimulator { get; set; }
        public byte[] MapForSimulator { get; set; }
        public byte[] SourceCode { get; set; }
        public byte[] InitialValueByteArray { get; set; }

        public byte[] GetInitialValueCheckSum()
        {
            return null;
        }

        public void GenerateDownloadInitialValueByteArray()
        {
            return;
        }

        public void BackUpCompilationResult()
        {
            return;
        }

        public void RestoreCompilationResult()
        {
            return;
        }

        /// <summary>
        /// The array reference is copied into a local because OldCheckSum takes it by ref, so the
        /// caller's variable cannot be replaced; a null array throws on its Length.
        /// </summary>
        public uint GetCheckSum(byte[] bytecode)
        {
            byte[] tmp = bytecode;
            return CommProcessUtilies.OldCheckSum(ref tmp, tmp.Length);
        }

        /// <summary>
        /// Checksum over the whole of ExecutionCode as loaded by CreateAndExeBatFile; it throws if
        /// no build has filled that property.
        /// </summary>
        public uint GetExeCodeNewCheckSum()
        {
            byte[] code = ExecutionCode;
            return CommProcessUtilies.OldCheckSum(ref code, code.Length);
        }

        /// <summary>
        /// Same checksum over DataCode, cut down to its low 16 bits by the ushort cast.
        /// </summary>
        public ushort GetDataCodeCheckSum()
        {
            byte[] code = DataCode;
            return (ushort)CommProcessUtilies.OldCheckSum(ref code, code.Length);
        }

        public byte[] GenerateExecutionCodeWithHeader(byte[] initialValueByteArray)
        {
            return null;
        }

        /// <summary>
        /// Uses the backing field, which stays empty until C_OutputFilePath is first read or set;
        /// with an empty field the bare table file names are used as they are.
        /// </summary>
        public void DeleteTempFile()
        {
            ErrorMsgList.Clear();
            if (File.Exists(c_OutputFilePath + C_AddressMapTableFileName))
            {
                File.Delete(c_OutputFilePath + C_AddressMapTableFileName);
            }
            if (File.Exists(c_OutputFilePath + C_InstanceMapTableFileName))
            {
                File.Delete(c_OutputFilePath + C_InstanceMapTableFileName);
            }
        }

        public void AppendXml(XElement source)
        {
            //Nothing to do
        }

        public void ParseXml(XElement source)
        {
            //Nothing to do
        }

        public void Compile(Action continueWith)
        {
        }

        public void Compile()
        {
        }

        public void Check()
        {
        }

        public void AllCheck()
        {
        }

        public void Dispose()
        {
        }

        public void ProgramModified(object sender, ProjectModifiedEventArgs e)
        {
        }

        /// <summary>
        /// Both limit events must be subscribed: if either is null the result is false without
        /// comparing. With a ROM limit of 65536, a 70000-byte ExecutionCode fails even when
        /// DataCode fits.
        /// </summary>
        public bool IsValidExecutionLength()
        {
            bool isValid = false;
            if (C_ROM_MAX_SIZEEvent != null && ExecutionCode.Length <= C_ROM_MAX_SIZEEvent.Invoke()
                && C_RAM_MAX_SIZEEvent != null && DataCode.Length <= C_RAM_MAX_SIZEEvent.Invoke())
            {
                isValid = true;
            }
            return isValid;
        }

        public bool IsValidSourceLength()
        {
            return false;
        }
        #endregion

        #region event
        /// <summary>
        /// Each event below is a host-supplied query, and each Count property reports how many
        /// handlers are attached. Because they are Func delegates, when several handlers are
        /// attached only the last one's return value is seen.
        /// </summary>
        public event Func<string, bool, int> ExamIfSpaceHasBeenUsedEvent;
        public int ExamIfSpaceHasBeenUsedEventCount { get { return ExamIfSpaceHasBeenUsedEvent == null ? 0 : ExamIfSpaceHasBeenUsedEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Nonzero when the named device already appears in the C global variable table;
        /// GNU_C_GetDataExchangeDeviceUsage asks this before ExamIfSpaceHasBeenUsedEvent.
        /// </summary>
        public event Func<string, int> IfDeviceUsedInCGlobalVariableTableEvent;
        public int IfDeviceUsedInCGlobalVariableTableEventCount { get { return IfDeviceUsedInCGlobalVariableTableEvent == null ? 0 : IfDeviceUsedInCGlobalVariableTableEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Decides whether an address string is acceptable for a global variable; both the
        /// allocator and CreateCFiles stop with an error when it returns false.
        /// </summary>
        public event Func<string, bool> IsValidAutoVarAddressInTagEvent;
        public int IsValidAutoVarAddressInTagEventCount { get { return IsValidAutoVarAddressInTagEvent == null ? 0 : IsValidAutoVarAddressInTagEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Read once at the start of CreateCFiles and replaces PouList_CResource; a null result
        /// skips the resource checks and file writing.
        /// </summary>
        public event Func<List<POU>> GetCResourceListEvent;
        public int GetCResourceListEventCount { get { return GetCResourceListEvent == null ? 0 : GetCResourceListEvent.GetInvocationList().Length; } }

        public event Func<string, POU> GetCFakePouForAddressMapEvent;
        public int GetCFakePouForAddressMapEventCount { get { return GetCFakePouForAddressMapEvent == null ? 0 : GetCFakePouForAddressMapEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Called with the flag from IsEnableCPouActiveFunctionEvent; only the C-language POUs in
        /// its result get a generated .c file.
        /// </summary>
        public event Func<bool, List<POU>> GetPouListEvent;
        public int GetPouListEventCount { get { return GetPouListEvent == null ? 0 : GetPouListEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Called with a resource name and 1; any nonzero result is treated as a clash with a POU
        /// name and stops CreateCFiles.
        /// </summary>
        public event Func<string, int, int> CheckIfCresourcefileNameConflict2POUNameEvent;
        public int CheckIfCresourcefileNameConflict2POUNameEventCount { get { return CheckIfCresourcefileNameConflict2POUNameEvent == null ? 0 : CheckIfCresourcefileNameConflict2POUNameEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Getter and setter pairs hold the RAM and ROM usage outside this class; the address table
        /// method sets them and then reads them back for the limit checks.
        /// </summary>
        public event Func<long> GetGNU_C_Resource_GlobalVariableUsageEvent;
        public int GetGNU_C_Resource_GlobalVariableUsageEventCount { get { return GetGNU_C_Resource_GlobalVariableUsageEvent == null ? 0 : GetGNU_C_Resource_GlobalVariableUsageEvent.GetInvocationList().Length; } }

        public event Func<long, bool> SetGNU_C_Resource_GlobalVariableUsageEvent;
        public int SetGNU_C_Resource_GlobalVariableUsageEventCount { get { return SetGNU_C_Resource_GlobalVariableUsageEvent == null ? 0 : SetGNU_C_Resource_GlobalVariableUsageEvent.GetInvocationList().Length; } }

        public event Func<long> GetGNU_C_BIN_FILE_ROM_UsageEvent;
        public int GetGNU_C_BIN_FILE_ROM_UsageEventCount { get { return GetGNU_C_BIN_FILE_ROM_UsageEvent == null ? 0 : GetGNU_C_BIN_FILE_ROM_UsageEvent.GetInvocationList().Length; } }

        public event Func<long, bool> SetGNU_C_BIN_FILE_ROM_UsageEvent;
        public int SetGNU_C_BIN_FILE_ROM_UsageEventCount { get { return SetGNU_C_BIN_FILE_ROM_UsageEvent == null ? 0 : SetGNU_C_BIN_FILE_ROM_UsageEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Byte limits compared against the data and code binary lengths in IsValidExecutionLength
        /// and in the address table method.
        /// </summary>
        public event Func<long> C_RAM_MAX_SIZEEvent;
        public int C_RAM_MAX_SIZEEventCount { get { return C_RAM_MAX_SIZEEvent == null ? 0 : C_RAM_MAX_SIZEEvent.GetInvocationList().Length; } }

        public event Func<long> C_ROM_MAX_SIZEEvent;
        public int C_ROM_MAX_SIZEEventCount { get { return C_ROM_MAX_SIZEEvent == null ? 0 : C_ROM_MAX_SIZEEvent.GetInvocationList().Length; } }

        /// <summary>
        /// When true, the address table method restores addresses from the stored address map POU
        /// instead of the map file and reports usage as -1.
        /// </summary>
        public event Func<bool> IsGNU_C_SourceCodeLockedEvent;
        public int IsGNU_C_SourceCodeLockedEventCount { get { return IsGNU_C_SourceCodeLockedEvent == null ? 0 : IsGNU_C_SourceCodeLockedEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Its text goes verbatim into the gcc command line between the source list and the fixed
        /// flags, so it must be a complete option.
        /// </summary>
        public event Func<string> GetGNU_C_COMPILER_OPTIMIZE_LEVEL_Event;
        public int GetGNU_C_COMPILER_OPTIMIZE_LEVEL_EventCount { get { return GetGNU_C_COMPILER_OPTIMIZE_LEVEL_Event == null ? 0 : GetGNU_C_COMPILER_OPTIMIZE_LEVEL_Event.GetInvocationList().Length; } }

        public event Func<ProgrammingLanguage, string, string, POU> Add_CResourcePouEvent;
        public int Add_CResourcePouEventCount { get { return Add_CResourcePouEvent == null ? 0 : Add_CResourcePouEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Stores the "name address" lines as a text POU so that a later locked build can read them
        /// back through GetCFakePouForAddressMapEvent.
        /// </summary>
        public event Func<ProgrammingLanguage, string, string, POU> Add_CFakePouForAddressMapInfoEvent;
        public int Add_CFakePouForAddressMapInfoEventCount { get { return Add_CFakePouForAddressMapInfoEvent == null ? 0 : Add_CFakePouForAddressMapInfoEvent.GetInvocationList().Length; } }

        public event Func<string, bool> IsExistCFakePouForAddressMapInfoEvent;
        public int IsExistCFakePouForAddressMapInfoEventCount { get { return IsExistCFakePouForAddressMapInfoEvent == null ? 0 : IsExistCFakePouForAddressMapInfoEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Both lookups take the file name found in a gcc message; one gives the POU name shown in
        /// the error list, the other picks the line-number correction.
        /// </summary>
        public event Func<string, string> FindCorrespondingPOUEvent;
        public int FindCorrespondingPOUEventCount { get { return FindCorrespondingPOUEvent == null ? 0 : FindCorrespondingPOUEvent.GetInvocationList().Length; } }

        public event Func<string, PouType> FindCorrespondingPOUTypeEvent;
        public int FindCorrespondingPOUTypeEventCount { get { return FindCorrespondingPOUTypeEvent == null ? 0 : FindCorrespondingPOUTypeEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Name shown as the error Source for global variable table errors; through ?. an
        /// unsubscribed event gives a null Source.
        /// </summary>
        public event Func<string> GetCGlobalVarTableNameEvent;
        public int GetCGlobalVarTableNameEventCount { get { return GetCGlobalVarTableNameEvent == null ? 0 : GetCGlobalVarTableNameEvent.GetInvocationList().Length; } }

        /// <summary>
        /// Folder name appended to the native source and output roots; if unsubscribed, ?. yields
        /// null, which concatenates as empty, so both paths end in the root plus a backslash.
        /// </summary>
        public event Func<string> GetIdentifiedNameEvent;
        public int GetIdentifiedNameEventCount { get { return GetIdentifiedNameEvent == null ? 0 : GetIdentifiedNameEvent.GetInvocationList().Length; } }

        public event Func<bool> IsEnableCPouActiveFunctionEvent;
        public int IsEnableCPouActiveFunctionEventCount { get { return IsEnableCPouActiveFunctionEvent == null ? 0 : IsEnableCPouActiveFunctionEvent.GetInvocationList().Length; } }
        #endregion

        #region property
        public string Default_MemAllocate_Address { get { return DEFAULT_MEM_ALLOCATE_ADDRESS; } }
        public int Address_Exchange_Start_Default { get { return GNU_C_DEVICE_EXCHANGE_START_NO_DEFAULT; } }
        public int Address_Exchange_Size { get { return GNU_C_DEVICE_EXCHANGE_SIZE; } }

        /// <summary>
        /// Computed once from the native source root and the identified name, then cached; setting
        /// string.Empty makes the next read compute it again, and later changes to the identified
        /// name are not picked up until then.
        /// </summary>
        public string C_SourceFilePath
        {
            get
            {
                if (c_SourceFilePath == string.Empty)
                {
                    c_SourceFilePath = GunCdefinition.NativeCSourcePath + GetIdentifiedNameEvent?.Invoke() + @"\";
                }
                return c_SourceFilePath;
            }
            set
            {
                if (c_SourceFilePath != value)
                {
                    c_SourceFilePath = value;
                }
            }
        }
        
        /// <summary>
        /// Same lazy pattern for the output folder, where the batch file writes the map, out, bin
        /// and dis files and the simulator DLL.
        /// </summary>
        public string C_OutputFilePath
        {
            get
            {
                if (c_OutputFilePath == string.Empty)
                {
                    c_OutputFilePath = GunCdefinition.NativeCOutputPath + GetIdentifiedNameEvent?.Invoke() + @"\";
                }
                return c_OutputFilePath;
            }
            set
            {
                if (c_OutputFilePath != value)
                {
                    c_OutputFilePath = value;
                }
            }
        }

        /// <summary>
        /// An empty value falls back to GunCdefinition.NativeCPath; because folder and file names
        /// are appended directly, this path must end with a backslash.
        /// </summary>
        public string NativeCPath
        {
            get
            {
                if (nativeCPath == string.Empty)
                {
                    nativeCPath = GunCdefinition.NativeCPath;
                }
                return nativeCPath;
            }
            set
            {
                if (nativeCPath != value)
                {
                    nativeCPath = value;
                }
            }
        }

        /// <summary>
        /// Becomes the whole PATH in the generated batch file.
        /// </summary>
        private string C_CompilerPath
        {
            get { return NativeCPath + GNUC_BIN_PATH; }
        }

        private string C_DLL_CompilerPath
        {
            get { return NativeCPath + GNUC_BIN_PATH_S; }
        }

        private string C_DeltaInternalFileName
        {
            get
            {
                return DELTA_INTERNAL_FUNC_NAME;
            }
        }

        /// <summary>
        /// Source of Dheader.inc, the built-in function files, the linker script and the internal
        /// .h and .o files.
        /// </summary>
        private string C_DefFilesPath
        {
            get { return NativeCPath; }
        }

        /// <summary>
        /// This and the next three properties create their collection on first read, so callers
        /// never see null.
        /// </summary>
        public List<Variable> FbInstanceVarList
        {
            get
            {
                if (fbInstanceVarList == null)
                {
                    fbInstanceVarList = new List<Variable>();
                }
                return fbInstanceVarList;
            }
        }

        public List<ErrorMessage> ErrorMsgList
        {
            get
            {
                if (errorMsgList == null)
                {
                    errorMsgList = new List<ErrorMessage>();
                }
                return errorMsgList;
            }
        }

        public Dictionary<string, string> AllocatedVarAddress
        {
            get
            {
                if (allocatedVarAddress == null)
                {
                    allocatedVarAddress = new Dictionary<string, string>();
                }
                return allocatedVarAddress;
            }
        }

        public Dictionary<string, int> AllocatedAddress
        {
            get
            {
                if (allocatedAddress == null)
                {
                    allocatedAddress = new Dictionary<string, int>();
                }
                return allocatedAddress;
            }
        }

        public CRealAddressMapParser AddressMapParser
        {
            get
            {
                if (addressMapParser == null)
                {
                    addressMapParser = new CRealAddressMapParser();
                }
                return addressMapParser;
            }
        }

        

        #endregion

        #region method

        /// <summary>
        /// Goes through the setter; an empty argument leaves the field empty, so the getter later
        /// falls back to the default path.
        /// </summary>
        public GNU_C_Compiler(string nativeCPath)
        {
            NativeCPath = nativeCPath;
        }

        /// <summary>
        /// Finalizer that only empties and drops the two name lists.
        /// </summary>
        ~GNU_C_Compiler()
        {
            if (C_POUNameList != null)
            {
                C_POUNameList.Clear();
                C_POUNameList = null;
            }
            if (C_ResourceFileNameList != null)
            {
                C_ResourceFileNameList.Clear();
                C_ResourceFileNameList = null;
            }
        }

        /// <summary>
        /// Marks a build as started and removes the previous source and output folders, so the file
        /// existence checks after the batch run only see files from this build. The POU and
        /// resource name lists are left as they are.
        /// </summary>
        public void Initialization()
        {
            isCompiling = true;
            isCompiled = false;

            FbInstanceVarList.Clear();
            ErrorMsgList.Clear();
            DeleteCOutFiless();
            DeleteCSourceFiles();
        }

        /// <summary>
        /// Replaces the list contents with a copy of the given names; a null argument throws from
        /// AddRange.
        /// </summary>
        public void SetPouNameList(List<string> pouNameList)
        {
            if (C_POUNameList == null)
            {
                C_POUNameList = new List<string>();
            }
            C_POUNameList.Clear();
            C_POUNameList.AddRange(pouNameList);
        }

        /// <summary>
        /// CreateCFiles overwrites PouList_CResource with GetCResourceListEvent's result, so a
        /// value set here does not reach file generation.
        /// </summary>
        public void SetCResourceList(List<POU> pouList_CResource)
        {
            if (PouList_CResource == null)
            {
                PouList_CResource = new List<POU>();
            }
            PouList_CResource.Clear();
            PouList_CResource.AddRange(pouList_CResource);
        }

        /// <summary>
        /// Appends to whatever the list already holds; CreateCFiles clears and rebuilds the list
        /// from the resource POUs.
        /// </summary>
        public void SetResourceFileNameList(List<string> ResourceFileNameList)
        {
            if (C_ResourceFileNameList == null)
            {
                C_ResourceFileNameList = new List<string>();
            }          
            C_ResourceFileNameList.AddRange(ResourceFileNameList);
        }

        /// <summary>
        /// Deletes the output folder with all its contents, including the binaries, map and
        /// simulator DLL.
        /// </summary>
        public void DeleteCOutFiless()
        {
            if (Directory.Exists(C_OutputFilePath))
            {
                Directory.Delete(C_OutputFilePath, true);
            }
        }

        public void DeleteCSourceFiles()
        {
            if (Directory.Exists(C_SourceFilePath))
            {
                Directory.Delete(C_SourceFilePath, true);
            }
        }

        /// <summary>
        /// Walks every device number from start to end inclusive and adds up words in use. For a
        /// number that matches allocated keys, exactly "D&lt;n&gt;" or containing "D&lt;n&gt;." for
        /// bit addresses, it adds the allocated size when the table event reports the device,
        /// otherwise the occupancy the exam event reports, and then skips the rest of a multi-word
        /// entry. Example: D10 allocated with size 2 and reported by the table event as 2 adds 2
        /// and moves index to 11, so the loop resumes at D12.
        /// </summary>
        public int GNU_C_GetDataExchangeDeviceUsage(string devicePrefix = "D",
            int GNU_C_DataExchangeAreaStartNumber = GNU_C_DEVICE_EXCHANGE_START_NO_DEFAULT,
            int GNU_C_DataExchangeAreaEndNumber = GNU_C_DEVICE_EXCHANGE_START_NO_DEFAULT + GNU_C_DEVICE_EXCHANGE_SIZE - 1)
        {
            int GNU_C_DataExchangeDeviceUsage = 0;
            int deviceSizeUsed = 0;
            string deviceName = string.Empty;

            for (int index = GNU_C_DataExchangeAreaStartNumber; index <= GNU_C_DataExchangeAreaEndNumber; index++)
            {
                deviceName = "D" + index;
                var allocatedDevice = AllocatedAddress.Where(device => device.Key == deviceName || device.Key.Contains(deviceName + ".")).ToList();
                if (allocatedDevice.Count>0)
                {
                    foreach(var device in allocatedDevice)
                    {
                        deviceSizeUsed = 0;
                        if ((deviceSizeUsed = IfDeviceUsedInCGlobalVariableTableEvent(deviceName)) != 0)
                        {
                            GNU_C_DataExchangeDeviceUsage = GNU_C_DataExchangeDeviceUsage + device.Value;
                        }
                        else if ((deviceSizeUsed = ExamIfSpaceHasBeenUsedEvent(device.Key, false)) != 0)
                        {
                            GNU_C_DataExchangeDeviceUsage = GNU_C_DataExchangeDeviceUsage + deviceSizeUsed;
                        }

                        if (deviceSizeUsed > 1)
                        {
                            index = index + deviceSizeUsed - 1;
                        }
                    }
                }                
                else
                {
                    // Devices with no allocation still count when the table or the host reports
                    // them in use; here the reported size is added but no words are skipped.
                    deviceSizeUsed = 0;
                    if ((deviceSizeUsed = IfDeviceUsedInCGlobalVariableTableEvent(deviceName)) != 0)
                    {
                        GNU_C_DataExchangeDeviceUsage = GNU_C_DataExchangeDeviceUsage + deviceSizeUsed;
                    }
                    else if ((deviceSizeUsed = ExamIfSpaceHasBeenUsedEvent(deviceName, false)) != 0)
                    {
                        GNU_C_DataExchangeDeviceUsage = GNU_C_DataExchangeDeviceUsage + deviceSizeUsed;
                    }
                }
            }

            return GNU_C_DataExchangeDeviceUsage;
        }

        /// <summary>
        /// Gives each DINT, INT, BOOL or REAL global an address in the D exchange area and records
        /// it in the ref dictionary and AllocatedAddress. It stops at the first failure with one
        /// error whose Line is the variable's 1-based row, leaving earlier allocations in place.
        /// Variables of other types are skipped and get no address.
        /// </summary>
        public bool Allocate_C_GlobalTable(List<Variable> pCGlobalVarList,
            int GNU_C_DataExchangeAreaStartNumber,
            int GNU_C_DataExchangeAreaEndNumber,
            ref List<ErrorMessage> pErrorMsgList,
            ref Dictionary<string, string> allocatedVarAddress)
        {
            Variable pVar;
            int singleDataSize;
            int SIZE_ELEM_TYPE_INT_16 = 1;
            string datTypeStr = string.Empty;

            // Each call starts allocating again from the start of the area, not from where a
            // previous call stopped.
            D_device_point = GNU_C_DataExchangeAreaStartNumber;

            for (int index = 0; index < pCGlobalVarList.Count; index++)
            {
                pVar = pCGlobalVarList[index];
                // Array size comes from the element count; for example an array of 10 DINT gives
                // 10 × 2 = 20 words.
                if (pVar.DataType is ArrayType)
                {
                    SIZE_ELEM_TYPE_INT_16 = ((ArrayType)pVar.DataType).GetArrayCount();
                }
                else
                {
                    SIZE_ELEM_TYPE_INT_16 = 1;
                }
                datTypeStr = pVar.DataType.ToString();

                // DINT must be tested before INT, because the text "DINT" also contains "INT";
                // DINT and REAL take two 16-bit words per element, INT and BOOL one.
                if (datTypeStr.Contains(ElementaryDataType.DINT.ToString()))
                {
                    singleDataSize = 2 * SIZE_ELEM_TYPE_INT_16;
                }
                else if (datTypeStr.Contains(ElementaryDataType.INT.ToString()))
                {
                    singleDataSize = SIZE_ELEM_TYPE_INT_16;
                }
                else if (datTypeStr.Contains(ElementaryDataType.BOOL.ToString()))
                {
                    singleDataSize = SIZE_ELEM_TYPE_INT_16;
                }
                else if (datTypeStr.Contains(ElementaryDataType.REAL.ToString()))
                {
                    singleDataSize = 2 * SIZE_ELEM_TYPE_INT_16;
                }
                else
                {
                    continue;
                }

                // Only addresses accepted by the host are used; an address starting with 'W' is
                // cleared so a D address is allocated instead, an empty one is allocated, and any
                // other accepted address is kept as given.
                if (IsValidAutoVarAddressInTagEvent(pVar.Address))
                {
                    if (pVar.Address != string.Empty && pVar.Address[0] == 'W')
                    {
                        pVar.Address = string.Empty;
                    }

                    //do memory allocation
                    if (pVar.Address == string.Empty && AllocDeviceDfor_GNUC_GlobaleVariables(singleDataSize, ref pVar, GNU_C_DataExchangeAreaStartNumber, GNU_C_DataExchangeAreaEndNumber) == -1)
                    {
                        ErrorMessage errorMsg = new ErrorMessage();
                        errorMsg.ItemType = ErrorListItemType.Error;
                        errorMsg.Source = GetCGlobalVarTableNameEvent?.Invoke();
                        errorMsg.SourceType = SourceType.RESOURCE;
                        errorMsg.Line = index + 1;
                        errorMsg.ErrorItem = pVar.Name;
                        errorMsg.ErrorCode = "0500.0310";
                        errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_ALLOCATE_MEMORY_FAILURE");
                        pErrorMsgList.Add(errorMsg);
                        return false;
                    }

                    // AllocatedAddress keeps the largest size seen per address; for example two
                    // variables placed at D5 with sizes 1 and 2 leave D5 mapped to 2.
                    allocatedVarAddress[pVar.Name] = pVar.Address;
                    if (AllocatedAddress.ContainsKey(pVar.Address))
                    {
                        if (AllocatedAddress[pVar.Address] < singleDataSize)
                        {
                            AllocatedAddress[pVar.Address] = singleDataSize;
                        }
                    }
                    else
                    {
                        AllocatedAddress.Add(pVar.Address, singleDataSize);
                    }
                }
                else//如果自動變數位址不合法，直接報錯
                {
                    ErrorMessage errorMsg = new ErrorMessage();
                    errorMsg.ItemType = ErrorListItemType.Error;
                    errorMsg.Source = GetCGlobalVarTableNameEvent?.Invoke();
                    errorMsg.SourceType = SourceType.RESOURCE;
                    errorMsg.Line = index + 1;
                    errorMsg.ErrorItem = pVar.Name;
                    errorMsg.ErrorCode = "0500.0310";
                    errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_ALLOCATE_MEMORY_FAILURE");
                    pErrorMsgList.Add(errorMsg);
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Clears both allocation maps. The build counts as finished when there are no errors, or
        /// when the first entry has code 0500.0323, which CreateAndExeBatFile adds as a warning
        /// when the simulator DLL cannot be built; otherwise isCompiling stays true.
        /// </summary>
        public void UnAllocate_C_GlobalTable(List<Variable> pCGlobalVarList, ref Dictionary<string, string> allocatedVarAddress)
        {
            allocatedVarAddress.Clear();
            AllocatedAddress.Clear();

            //如果翻譯成功，則將x_isCompiling，設定為false；否則表示翻譯失敗仍在進行中。
            if (ErrorMsgList.Count == 0)
            {
                isCompiling = false;
                isCompiled = true;
            }
            if(ErrorMsgList.Count >= 1 && ErrorMsgList[0].ErrorCode == "0500.0323")
            {
                isCompiling = false;
                isCompiled = true;
            }
        }

        /// <summary>
        /// 創建.c file： 
        ///     將CResource + ST + LL 轉換成 .c 檔、 .h 檔、GlobalVar.h 檔
        /// </summary>
        /// <param name="pCGlobalVarList"></param>
        /// <param name="pErrorMsgList"></param>
        /// <returns></returns>
        public bool CreateCFiles(List<Variable> pCGlobalVarList, ref List<ErrorMessage> pErrorMsgList)
        {
            // Returns false at the first problem with one entry added to pErrorMsgList, except for
            // an empty address, which ends generation with no entry. Files written before that
            // point stay on disk.
            AddressMapParser.ClearAddressMap();//每次编译前先将AddressMap清空
            //檢查 CResource
            PouList_CResource = GetCResourceListEvent?.Invoke();
#region check resource file 
            // Any resource whose name the host reports as clashing with a POU name stops
            // generation before any folder or file is touched.
            for (int index = 0; PouList_CResource != null && index < PouList_CResource.Count; index++)
            {
                POU pPOU = PouList_CResource[index];
                if (CheckIfCresourcefileNameConflict2POUNameEvent(pPOU.Name, 1) != 0)
                {
                    ErrorMessage errorMsg = new ErrorMessage();
                    errorMsg.ItemType = ErrorListItemType.Error;
                    errorMsg.Source = pPOU.Name;
                    errorMsg.SourceType = SourceType.Pou;
                    errorMsg.ErrorCode = "0500.0315";
                    errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_FILE_NAME_CONFLICT");
                    pErrorMsgList.Add(errorMsg);
                    return false;
                }
            }
#endregion
#region check and create the required directory
            // Initialization deleted both folders, so they are normally recreated here.
            if (!Directory.Exists(C_SourceFilePath))
            {
                if (!FileUtility.CreateDirectory(C_SourceFilePath))
                {
                    ErrorMessage errorMsg = new ErrorMessage();
                    errorMsg.ItemType = ErrorListItemType.Error;
                    errorMsg.SourceType = SourceType.COMPILE;
                    errorMsg.ErrorCode = "0500.0316";
                    errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_CREATE_C_SOURCE_FILE_PATH_FAILURE");
                    pErrorMsgList.Add(errorMsg);
                    return false;
                }
            }
            if (!Directory.Exists(C_OutputFilePath))
            {
                if (!FileUtility.CreateDirectory(C_OutputFilePath))
                {
                    ErrorMessage errorMsg = new ErrorMessage();
                    errorMsg.ItemType = ErrorListItemType.Error;
                    errorMsg.SourceType = SourceType.COMPILE;
                    errorMsg.ErrorCode = "0500.0317";
                    errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_CREATE_C_OUTPUT_FILE_PATH_FAILURE");
                    pErrorMsgList.Add(errorMsg);
                    return false;
                }
            }

#endregion
#region create GlobalVariableHeaderFile
            // On a file's first inclusion the guard macro is not yet defined, so AUTOEXT expands
            // to nothing and the array pointers are plain declarations; a second inclusion in the
            // same file takes the #else branch and makes them extern.
            List<string> GlobalVariableInfoList = new List<string>();
            GlobalVariableInfoList.Clear();
            GlobalVariableInfoList.Add("#ifndef _CGlobalVarHeader_INC");
            GlobalVariableInfoList.Add("  #define _CGlobalVarHeader_INC");
            GlobalVariableInfoList.Add("  #define AUTOEXT");
            GlobalVariableInfoList.Add("#else");
            GlobalVariableInfoList.Add("  #define AUTOEXT extern");
            GlobalVariableInfoList.Add("#endif");
            GlobalVariableInfoList.Add("\r\n");
            GlobalVariableInfoList.Add("\r\n");

            #region 用於變數計數與地址檢查
            Variable pVar;
            int Word_no = 0;
            int Bit_no = 0;
            //for device pointer
            List<int> Word = new List<int>();
            //for SetArrayFile
            List<string> SetArrayFile_Sentences = new List<string>();
            SetArrayFile_Sentences.Clear();
            SetArrayFile_Sentences.Add("#include \"" + C_HeaderFileName + "\"");
            SetArrayFile_Sentences.Add("#include \"" + C_GlobalVarHeaderFileName + "\"");
            string datTypeStr = string.Empty;
            bool IsDataTypeArray = false;
            #endregion
#region Generate C Variable
            // Maps DINT to signed int, INT to signed short int, BOOL to unsigned short int and
            // REAL to float, in the same DINT-before-INT order as the allocator; other types are
            // skipped.
            for (int index = 0; index < pCGlobalVarList.Count; index++)
            {
                pVar = pCGlobalVarList[index];
                if (pVar.DataType is ArrayType)
                {
                    IsDataTypeArray = true;
                }
                else
                {
                    IsDataTypeArray = false;
                }
                datTypeStr = pVar.DataType.ToString();

                string datType = string.Empty;
                if (datTypeStr.Contains(ElementaryDataType.DINT.ToString()))
                {
                    datType = "signed int";
                }
                else if (datTypeStr.Contains(ElementaryDataType.INT.ToString()))
                {
                    datType = "signed short int";
                }
                else if (datTypeStr.Contains(ElementaryDataType.BOOL.ToString()))
                {
                    datType = "unsigned short int";
                }
                else if (datTypeStr.Contains(ElementaryDataType.REAL.ToString()))
                {
                    datType = "float";
                }
                else
                {
                    continue;
                }


                // A bit address such as "D12.3" gives Word_no 12 and Bit_no 3; "D40" gives Word_no
                // 40. The first character is dropped whatever letter it is, and a word part that
                // fails TryParse gives 0.
                var index_point_result = pVar.Address.IndexOf(".", 0);
                if (index_point_result > 0)
                {
                    Int32.TryParse(pVar.Address.Substring(1, index_point_result - 1), out Word_no);
                    int start_idx = index_point_result + 1;
                    Bit_no = pVar.Address != string.Empty ? Convert.ToInt32(pVar.Address.Substring(start_idx, pVar.Address.Length - start_idx)) : 0;
                }
                else if (IsValidAutoVarAddressInTagEvent(pVar.Address))
                {
                    Word_no = pVar.Address != string.Empty ? Convert.ToInt32(pVar.Address.Substring(1, pVar.Address.Length - 1)) : 0;
                }
                else
                {
                    ErrorMessage errorMsg = new ErrorMessage();
                    errorMsg.ItemType = ErrorListItemType.Error;
                    errorMsg.Source = GetCGlobalVarTableNameEvent?.Invoke();
                    errorMsg.SourceType = SourceType.RESOURCE;
                    errorMsg.Line = index + 1;
                    errorMsg.ErrorItem = pVar.Name;
                    errorMsg.ErrorCode = "0500.0013";
                    errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_DATA_TYPE_AND_ADDRESS_MISMATCH");
                    pErrorMsgList.Add(errorMsg);
                    return false;
                }

                // An empty address that the host check accepted reaches this point with Word_no 0
                // and ends generation with no error entry.
                if (pVar.Address == string.Empty)
                {
                    return false;
                }

                // Only a plain BOOL, compared exactly and not by Contains, becomes a bit field:
                // for Flag at D12.3 a word macro is emitted at byte offset 12*2 from the D base,
                // and Flag is defined as its bit3 member.
                if (datTypeStr == ElementaryDataType.BOOL.ToString() && IsDataTypeArray == false)
                {
                    string Word_string = "DELTA_D" + Word_no.ToString()+ "_WORD";
                    if (!Word.Contains(Word_no))
                    {
                        GlobalVariableInfoList.Add("#define " + Word_string + " (*(struct Bit_dev *) (DELTA_D_START_ADDR+" + Word_no.ToString() + "*2))");
                        Word.Add(Word_no);
                    }
                    GlobalVariableInfoList.Add("#define " + pVar.Name + " (" + Word_string + ".bit" + Bit_no.ToString() + ")");
                }
                else
                {
                    // Other scalars become a macro that dereferences a typed pointer at the word's
                    // byte offset; an INT array Buf at D100 instead gets a pointer declaration in
                    // the header and, in the SetArray file, a definition initialised to the base
                    // plus 100*2.
                    string RealAddress = "(DELTA_D_START_ADDR+" + Word_no.ToString() + "*2)";
                    if (IsDataTypeArray == true)
                    {
                        GlobalVariableInfoList.Add("AUTOEXT " + datType + " *" + pVar.Name + ";");
                        SetArrayFile_Sentences.Add(datType + " * " + pVar.Name + " = (" + datType + " *)" + RealAddress + ";");
                    }
                    else
                    {
                        GlobalVariableInfoList.Add("#define " + pVar.Name + " (* (" + datType + " *)" + RealAddress + ")");
                    }
                }
            }
#endregion
            // C_POUNameList must have been set beforehand; a null list throws here. Each POU gets
            // a prototype matching the void Name(void) body written further down.
            for (int index = 0; index < C_POUNameList.Count; index++)
            {
                GlobalVariableInfoList.Add("void " + C_POUNameList[index] + "();");
            }

            GlobalVariableInfoList.Add("\r\n");
            GlobalVariableInfoList.Add("#undef AUTOEXT");//強制標注為全域變數
            File.WriteAllLines(C_SourceFilePath + C_GlobalVarHeaderFileName, GlobalVariableInfoList);//将已排列的全局变量写入GlobalVarHeader.inc
            File.WriteAllLines(C_SourceFilePath + C_SetArrayAdrFileName_c, SetArrayFile_Sentences);

            SetArrayFile_Sentences.Clear();
#endregion
#region copy def_file to c_source_file_path
            // The files are overwritten if present; any copy failure stops generation with error
            // 0500.0324.
            try
            {
                File.Copy(C_DefFilesPath + C_HeaderFileName, C_SourceFilePath + C_HeaderFileName, true);//複製 Dheader.inc
                File.Copy(C_DefFilesPath + C_BuildinFunctions_FileName_c, C_SourceFilePath + C_BuildinFunctions_FileName_c, true);
                File.Copy(C_DefFilesPath + C_BuildinFunctions_FileName_h, C_SourceFilePath + C_BuildinFunctions_FileName_h, true);
            }
            catch (Exception)
            {
                ErrorMessage errorMsg = new ErrorMessage();
                errorMsg.ItemType = ErrorListItemType.Error;
                errorMsg.SourceType = SourceType.COMPILE;
                errorMsg.ErrorCode = "0500.0324";
                errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_COPY_FILE_FAILURE");
                pErrorMsgList.Add(errorMsg);
                return false;
            }
#endregion
#region CResource Pou
            //取得Resource Pou List
            //轉換Resource Pou為C檔
            POU pPou_CResource = null;
            List<string> sentencesList = new List<string>();
            List<string> included_h = new List<string>();
            if (C_ResourceFileNameList == null)
            {
                C_ResourceFileNameList = new List<string>();
            }
            C_ResourceFileNameList.Clear();
            for (int index = 0; PouList_CResource != null && index < PouList_CResource.Count; index++)
            {
                pPou_CResource = PouList_CResource[index];
                if (pPou_CResource.CodeLanguage == ProgrammingLanguage.C)
                {
                    string resourceFileName = pPou_CResource.Name;
                    // A trailing upper-case H or C is turned into lower case, so "UTIL.H" is
                    // written as "UTIL.h"; an empty name is kept, added to the list, but never
                    // written.
                    char LastChar = (resourceFileName != string.Empty ? resourceFileName.Last() : ' ');
                    if (LastChar == 'H')
                    {
                        resourceFileName = resourceFileName.Remove(resourceFileName.Length - 1);
                        resourceFileName += "h";
                    }
                    else if (LastChar == 'C')
                    {
                        resourceFileName = resourceFileName.Remove(resourceFileName.Length - 1);
                        resourceFileName += "c";
                    }

                    sentencesList.Clear();
                    C_ResourceFileNameList.Add(resourceFileName);
                    // Every resource header is remembered so each generated POU file includes it,
                    // which also changes the line offset used when gcc messages are mapped back.
                    if (resourceFileName.Contains(".h"))
                    {
                        included_h.Add(resourceFileName);
                    }

                    sentencesList.Add("#include \"" + C_HeaderFileName + "\"");
                    sentencesList.Add("#include \"" + C_GlobalVarHeaderFileName + "\"");
                    sentencesList.Add("#include \"" + C_BuildinFunctions_FileName_h + "\"");
                    for (int add_back = 1, i = 0; i < add_back; i++)
                    {
                        sentencesList.Add("\r\n");
                    }
                    // "\r\n" is listed before "\r" so a CRLF pair counts as one break and adds no
                    // blank line.
                    string[] readFileData = (pPou_CResource.CodeBody.CodeWorkSheet as TextWorkSheet).Text.Split(new[] { Environment.NewLine, "\r\n", "\r", "\n" }, StringSplitOptions.None);
                    sentencesList.AddRange(readFileData);

                    if (resourceFileName != string.Empty)
                    {
                        File.WriteAllLines(C_SourceFilePath + resourceFileName, sentencesList);// Pou 程式
                    }
                }
            }
#endregion
#region IEC POU
            // This event is invoked without a null check, so it must be subscribed before
            // CreateCFiles runs.
            bool IsEnableCPouActiveFunction = IsEnableCPouActiveFunctionEvent();
            var POUList = GetPouListEvent?.Invoke(IsEnableCPouActiveFunction);
            for (int index = 0; POUList != null && index < POUList.Count; index++)
            {
                pPou_CResource = POUList[index];

                // The file name is the POU name plus ".c", which is what CreateAndExeBatFile
                // passes to gcc for each C_POUNameList entry, so the two name sources must agree
                // for the sources to exist.
                if (pPou_CResource.CodeLanguage == ProgrammingLanguage.C)
                {
                    sentencesList.Clear();
                    // Three includes, one line per resource header, then the signature and brace
                    // put the body's first line at 6 plus the header count;
                    // NormalizeErrorLinesMessage subtracts 5 plus that count.
                    sentencesList.Add("#include \"" + C_HeaderFileName + "\"");
                    sentencesList.Add("#include \"" + C_GlobalVarHeaderFileName + "\"");
                    sentencesList.Add("#include \"" + C_BuildinFunctions_FileName_h + "\"");
                    for (int i = 0; i < included_h.Count; i++)
                    {
                        sentencesList.Add("#include \"" + included_h[i] + "\"");
                    }

                    sentencesList.Add("void " + pPou_CResource.Name + "(void)");
                    sentencesList.Add("{");

                    TextWorkSheet text = pPou_CResource.CodeBody.CodeWorkSheet as TextWorkSheet;
                    // A null body is replaced with an empty string and an empty body gives an
                    // empty function, so every C POU still yields a definition for its prototype.
                    if (text.Text == null)
                    {
                        text.Text = string.Empty;
                    }
                    if (text.Text != string.Empty)
                    {
                        string[] readFileData = text.Text.Split(new[] { Environment.NewLine, "\r\n", "\r", "\n" }, StringSplitOptions.None);
                        sentencesList.AddRange(readFileData);
                    }
                    sentencesList.Add("}");

                    File.WriteAllLines(C_SourceFilePath + pPou_CResource.Name + ".c", sentencesList);// Pou 程式
                }
            }
#endregion
            sentencesList.Clear();
            included_h.Clear();
            return true;
        }

        /// <summary>
        /// Builds and runs a batch file that compiles all generated sources in one gcc call and
        /// cuts the linked file into code and data binaries. It then tries the simulator DLL,
        /// deletes the source folder, and reports success only if all five expected outputs exist;
        /// only on success are the map parsed and ExecutionCode and DataCode loaded.
        /// </summary>
        public bool CreateAndExeBatFile(ref string compilerOutput, ref List<ErrorMessage> pErrorMsgList,
            string C_BinCodeFileName = GNU_C_Compiler.c_BinCodeFileName, string C_BinDataFileName = GNU_C_Compiler.c_BinDataFileName)
        {
            bool isSuccess = true;
            List<string> C_BatFileSentences = new List<string>();

            string Sentences = string.Empty;

            // Source order on the command line is the SetArray file, each POU .c, every resource
            // file including headers, then the built-in function .c; each path is quoted and
            // followed by a space.
            Sentences += "\"" + C_SourceFilePath + C_SetArrayAdrFileName_c + "\" ";//特殊變數設定檔，不可缺之檔案
            if (C_POUNameList == null)
            {
                C_POUNameList = new List<string>();
            }
            for (int i = 0; i < C_POUNameList.Count; i++)
            {
                Sentences += "\"" + C_SourceFilePath + C_POUNameList[i] + ".c" + "\" ";//使用者設定之程式  ex. main.c demo.c
            }
            if (C_ResourceFileNameList == null)
            {
                C_ResourceFileNameList = new List<string>();
            }
            for (int i = 0; i < C_ResourceFileNameList.Count; i++)
            {
                Sentences = Sentences + "\"" + C_SourceFilePath + C_ResourceFileNameList[i] + "\" ";//使用者設定之程式  ex. main.c demo.c
            }
            Sentences += "\"" + C_SourceFilePath + C_BuildinFunctions_FileName_c + "\" ";

            //创建数据存储目录
            if (!Directory.Exists(C_SourceFilePath))
            {
                FileUtility.CreateDirectory(C_SourceFilePath);
            }

            //创建编译结果目录
            if (!Directory.Exists(C_OutputFilePath))
            {
                FileUtility.CreateDirectory(C_OutputFilePath);
            }

            //創建BAT檔案
            C_BatFileSentences.Add("@echo off");
            C_BatFileSentences.Add("REM setpath");
            // PATH is replaced rather than extended for the batch session, so only the tools in
            // the selected bin folder are found.
            C_BatFileSentences.Add("set PATH=" + C_CompilerPath);
            C_BatFileSentences.Add("REM compile c code");
            C_BatFileSentences.Add("echo compilation:  ...");
            // -nostartfiles and -nostdlib leave out the C runtime start-up and libraries, -T uses
            // the linker script from NativeCPath, and -Wl,-Map writes the map file that the
            // address parser reads later.
            C_BatFileSentences.Add("mingw32-gcc.exe " 
                + Sentences 
                + GetGNU_C_COMPILER_OPTIMIZE_LEVEL_Event.Invoke()
                + " -static -nostartfiles -nostdlib -ffast-math "
                + " -T\"" + C_DefFilesPath + C_LinkFileName + "\""
                + " -Wl,-Map,\"" + C_OutputFilePath + C_MapFileName +"\""
                + " -o \"" + C_OutputFilePath + C_OutFileName + "\"");

            C_BatFileSentences.Add("");
            // After each step a nonzero ERRORLEVEL jumps to :exit, so later outputs are never
            // created and the existence check below fails.
            C_BatFileSentences.Add("if %ERRORLEVEL% == 0 (");
            C_BatFileSentences.Add("    echo compilation: finished.");
            C_BatFileSentences.Add("  ) ELSE (");
            C_BatFileSentences.Add("    echo compilation: error occurred.");
            C_BatFileSentences.Add("    goto exit");
            C_BatFileSentences.Add("  )");
            C_BatFileSentences.Add("");

            C_BatFileSentences.Add("REM generate binary file");
            C_BatFileSentences.Add("echo generate test.bin ...");
            // Code and data are cut from the same linked file: .text goes to the code binary;
            // .data, .rdata and .rodata go to the data binary.
            C_BatFileSentences.Add("objcopy.exe -O binary --only-section=.text \"" + C_OutputFilePath + C_OutFileName + "\" \"" + C_OutputFilePath + C_BinCodeFileName+"\"");
            C_BatFileSentences.Add("objcopy.exe -O binary -j .data -j .rdata -j .rodata  \"" + C_OutputFilePath + C_OutFileName + "\" \"" + C_OutputFilePath + C_BinDataFileName + "\"");

            C_BatFileSentences.Add("");
            C_BatFileSentences.Add("if %ERRORLEVEL% == 0 (");
            C_BatFileSentences.Add("    echo generate bin file: finished");
            C_BatFileSentences.Add("  ) ELSE (");
            C_BatFileSentences.Add("    echo generate bin file: error occurred.");
            C_BatFileSentences.Add("    goto exit");
            C_BatFileSentences.Add("  )");
            C_BatFileSentences.Add("");
            C_BatFileSentences.Add("REM generate disassembly file");
            C_BatFileSentences.Add("echo generate dis file ...");
            C_BatFileSentences.Add("objdump.exe -h -D \"" + C_OutputFilePath + C_OutFileName + "\"  > \"" + C_OutputFilePath + C_DisFileName);
            C_BatFileSentences.Add("");
            C_BatFileSentences.Add("if %ERRORLEVEL% == 0 (");
            C_BatFileSentences.Add("    echo generate dis file: finished");
            C_BatFileSentences.Add("  ) ELSE (");
            C_BatFileSentences.Add("    echo generate dis file: error occurred.");
            C_BatFileSentences.Add("    goto exit");
            C_BatFileSentences.Add("  )");
            C_BatFileSentences.Add("");
            C_BatFileSentences.Add(":exit");

            File.WriteAllLines(C_SourceFilePath + C_BatFileName, C_BatFileSentences);//將每個命令存成檔案

            //執行 Bat 檔
            string batFileDirectory = AddQuotesToSpaceInString(C_SourceFilePath + C_BatFileName);
            // Blocks until the batch file finishes; gcc error lines found on stderr are added to
            // pErrorMsgList as compile errors.
            ExecuteCommand(batFileDirectory, ref compilerOutput, ref pErrorMsgList);
            
            // The simulator DLL is only tried when the code binary exists; a failure is recorded
            // as a warning with code 0500.0323 and the wrapper's result, so the main build can
            // still count as finished.
            if(File.Exists(C_OutputFilePath + C_BinCodeFileName))
            {
                string createDLLResult = CreateDLLForSimulator();
                if (createDLLResult == C_CreateDLLResultForSimulator_Success)
                {
                    DLLForSimulator = FileToByteArray(C_OutputFilePath + c_DLLForSimulatorFileName);
                }
                else
                {
                    var newErrorMsg = new ErrorMessage();
                    newErrorMsg.ItemType = ErrorListItemType.Warning;
                    newErrorMsg.ErrorCode = "0500.0323";
                    newErrorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_CREATE_C_SIMULATOR_FILE_FAILURE") + " (" + createDLLResult + ")";
                    pErrorMsgList.Add(newErrorMsg);

                    // "-1" means the internal .h or .o file could not be copied, so a second
                    // warning with the copy-failure code is added.
                    if (createDLLResult == "-1")
                    {
                        var newErrorMsg2 = new ErrorMessage();
                        newErrorMsg2.ItemType = ErrorListItemType.Warning;
                        newErrorMsg2.ErrorCode = "0500.0324";
                        newErrorMsg2.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_COPY_FILE_FAILURE") ;
                        pErrorMsgList.Add(newErrorMsg2);
                    }

                    // Write compile C source code error to ErrorList
                    var filePath = string.Empty;
                    var address2FbFile_notExist_or_empty = false;
                    // Looks for the first non-empty per-file message file under DllFolder\Obj,
                    // checking POU names before resource base names; only that one file is turned
                    // into warnings, with MsgSource 1 because those paths use '/'.
                    for (int index = 0; index < C_POUNameList.Count; index++)
                    {
                        filePath = C_SourceFilePath + @"DllFolder\Obj\" + C_POUNameList[index] + ".txt";
                        if (File.Exists(filePath) && new FileInfo(filePath).Length > 0)
                        {
                            address2FbFile_notExist_or_empty = true;
                            break;
                        }
                    }
                    if (!address2FbFile_notExist_or_empty)
                    {
                        for (int index = 0; index < C_ResourceFileNameList.Count; index++)
                        {
                            string fileName = Path.GetFileNameWithoutExtension(C_ResourceFileNameList[index]);
                            filePath = C_SourceFilePath + @"DllFolder\Obj\" + fileName + ".txt";
                            if (File.Exists(filePath) && new FileInfo(filePath).Length > 0)
                            {
                                address2FbFile_notExist_or_empty = true;
                                break;
                            }
                        }
                    }

                    if(address2FbFile_notExist_or_empty)
                    {
                        var stdError = File.ReadAllText(filePath);
                        NormalizeErrorLinesMessage(stdError, ref pErrorMsgList, 1);
                    }                    
                }
            }

            // The generated sources and the batch file are removed here, before the output checks;
            // the output folder is kept.
            DeleteCSourceFiles();

            //檢查檔案是否都存在
            if (!File.Exists(C_OutputFilePath + C_MapFileName) || !File.Exists(C_OutputFilePath + C_OutFileName)
                || !File.Exists(C_OutputFilePath + C_BinCodeFileName) || !File.Exists(C_OutputFilePath + C_BinDataFileName) || !File.Exists(C_OutputFilePath + C_DisFileName))
            {
                AddressMapParser.ClearAddressMap();//编译失败，则将AddressMapParser清空
                isSuccess = false;
            }
            else
            {
                AddressMapParser.ParsingAddressMap(C_OutputFilePath + C_MapFileName);
                ExecutionCode = FileToByteArray(C_OutputFilePath + C_BinCodeFileName);
                DataCode = FileToByteArray(C_OutputFilePath + C_BinDataFileName);
            }
            return isSuccess;
        }

        /// <summary>
        /// 产生C Pou函数AddressMapTable及模块instance配对表文件
        /// </summary>
        /// <param name="Prj_Path"></param>
        /// <param name="C_OutputFile_Dir"></param>
        /// <param name="pErrorMsgList"></param>
        /// <param name="C_BinDataFileName"></param>
        /// <param name="C_BinCodeFileName"></param>
        /// <returns></returns>
        public bool CreateCcodeFunctionName2AddressMapFromMapFile(string Prj_Path,
            string C_OutputFile_Dir,
            ref List<ErrorMessage> pErrorMsgList, 
            string C_BinDataFileName = GNU_C_Compiler.c_BinDataFileName, 
            string C_BinCodeFileName = GNU_C_Compiler.c_BinCodeFileName)
        {
            // Fills AddressMapParser.AddressMapTable with one address per POU and writes the
            // address map and instance map tables to C_OutputFile_Dir. When the source is not
            // locked, addresses come from the map file and RAM and ROM usage are checked against
            // the limits; when locked, addresses are restored from the stored address map POU and
            // usage is set to -1. Errors set the result to false but the table files are still
            // written; only a failure to create the folder returns early.
            bool isSuccess = true;
            string address = string.Empty;
            int GNU_C_Resource_GlobalVariableUsage = 0;
            List<string> textWrite = new List<string>(); // The strings of AddressMapTable
            List<string> instanceWrite = new List<string>(); // The strings of InstanceTable

            if(!IsGNU_C_SourceCodeLockedEvent.Invoke())
            {
                for (int index = 0; index < C_POUNameList.Count; index++)
                {
                    // Also accumulates the global variable usage reported by the parser through
                    // the ref argument.
                    address = AddressMapParser.GetInformationFromMapFile(C_OutputFile_Dir + C_MapFileName, C_POUNameList[index], ref GNU_C_Resource_GlobalVariableUsage);

                    // An address is accepted only if it starts with "FFD"; the first POU that
                    // fails adds error 0500.0320 and stops the lookup, so later POUs get no entry.
                    if (address == string.Empty || address.Substring(0, 3) != "FFD")
                    {
                        ErrorMessage errorMsg = new ErrorMessage();
                        errorMsg.ItemType = ErrorListItemType.Error;
                        errorMsg.SourceType = SourceType.COMPILE;
                        errorMsg.ErrorCode = "0500.0320";
                        errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_CANNOT_FIND_FUNCTION_ADDRESS");
                        pErrorMsgList.Add(errorMsg);
                        isSuccess = false;
                        break;
                    }
                    else
                    {
                        AddressMapParser.AddressMapTable[C_POUNameList[index]] = address;
                        textWrite.Add(C_POUNameList[index] + " " + address);
                    }
                }

                // The lines, each a POU name, one space and the address, are joined with CRLF and
                // stored as a text POU so a locked build can rebuild the table from them.
                if (textWrite.Count > 0)
                {
                    string addressMapInfoContents = string.Empty;
                    foreach (string line in textWrite)
                    {
                        addressMapInfoContents += line + "\r\n";
                    }
                    Add_CFakePouForAddressMapInfoEvent?.Invoke(ProgrammingLanguage.C, PouType.C_ADDRESS_MAP.ToString(), addressMapInfoContents);
                }

                #region creating spl files for AS Simulator
                //产生spl文件给模拟器
                var C_VariableAddressMaps = new List<string>();
                // Every entry currently in AddressMapTable becomes a line of "0x", the address, a
                // space and the name; the file is rewritten and its bytes kept in MapForSimulator.
                foreach (var elem in AddressMapParser.AddressMapTable)
                {
                    C_VariableAddressMaps.Add("0x" + elem.Value + " " + elem.Key);
                }

                var SPLFilePath = C_OutputFile_Dir + C_MapFileNameForSimulator;
                if (File.Exists(SPLFilePath))
                {
                    File.Delete(SPLFilePath);
                }
                File.WriteAllLines(SPLFilePath, C_VariableAddressMaps);

                MapForSimulator = FileToByteArray(SPLFilePath);
                #endregion
            }
            else
            {
                // Invoked without a null check. Only lines that split on single spaces into
                // exactly two fields are used; if no stored POU exists, the table is left
                // untouched and textWrite stays empty.
                POU addressMapInfoPOU = GetCFakePouForAddressMapEvent(PouType.C_ADDRESS_MAP.ToString());
                if (addressMapInfoPOU != null)
                {
                    AddressMapParser.AddressMapTable.Clear();

                    string[] readFileData = (addressMapInfoPOU.CodeBody.CodeWorkSheet as TextWorkSheet).Text.Split(new[] { Environment.NewLine, "\r\n", "\r", "\n" }, StringSplitOptions.None);
                    string pouName = string.Empty;
                    foreach(var line in readFileData)
                    {
                        string[] infos = line.Split(new char[] { ' ' });
                        if (infos.Length == 2)
                        {
                            pouName = infos[0];
                            address = infos[1];
                            AddressMapParser.AddressMapTable[pouName] = address;
                            textWrite.Add(line);
                        }
                    }
                }
            }

            if (!Directory.Exists(C_OutputFile_Dir))
            {
                if(!FileUtility.CreateDirectory(C_OutputFile_Dir))
                {
                    ErrorMessage errorMsg = new ErrorMessage();
                    errorMsg.ItemType = ErrorListItemType.Error;
                    errorMsg.SourceType = SourceType.COMPILE;
                    errorMsg.ErrorCode = "0500.0317";
                    errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_CREATE_C_OUTPUT_FILE_PATH_FAILURE");
                    pErrorMsgList.Add(errorMsg);
                    return false;
                }
            }
            // The old table file is always deleted; a new one is written only when the table has
            // entries.
            if (File.Exists(C_OutputFile_Dir + C_AddressMapTableFileName))
            {
                File.Delete(C_OutputFile_Dir + C_AddressMapTableFileName);
            }
            if (AddressMapParser.AddressMapTable.Count > 0)
            {
                File.WriteAllLines(C_OutputFile_Dir + C_AddressMapTableFileName, textWrite);
            }

            // Update FB & Instance Information 
            for (int index = 0; index < C_POUNameList.Count; index++)
            {
                var instanceName = GetFbInstanceName(C_POUNameList[index]);
                if (instanceName != string.Empty)
                {
                    instanceWrite.Add(C_POUNameList[index] + " " + instanceName);
                }
            }
            if (File.Exists(C_OutputFile_Dir + C_InstanceMapTableFileName))
            {
                File.Delete(C_OutputFile_Dir + C_InstanceMapTableFileName);
            }
            File.WriteAllLines(C_OutputFile_Dir + C_InstanceMapTableFileName, instanceWrite);

#region BIN檔大小檢查
            if (IsGNU_C_SourceCodeLockedEvent.Invoke())
            {
                SetGNU_C_BIN_FILE_ROM_UsageEvent.Invoke(-1);
                SetGNU_C_Resource_GlobalVariableUsageEvent.Invoke(-1);//由於沒有編譯因此填入-1(可使DI functin不顯示RAM/ROM訊息)
            }
            else
            {
                // The value from the map file is set first and then replaced, so the usage finally
                // stored is the data binary's byte length, or 0 when that file is missing.
                SetGNU_C_Resource_GlobalVariableUsageEvent.Invoke(GNU_C_Resource_GlobalVariableUsage);

                string fileName = C_OutputFile_Dir + C_BinDataFileName;
                if (File.Exists(fileName))
                {
                    long file_length = new FileInfo(fileName).Length;
                    SetGNU_C_Resource_GlobalVariableUsageEvent.Invoke(file_length);
                }
                else
                {
                    SetGNU_C_Resource_GlobalVariableUsageEvent.Invoke(0);
                }

                // For example, a 70000-byte code binary against a 65536-byte ROM limit adds error
                // 0500.0312 and makes the result false; the RAM check works the same way with the
                // data binary.
                if (GetGNU_C_Resource_GlobalVariableUsageEvent.Invoke() > C_RAM_MAX_SIZEEvent.Invoke())
                {
                    ErrorMessage errorMsg = new ErrorMessage();
                    errorMsg.ItemType = ErrorListItemType.Error;
                    errorMsg.ErrorCode = "0500.0311";
                    errorMsg.SourceType = SourceType.RESOURCE;
                    errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_REACH_RAM_LIMIT");
                    pErrorMsgList.Add(errorMsg);
                    isSuccess = false;
                }

                long ifail = 0;
                if (File.Exists(C_OutputFile_Dir + C_BinCodeFileName))
                {
                    ifail = new FileInfo(C_OutputFile_Dir + C_BinCodeFileName).Length;
                }
                SetGNU_C_BIN_FILE_ROM_UsageEvent.Invoke(ifail);
                if (GetGNU_C_BIN_FILE_ROM_UsageEvent.Invoke() > C_ROM_MAX_SIZEEvent.Invoke())
                {
                    ErrorMessage errorMsg = new ErrorMessage();
                    errorMsg.ItemType = ErrorListItemType.Error;
                    errorMsg.ErrorCode = "0500.0312";
                    errorMsg.SourceType = SourceType.RESOURCE;
                    errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_REACH_ROM_LIMIT");
                    pErrorMsgList.Add(errorMsg);
                    isSuccess = false;
                }
            }
#endregion

            return isSuccess;
        }

        #endregion

        #region AS Simulator
        public string CreateDLLForSimulator()
        {
            var lines = new List<string>();
            lines.Add(C_POUNameList.Count.ToString());
            for (int i = 0; i < C_POUNameList.Count; i++)
            {
                lines.Add(C_POUNameList[i] + ".c");
            }
            lines.Add(C_ResourceFileNameList.Count.ToString());
            for (int i = 0; i < C_ResourceFileNameList.Count; i++)
            {
                lines.Add(C_ResourceFileNameList[i]);
            }
            File.WriteAllLines(C_SourceFilePath + C_InfoFileNameForSimulator, lines);

            // Any copy failure returns "-1" without calling the wrapper.
            try
            {
                File.Copy(C_DefFilesPath + C_DeltaInternalFileName + ".h", C_SourceFilePath + C_DeltaInternalFileName + ".h", true);
                File.Copy(C_DefFilesPath + C_DeltaInternalFileName + ".o", C_SourceFilePath + C_DeltaInternalFileName + ".o", true);
            }
            catch(Exception)
            {
                return "-1";
            }

            var cinfoFilePath = C_SourceFilePath + C_InfoFileNameForSimulator;
            var cOutputFilePath = C_OutputFilePath;
            CPouDLLCreatorWrapper wrapper = new CPouDLLCreatorWrapper();
            // The wrapper gets the info file, the output folder and the alternate bin folder; 0
            // maps to "OK" and any other value is returned as its number text.
            int result = wrapper.CallCreateDLLForASSimulaotr(cinfoFilePath, cOutputFilePath, C_DLL_CompilerPath);
            string retValue = C_CreateDLLResultForSimulator_Success;
            if (result != 0)
            {
                retValue = result.ToString();
            }
            return retValue;
        }
        #endregion

        #region private method

        /// <summary>
        /// Opens the file read-only and returns its entire content, sized from the file length.
        /// </summary>
        private byte[] FileToByteArray(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (BinaryReader r = new BinaryReader(fs))
            {
                long file_length = new FileInfo(fileName).Length;
                return r.ReadBytes((int)file_length);
            }
        }

        /// <summary>
        /// Runs the command through cmd /c with no window, reading the whole of stderr and then the
        /// whole of stdout. compilerOutput is rebuilt as the normalized stderr, a newline, the
        /// stdout text, and the elapsed time; for example 12.345 s shows as "00 h: 00 m: 12 s: 345
        /// ms".
        /// </summary>
        private void ExecuteCommand(string command, ref string compilerOutput, ref List<ErrorMessage> pErrorMsgList)
        {
            Stopwatch watch = Stopwatch.StartNew();

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = @"cmd.exe";
            startInfo.Arguments = "/c " + command;
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardOutput= true;
            Process process = Process.Start(startInfo);
            compilerOutput = string.Empty;

            //Get error message and normalize to UI format 
            compilerOutput = NormalizeErrorLinesMessage(process.StandardError.ReadToEnd(), ref pErrorMsgList, 0);

            //Get result from GNU-C
            compilerOutput += Environment.NewLine + process.StandardOutput.ReadToEnd();

            process.WaitForExit();
            process.Close();

            watch.Stop();
            TimeSpan ts = TimeSpan.FromMilliseconds(watch.ElapsedMilliseconds);
            string userFriendyTime = string.Format("{0:D2} h: {1:D2} m: {2:D2} s: {3:D3} ms", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
            compilerOutput += Environment.NewLine + UIFrameworkManager.LanguageManager.GetString("PRG_TIME")+ ": " + userFriendyTime;
        }

        /// <summary>
        /// 取得FB Instance名称
        /// </summary>
        /// <param name="fbName"></param>
        private string GetFbInstanceName(string fbName)
        {
            // Returns the name of the first entry whose data-type text exactly equals fbName, or
            // an empty string when none does.
            string retString = string.Empty;
            foreach (var variable in FbInstanceVarList)
            {
                if (variable.DataType.ToString() == fbName)
                {
                    retString = variable.Name;
                    break;
                }
            }
            return retString;
        }
        

        /// <summary>
        /// Scans from D_device_point to the area end for size consecutive free words. On success it
        /// moves D_device_point past them, writes "D&lt;n&gt;", adding ".0" for BOOL types, and
        /// returns n. Example: from 0 with size 2, where D1 is taken, the tries at 0 and 1 fail,
        /// and D2 is returned with the pointer moved to 4.
        /// </summary>
        private int AllocDeviceDfor_GNUC_GlobaleVariables(int size, ref Variable pVar, int GNU_C_DataExchangeAreaStartNumber, int GNU_C_DataExchangeAreaEndNumber)
        {
            int index = 0;
            int deviceSizeUsed = 0;

            //$<原邏輯: 分配的device no 必須大於指定device no
            //原因:因為指定的定位沒有真的被我們佔用, 最後回堆掉我們定位的值>$
            for (index = D_device_point; index <= GNU_C_DataExchangeAreaEndNumber; index++)
            {
                if (CheckIfDevicesInSizeAvailable(index, size, GNU_C_DataExchangeAreaStartNumber, GNU_C_DataExchangeAreaEndNumber, ref deviceSizeUsed))
                {
                    D_device_point = index + size;
                    pVar.Address = "D" + index.ToString();
                    if (pVar.DataType.ToString().Contains(ElementaryDataType.BOOL.ToString()))
                    {
                        pVar.Address += ".0";
                    }
                    return index;
                }

                // When the blocking entry reports several words, those are skipped rather than
                // retried one by one.
                if (deviceSizeUsed > 1)
                {
                    index = index + deviceSizeUsed - 1;
                }
            }

            //當查表結束皆無法配置, 則請求配置地點使用預設值
            D_device_point = GNU_C_DataExchangeAreaEndNumber + 1;
            return -1;
        }

        /// <summary>
        /// Fails if any word of the block lies outside the area, for example start 999 with size 2
        /// in a D0 to D999 area, or if the host reports any word as used; deviceSizeUsed then holds
        /// that report for the caller's skip.
        /// </summary>
        private bool CheckIfDevicesInSizeAvailable(int DeviceNum, int size, int GNU_C_DataExchangeAreaStartNumber, int GNU_C_DataExchangeAreaEndNumber, ref int deviceSizeUsed)
        {
            for (int i = DeviceNum; i < (DeviceNum + size); i++)
            {
                if (i < GNU_C_DataExchangeAreaStartNumber || i > GNU_C_DataExchangeAreaEndNumber)
                {
                    return false;
                }

                deviceSizeUsed = 0;
                string deviceStr = "D" + i.ToString();
                if ((deviceSizeUsed = ExamIfSpaceHasBeenUsedEvent(deviceStr, false)) != 0)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Wraps the whole string in double quotes, whether or not it contains spaces.
        /// </summary>
        private string AddQuotesToSpaceInString(string StrIn)
        {
            return "\"" + StrIn + "\"";
        }

        private string NormalizeErrorLinesMessage(string stdError, ref List<ErrorMessage> pErrorMsgList, int MsgSource)
        {
            //stdError
            //=ASSA01.temp\ASAssembly9891V1.0.2.0_FE_N1Static.cfb.c.cfb.c:39:5: warning: implicit declaration of function 'ddddddddd'
            //test.map: No such file: No such file or directory
        
            string standardError = string.Empty;
            var lines = stdError.Split(new[] { Environment.NewLine, "\r\n", "\r", "\n" }, StringSplitOptions.None);
            foreach (var line in lines)
            {
                //collect error message
                List<string> infoList;
                if (MsgSource == 0)
                    infoList = line.Split('\\').ToList();
                else
                    infoList = line.Split('/').ToList();
                var message = infoList[infoList.Count - 1];
                infoList = message.Split(':').ToList();

                if (infoList.Count >= 4)
                {
                    string sourcePou = string.Empty;
                    int lineNo = 0, columnNo = 0;
                    string descript = string.Empty;

                    if (infoList.Count >= 1)
                    {
                        sourcePou = infoList[0];
                    }
                    if (infoList.Count >= 2)
                    {
                        // A second field naming a .c or .h file replaces the first as the source
                        // name.
                        if (infoList[1].Contains(".c") || infoList[1].Contains(".h"))
                        {
                            sourcePou = infoList[1];
                        }

                        // The subtraction removes the generated lines in front of user code: 5 for
                        // a resource file, and 5 plus the number of resource headers for a POU
                        // file; FindCorrespondingPOUTypeEvent is invoked without a null check.
                        if (Int32.TryParse(infoList[1], out lineNo))
                        {
                            if (FindCorrespondingPOUTypeEvent.Invoke(sourcePou) == PouType.C_RESOURCE)
                            {
                                lineNo -= 5;
                            }
                            else if (C_ResourceFileNameList != null && C_ResourceFileNameList.Count > 0)
                            {
                                lineNo -= 5 + C_ResourceFileNameList.Count(name => name.Contains(".h"));
                            }
                            else 
                            {
                                lineNo -= 5;
                            }

                            if (MsgSource == 1)
                            {
                                lineNo -= 1; // -1: refer to pou name for simulator
                            }

                            // The corrected line number is written back into the message text, so
                            // the returned output shows user line numbers too.
                            message = ReplaceFirst(message, ":" + infoList[1] + ":", ":" + lineNo + ":");
                        }                        
                    }
                    if (infoList.Count >= 3)
                    {
                        // gcc columns start at 1; positive values are shifted to start at 0.
                        Int32.TryParse(infoList[2], out columnNo);
                        columnNo = columnNo > 0 ? columnNo - 1 : columnNo;
                    }
                    if (infoList.Count >= 4)
                    {
                        // Only the text after the last colon becomes the description, so a message
                        // that itself contains colons keeps just its final part.
                        descript = infoList[infoList.Count - 1];
                    }

                    ErrorMessage errorMsg = new ErrorMessage();
                    // Messages from the simulator build are warnings, so they do not stop
                    // UnAllocate_C_GlobalTable from treating a build as finished when that warning
                    // comes first; compiler messages are errors.
                    if (MsgSource == 1)
                    {
                        errorMsg.ItemType = ErrorListItemType.Warning;
                        errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_SIMULATOR_COMPILE_ERROR") + ": " + descript;
                    }
                    else
                    {
                        errorMsg.ItemType = ErrorListItemType.Error;
                        errorMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_E_GNU_C_COMPILE_FAILURE") + ": " + descript;
                    }
                    errorMsg.Source = FindCorrespondingPOUEvent?.Invoke(sourcePou);
                    errorMsg.SourceType = SourceType.Pou;
                    errorMsg.Line = lineNo;
                    errorMsg.Column = columnNo;
                    errorMsg.ErrorCode = "0500.0319";
                    pErrorMsgList.Add(errorMsg);
                }

                standardError = standardError + message + Environment.NewLine;
            }
            return standardError;
        }

        /// <summary>
        /// Replaces only the first occurrence, so ":39:" repeated later in a description stays as
        /// is; the text is returned unchanged when the search text is absent.
        /// </summary>
        private string ReplaceFirst(string text, string search, string replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }
        #endregion
    }
}
