// Stand-in for the Corner compiler library: its IEC model (types, POUs, variables, tasks) and the compiler's symbol tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Corner.Model
{
    public enum IecVarUsage { Local, Import, Export, Global, Retain }
    public enum IecVarQualifier { Empty, Constant, ReadOnly }
    public enum IecAccessSpecifiers { Empty, Public, Private, Internal, Protected }
    public enum IecNamespaceSpecifier { Empty, Public, Internal }
    public enum AbstractFinalKeyword { Empty, Abstract, Final }

    /// <summary>A namespace path, e.g. "Lib.Sub"; empty for the project's own.</summary>
    public class IecNamespace
    {
        public IecNamespace(string expandedName) { ExpandedName = expandedName ?? ""; }
        public string ExpandedName { get; }
    }

    public interface IIecNamespace { IecNamespace Namespace { get; } }

    public interface IIecMemberVariables { List<IecVar> MemberVariables { get; } }

    public abstract class IecType : IIecNamespace
    {
        protected IecType(string name)
        {
            Name = name;
            Namespace = new IecNamespace(IecNamespaceTable.Current);
        }
        public string Name { get; }
        public IecNamespace Namespace { get; }
        /// <summary>Known to the compiler for look-ups, but no code is generated for it.</summary>
        public bool IsSkipGen { get; set; }
        public override string ToString() { return Name; }
    }

    public class IecElementaryType : IecType
    {
        public IecElementaryType(string name, int size) : base(name) { Size = size; }
        public int Size { get; }
    }

    public class IecEnumLiteral
    {
        public IecEnumLiteral(string name, string value) { Name = name; Value = value; }
        public string Name { get; }
        public string Value { get; }
    }

    public class IecEnum : IecType
    {
        public IecEnum(string name, IecType baseType, List<IecEnumLiteral> literals, string initValue) : base(name)
        {
            BaseType = baseType; Literals = literals; InitValue = initValue;
        }
        public IecType BaseType { get; }
        public List<IecEnumLiteral> Literals { get; }
        public string InitValue { get; }
    }

    public class IecStruct : IecType, IIecMemberVariables
    {
        public IecStruct(string name, IecVar[] members) : base(name) { MemberVariables = members.ToList(); }
        public List<IecVar> MemberVariables { get; }
    }

    public class IecUnion : IecStruct
    {
        public IecUnion(string name, IecVar[] members) : base(name, members) { }
    }

    public abstract class IecPou : IecType, IIecMemberVariables
    {
        protected IecPou(string name, string text) : base(name) { Text = text ?? ""; }
        /// <summary>The structured-text body.</summary>
        public string Text { get; }
        public List<IecVar> MemberVariables { get; } = new List<IecVar>();
        public DebugLineTable DebugLineTable { get; } = new DebugLineTable();
    }

    public class IecProgram : IecPou
    {
        public IecProgram(string name, string text) : base(name, text) { }
    }

    public class IecFunction : IecPou
    {
        public IecFunction(string name, string text, IecType returnType) : base(name, text) { ReturnType = returnType; }
        public IecType ReturnType { get; }
    }

    public class IecFunctionBlock : IecPou
    {
        public IecFunctionBlock(string name, string text) : base(name, text) { }
        public IecNamespaceSpecifier NamespaceSpecifier { get; set; }
        public AbstractFinalKeyword AbstractFinal { get; set; }
        public IecType Extend { get; set; }
        public List<IecType> Implements { get; } = new List<IecType>();
        public List<IecMethod> Methods { get; } = new List<IecMethod>();
    }

    public class IecMethod : IecPou
    {
        public IecMethod(string name, string text, IecType returnType, IecAccessSpecifiers access) : base(name, text)
        {
            ReturnType = returnType; AccessSpecifier = access;
        }
        public IecType ReturnType { get; }
        public IecAccessSpecifiers AccessSpecifier { get; }
        public AbstractFinalKeyword AbstractFinal { get; set; }
    }

    public class IecInterface : IecPou
    {
        public IecInterface(string name) : base(name, "") { }
        public List<IecMethod> Methods { get; } = new List<IecMethod>();
    }

    public class IecVar
    {
        public IecVar(string name, IecType type, IecVarUsage usage, IecVarQualifier qualifier = IecVarQualifier.Empty)
        {
            Name = name; Type = type; Usage = usage; Qualifier = qualifier;
        }
        public string Name { get; }
        public IecType Type { get; }
        public IecVarUsage Usage { get; }
        public IecVarQualifier Qualifier { get; }
        public string InitValue { get; set; } = "";
        /// <summary>The AT address; null when the compiler allocates it.</summary>
        public string Address { get; set; }
        public bool IsSkipGen { get; set; }
    }

    public class IecTask
    {
        public IecTask(string name, string type, string priority, string interval, string watchdog)
        {
            Name = name; Type = type; Priority = priority; Interval = interval; Watchdog = watchdog;
        }
        public string Name { get; }
        public string Type { get; }
        public string Priority { get; }
        /// <summary>Interval in nanoseconds, or "NULL" for a task that is not cyclic.</summary>
        public string Interval { get; }
        public string Watchdog { get; }
        public List<IecVar> ProgInstances { get; } = new List<IecVar>();
    }

    /// <summary>The namespaces of the current compile: the one being filled and those opened with Using.</summary>
    public static class IecNamespaceTable
    {
        private static readonly Stack<string> stack = new Stack<string>();
        private static readonly List<string> usings = new List<string>();

        public static string Current => stack.Count == 0 ? "" : stack.Peek();
        public static IReadOnlyList<string> Usings => usings;
        public static void PushNamespace(string ns) { stack.Push(ns ?? ""); }
        public static void PopNamespace() { if (stack.Count > 0) stack.Pop(); }
        public static void Using(string ns) { if (!string.IsNullOrEmpty(ns) && !usings.Contains(ns)) usings.Add(ns); }
        public static void Clear() { stack.Clear(); usings.Clear(); }
    }

    /// <summary>Symbols (types or variables) of the compile, each under the namespace it was added in.</summary>
    public static class ScopeSymbolTableWithNamespace<T>
    {
        private static readonly List<T> symbols = new List<T>();
        public static IReadOnlyList<T> Symbols => symbols;

        public static void Add(T symbol)
        {
            if (symbol == null) return;
            string name = (symbol as IecType)?.Name ?? (symbol as IecVar)?.Name;
            string ns = (symbol as IIecNamespace)?.Namespace.ExpandedName ?? IecNamespaceTable.Current;
            if (symbols.Any(s => ((s as IecType)?.Name ?? (s as IecVar)?.Name) == name
                && ((s as IIecNamespace)?.Namespace.ExpandedName ?? "") == ns))
            {
                throw new CompilerException(-1, -1, ErrorCode.C0059, name);
            }
            symbols.Add(symbol);
        }

        public static void Clear() { symbols.Clear(); }
    }

    public static class IecTypeTable
    {
        private static readonly Dictionary<string, IecElementaryType> elementary = new[]
        {
            new IecElementaryType("BOOL", 1), new IecElementaryType("BYTE", 1), new IecElementaryType("WORD", 2),
            new IecElementaryType("DWORD", 4), new IecElementaryType("LWORD", 8), new IecElementaryType("SINT", 1),
            new IecElementaryType("USINT", 1), new IecElementaryType("INT", 2), new IecElementaryType("UINT", 2),
            new IecElementaryType("DINT", 4), new IecElementaryType("UDINT", 4), new IecElementaryType("LINT", 8),
            new IecElementaryType("ULINT", 8), new IecElementaryType("REAL", 4), new IecElementaryType("LREAL", 8),
            new IecElementaryType("TIME", 4), new IecElementaryType("DATE", 4), new IecElementaryType("TOD", 4),
            new IecElementaryType("DT", 4), new IecElementaryType("STRING", 82), new IecElementaryType("WSTRING", 164),
        }.ToDictionary(t => t.Name, StringComparer.OrdinalIgnoreCase);

        public static IecType GetElementary(string name)
        {
            return elementary.TryGetValue(name, out var t) ? t : null;
        }

        /// <summary>All types of that name: an elementary type, or user types of the current namespace, the used ones and any other
        /// ("Ns.Name" looks in Ns only).</summary>
        public static List<IecType> Finds(string name)
        {
            var result = new List<IecType>();
            if (string.IsNullOrEmpty(name)) return result;
            name = name.Trim();
            var t = GetElementary(name);
            if (t != null) { result.Add(t); return result; }
            int dot = name.LastIndexOf('.');
            string ns = dot < 0 ? null : name.Substring(0, dot);
            string bare = dot < 0 ? name : name.Substring(dot + 1);
            var found = ScopeSymbolTableWithNamespace<IecType>.Symbols
                .Where(s => string.Equals(s.Name, bare, StringComparison.OrdinalIgnoreCase)
                    && (ns == null || string.Equals(s.Namespace.ExpandedName, ns, StringComparison.OrdinalIgnoreCase)));
            string cur = IecNamespaceTable.Current;
            result.AddRange(found.OrderBy(s => s.Namespace.ExpandedName == cur ? 0 : IecNamespaceTable.Usings.Contains(s.Namespace.ExpandedName) ? 1 : 2));
            return result;
        }

        public static bool TryFind(string name, out IecType type)
        {
            type = Finds(name).FirstOrDefault();
            return type != null;
        }

        public static IecType Find(string name)
        {
            TryFind(name, out var type);
            return type;
        }
    }

    public static class IecTaskTable
    {
        private static readonly List<IecTask> tasks = new List<IecTask>();
        public static IReadOnlyList<IecTask> Tasks => tasks;
        public static void Add(IecTask task) { tasks.Add(task); }
        public static void Clear() { tasks.Clear(); }
    }
}
