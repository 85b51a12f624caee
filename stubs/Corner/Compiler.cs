// Stand-in for the Corner compiler library: the compiler front (CornerC), its settings, messages and errors.
// The real library turns the IEC model into C++ and builds it with CMake and a tool chain; the stand-in
// checks the model (every task program, every variable's type) and writes the compiled image as plain text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Corner.Model;

namespace Corner
{
    public enum TargetPlatforms { Simulator, Linux, Controller, ControlCard }
    public enum CompilationTypes { Programming, Library, DependentLibrary }
    public enum DebugLineKinds { Line, Link }
    public enum ErrorCode { C0001 = 1, C0044 = 44, C0059 = 59 }

    public class CompilerOption
    {
        public CompilerOption(TargetPlatforms platform) { Platform = platform; }
        public TargetPlatforms Platform { get; }
    }

    /// <summary>Sizes in bytes of the controller's I, Q, M, D and R areas.</summary>
    public class MemoryLayout
    {
        public int I_Size { get; set; }
        public int Q_Size { get; set; }
        public int M_Size { get; set; }
        public int D_Size { get; set; }
        public int R_Size { get; set; }
    }

    public class Device
    {
        public string Name { get; set; }
        public string PlcVariableName { get; set; }
        public List<Device> SubDevices { get; } = new List<Device>();
        /// <summary>The device's position code or id.</summary>
        public uint Id { get; set; }
        public string ProductCode { get; set; }
        public string PlcVariableType { get; set; }
        public List<Parameter> Parameters { get; } = new List<Parameter>();
        public List<Channel> InputChannels { get; } = new List<Channel>();
        public List<Channel> OutputChannels { get; } = new List<Channel>();
        /// <summary>Files (e.g. the EtherCAT ENI) the device's configuration carries along.</summary>
        public List<AdditionalFile> AdditionalFiles { get; } = new List<AdditionalFile>();
    }

    public class Parameter
    {
        public uint Id { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A process-data channel of a device, mapped to a PLC variable.</summary>
    public class Channel
    {
        public uint Id { get; set; }
        public string Address { get; set; }
        public string MappingVariable { get; set; }
        public uint BitSize { get; set; }
    }

    public class AdditionalFile
    {
        public AdditionalFile(string path) { Path = path; }
        public string Path { get; }
    }

    public class Library
    {
        public Library(string name, string nameSpace, string path, List<Library> subLibraries)
        {
            Name = name; Namespace = nameSpace; Path = path; SubLibraries = subLibraries ?? new List<Library>();
        }
        public string Name { get; }
        public string Namespace { get; }
        public string Path { get; }
        public List<Library> SubLibraries { get; }
    }

    public class PrjSettings
    {
        public PrjSettings(string name, string version, string nameSpace, CompilationTypes type, List<Device> devices, List<Library> libraries, MemoryLayout memoryLayout)
        {
            Name = name; Version = version; Namespace = nameSpace; Type = type;
            Devices = devices ?? new List<Device>(); Libraries = libraries ?? new List<Library>(); MemoryLayout = memoryLayout;
        }
        public string Name { get; }
        public string Version { get; }
        public string Namespace { get; }
        public CompilationTypes Type { get; }
        public List<Device> Devices { get; }
        public List<Library> Libraries { get; }
        public MemoryLayout MemoryLayout { get; }
    }

    public class TextPosition
    {
        public TextPosition(int line, int column) { Line = line; Column = column; }
        public int Line { get; }
        public int Column { get; }
    }

    /// <summary>Source object (a line number or a graph object) to its line in the generated code.</summary>
    public class DebugLineTable : Dictionary<object, TextPosition>
    {
        public DebugLineKinds Kind { get; set; }
    }

    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string message) { Message = message; }
        public string Message { get; }
    }

    public class CompilerException : Exception
    {
        public CompilerException(int line, int column, ErrorCode code, params string[] args)
            : base(Describe(code, args))
        {
            Line = line; Column = column; Code = code;
        }
        public int Line { get; set; }
        public int Column { get; set; }
        public ErrorCode Code { get; }
        public string PouName { get; set; }
        /// <summary>The variable, error message or graph object the error belongs to.</summary>
        public object GraphPosition { get; set; }
        public string ErrorDescription => Message;

        private static string Describe(ErrorCode code, string[] args)
        {
            string arg = args != null && args.Length > 0 ? args[0] : "";
            switch (code)
            {
                case ErrorCode.C0044: return $"C0044: '{arg}' is not declared.";
                case ErrorCode.C0059: return $"C0059: '{arg}' is ambiguous.";
                default: return $"{code}: no type found.";
            }
        }
    }

    /// <summary>Addresses the compiler gave to the variables of the last compile.</summary>
    public static class ActualAddressHelper
    {
        internal static readonly Dictionary<string, string> Addresses = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, string> TypeNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static bool TryGetActualAddressByVariableName(string name, out string address)
        {
            return Addresses.TryGetValue(name ?? "", out address);
        }

        public static bool TryGetTypeNameByVariableName(string name, out string typeName)
        {
            return TypeNames.TryGetValue(name ?? "", out typeName);
        }

        /// <summary>"%MW10" -> "M10", "%IX0.1" -> "X0.1", "%QB2" -> "Y2": the area letter of the controller and the number.</summary>
        public static bool TryGetAhAddressByActualAddress(string address, out string ahAddress)
        {
            ahAddress = null;
            if (string.IsNullOrEmpty(address) || address[0] != '%' || address.Length < 3) return false;
            char area = char.ToUpper(address[1]);
            string rest = address.Substring(2);
            if (rest.Length > 0 && "XBWDL".IndexOf(char.ToUpper(rest[0])) >= 0) rest = rest.Substring(1);
            if (rest.Length == 0 || !char.IsDigit(rest[0])) return false;
            switch (area)
            {
                case 'I': ahAddress = "X" + rest; break;
                case 'Q': ahAddress = "Y" + rest; break;
                case 'M': ahAddress = "M" + rest; break;
                case 'D': ahAddress = "D" + rest; break;
                case 'R': ahAddress = "R" + rest; break;
                default: return false;
            }
            return true;
        }

        public static bool TryGetAhAddressAndBitSizeByVariableName(string name, out uint ahAddress, out uint bitSize)
        {
            ahAddress = 0; bitSize = 0;
            if (!TryGetActualAddressByVariableName(name, out var address) || !TryGetAhAddressByActualAddress(address, out var ah)) return false;
            if (!uint.TryParse(new string(ah.Skip(1).TakeWhile(char.IsDigit).ToArray()), out ahAddress)) return false;
            TryGetTypeNameByVariableName(name, out var typeName);
            var type = typeName == null ? null : IecTypeTable.GetElementary(typeName) as IecElementaryType;
            bitSize = typeName != null && typeName.Equals("BOOL", StringComparison.OrdinalIgnoreCase) ? 1u : (uint)((type?.Size ?? 2) * 8);
            return true;
        }
    }

    /// <summary>The compiler. A compile is CompileBegin, the symbol tables filled by the caller, then CompileEnd.</summary>
    public class CornerC
    {
        private readonly Dictionary<string, DebugLineTable> pouDebugLineTables;
        private PrjSettings settings;
        private string targetPath;

        public CornerC(string cmakeInstallationPath, string toolChainPath, string ccAdvJsonPath, Dictionary<string, DebugLineTable> pouDebugLineTables)
        {
            CMakeInstallationPath = cmakeInstallationPath;
            ToolChainPath = toolChainPath;
            CcAdvJsonPath = ccAdvJsonPath;
            this.pouDebugLineTables = pouDebugLineTables ?? new Dictionary<string, DebugLineTable>();
        }

        public string CMakeInstallationPath { get; }
        public string ToolChainPath { get; }
        public string CcAdvJsonPath { get; }

        public event EventHandler<MessageEventArgs> CompilerMessageEventHandler;

        /// <summary>Starts a compile into targetPath: the symbol tables are emptied.</summary>
        public void CompileBegin(PrjSettings settings, string targetPath)
        {
            this.settings = settings;
            this.targetPath = targetPath;
            ScopeSymbolTableWithNamespace<IecType>.Clear();
            ScopeSymbolTableWithNamespace<IecVar>.Clear();
            IecTaskTable.Clear();
            IecNamespaceTable.Clear();
            if (settings.Type != CompilationTypes.DependentLibrary)
            {
                ActualAddressHelper.Addresses.Clear();
                ActualAddressHelper.TypeNames.Clear();
            }
            Message($"Compile {settings.Name} ({settings.Type})");
        }

        /// <summary>Checks the filled tables and writes the code of the POUs and the image of the project to the target path.</summary>
        public void CompileEnd(CompilerOption option)
        {
            var types = ScopeSymbolTableWithNamespace<IecType>.Symbols;
            var vars = ScopeSymbolTableWithNamespace<IecVar>.Symbols;
            foreach (var task in IecTaskTable.Tasks)
            {
                foreach (var inst in task.ProgInstances)
                {
                    if (!(inst.Type is IecProgram)) throw new CompilerException(-1, -1, ErrorCode.C0044, inst.Name) { PouName = task.Name };
                }
            }

            string source = Path.Combine(targetPath, "source");
            Directory.CreateDirectory(source);
            var image = new StringBuilder();
            image.AppendLine($"PROJECT {settings.Name} {settings.Version} {option.Platform}");
            foreach (var pou in types.OfType<IecPou>().Where(p => !p.IsSkipGen && string.IsNullOrEmpty(p.Namespace.ExpandedName) == string.IsNullOrEmpty(settings.Namespace)))
            {
                var text = new StringBuilder();
                text.AppendLine($"{Kind(pou)} {pou.Name}");
                foreach (var v in pou.MemberVariables)
                    text.AppendLine($"  VAR_{v.Usage.ToString().ToUpper()} {v.Name} : {v.Type.Name}{(v.InitValue == "" ? "" : " := " + v.InitValue)};");
                text.AppendLine(pou.Text);
                foreach (var m in (pou as IecFunctionBlock)?.Methods ?? (pou as IecInterface)?.Methods ?? new List<IecMethod>())
                    text.AppendLine($"  METHOD {m.Name}").AppendLine(m.Text).AppendLine("  END_METHOD");
                text.AppendLine($"END_{Kind(pou)}");
                File.WriteAllText(Path.Combine(source, pou.Name + ".st"), text.ToString());
                pouDebugLineTables[pou.Name] = pou.DebugLineTable;
                image.AppendLine($"POU {pou.Name}");
            }

            int nextD = 0;
            foreach (var v in vars.Where(v => !v.IsSkipGen))
            {
                string address = v.Address;
                if (string.IsNullOrEmpty(address))
                {
                    address = "%DW" + nextD;
                    nextD += Math.Max(1, ((v.Type as IecElementaryType)?.Size ?? 2) / 2);
                }
                ActualAddressHelper.Addresses[v.Name] = address;
                ActualAddressHelper.TypeNames[v.Name] = v.Type.Name;
                image.AppendLine($"VAR {v.Name} {v.Type.Name} {address} {v.InitValue}");
            }
            foreach (var task in IecTaskTable.Tasks)
                image.AppendLine($"TASK {task.Name} {task.Type} {task.Priority} {task.Interval} {string.Join(",", task.ProgInstances.Select(p => p.Name))}");

            File.WriteAllText(Path.Combine(targetPath, settings.Name + ".img"), image.ToString());
            Message($"{settings.Name}: {types.OfType<IecPou>().Count()} POUs, {vars.Count} variables, {IecTaskTable.Tasks.Count} tasks compiled");
        }

        /// <summary>The device configuration of the devices the project names.</summary>
        /// <summary>
        /// Which tasks use each variable of the last compile: columns Variable, Type, Count, then one
        /// column per task holding "V" where a program the task runs is that variable or names it in
        /// its text (the stand-in's own layout).
        /// </summary>
        public System.Data.DataTable GetVariableUsageTable()
        {
            var table = new System.Data.DataTable("VariableUsage");
            table.Columns.Add("Variable");
            table.Columns.Add("Type");
            table.Columns.Add("Count", typeof(int));
            var tasks = IecTaskTable.Tasks.Where(t => !table.Columns.Contains(t.Name)).ToList();
            foreach (var task in tasks) table.Columns.Add(task.Name);
            foreach (var v in ScopeSymbolTableWithNamespace<IecVar>.Symbols.Where(v => !v.IsSkipGen))
            {
                var row = table.NewRow();
                row["Variable"] = v.Name;
                row["Type"] = v.Type?.Name;
                int count = 0;
                var word = new System.Text.RegularExpressions.Regex(@"\b" + System.Text.RegularExpressions.Regex.Escape(v.Name) + @"\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                foreach (var task in tasks)
                {
                    bool used = task.ProgInstances.Any(p => p.Name == v.Name || ((p.Type as IecPou)?.Text is string text && word.IsMatch(text)));
                    row[task.Name] = used ? "V" : "";
                    if (used) count++;
                }
                row["Count"] = count;
                table.Rows.Add(row);
            }
            return table;
        }

        public void GenerateDeviceConfig(PrjSettings settings, string outputPath)
        {
            Directory.CreateDirectory(outputPath);
            var lines = new List<string>();
            void Add(Device d, int depth) { lines.Add(new string(' ', depth * 2) + d.Name + " " + d.PlcVariableName); foreach (var s in d.SubDevices) Add(s, depth + 1); }
            foreach (var d in settings.Devices) Add(d, 0);
            File.WriteAllLines(Path.Combine(outputPath, "devices.cfg"), lines);
        }

        public List<string> GetDownloadFiles()
        {
            if (targetPath == null || !Directory.Exists(targetPath)) return new List<string>();
            return Directory.GetFiles(targetPath, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToList();
        }

        /// <summary>Per file: name length, name (UTF-8), data length, data (lengths little-endian int32).</summary>
        public byte[] GenerateCompactDownloadBin(List<string> files)
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                foreach (var f in files)
                {
                    var name = Encoding.UTF8.GetBytes(targetPath == null ? Path.GetFileName(f) : f.Substring(targetPath.Length).TrimStart('/', '\\'));
                    var data = File.ReadAllBytes(f);
                    w.Write(name.Length); w.Write(name); w.Write(data.Length); w.Write(data);
                }
                w.Flush();
                return ms.ToArray();
            }
        }

        private static string Kind(IecPou pou)
        {
            return pou is IecProgram ? "PROGRAM" : pou is IecFunctionBlock ? "FUNCTION_BLOCK" : pou is IecMethod ? "METHOD" : pou is IecInterface ? "INTERFACE" : "FUNCTION";
        }

        private void Message(string text)
        {
            CompilerMessageEventHandler?.Invoke(this, new MessageEventArgs(text));
        }
    }
}
