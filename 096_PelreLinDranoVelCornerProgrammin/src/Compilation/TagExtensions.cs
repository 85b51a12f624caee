/*
 * Converts the programming project's model (data types, POUs, variables, tasks and libraries) into
 * Corner's IEC model. ConvertToIecType and ConvertToIecPou build the type and POU objects first.
 * Later passes fill in struct, union and POU members (UpdateMemberOfIecType) and function block
 * inheritance (UpdateOopOfIecType). Those passes look names up in IecTypeTable, so every
 * referenced type must be findable there before they run. LD bodies become ST through a shared
 * LdTranslator, which resolves called names with FindPou. A static dictionary links the member
 * vars made for a POU to ErrorMessage records for their worksheet rows, and GetErrorMessage reads
 * it back.
 */
namespace PelreLin.DranoVel.CornerProgramming.Compilation
{
    using Corner;
    using Corner.Model;
    using IecInterface = Corner.Model.IecInterface;
    using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
    using PelreLin.DranoVel.Programming.Project;
    using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
    using PelreLin.DranoVel.Programming.Project.Instance;
    using PelreLin.DranoVel.Programming.Project.Library;
    using PelreLin.DranoVel.Programming.Project.Translation;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
    using PelreLin.DranoVel.Programming.Utility.Error;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using PelreLin.DranoVel.Programming.Utility.Language;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Type;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    public static class TagExtensions
    {
        /// <summary>
        /// Shared by every ConvertToIecPou call; FindPou is handed in so the translator can resolve
        /// the names an LD network calls.
        /// </summary>
        private static LdTranslator LdTranslator = new LdTranslator(FindPou);
        /// <summary>
        /// Filled by UpdateMemeber for a POU and read by GetErrorMessage. It is static, so entries
        /// from every POU converted in the process share one table, and Dictionary.Add throws on a
        /// key already present.
        /// </summary>
        public static Dictionary<Corner.Model.IecVar, ErrorMessage> IecVarToErrorMessageDic = new Dictionary<Corner.Model.IecVar, ErrorMessage>();

        public static IecType ConvertToIecType(this DataType ppDataType, ProgrammingProject project)
        {
            // Converts the underlying base type and passes the DUT's own name, so enum, struct and
            // union types are named after the DUT.
            var iecType = ConvertToIecType(ppDataType.BaseType, project, ppDataType.Name);
            // Precedence groups this as (ExternalImplement || comment starts with '@') ? true :
            // false. A null Comment makes the second test false, while a comment such as "@ext"
            // marks the type as skipped by generation.
            iecType.IsSkipGen = ppDataType.ExternalImplement || ppDataType.Comment?.IndexOf("@") == 0 ? true : false;
            return iecType;
        }

        /// <summary>
        /// Returns null instead of throwing for a derived name that has no DUT in the project, and
        /// for an enum, struct or union reached without a name.
        /// </summary>
        private static IecType ConvertToIecType(this BaseType baseType, ProgrammingProject project, string name = null)
        {
            IecType iecType = null;
            // Dispatch uses the runtime class name, so a subclass of these types falls to the
            // default case and throws NotImplementedException.
            switch (baseType.GetType().Name)
            {
                case nameof(ElementaryType):
                    var elementaryType = (baseType as ElementaryType).DataType;
                    // Elementary types are looked up by their ToString text; a name missing from
                    // IecTypeTable throws NotSupportedException.
                    if (!IecTypeTable.TryFind(elementaryType.ToString(), out iecType))
                    {
                        throw new NotSupportedException();
                    }
                    break;

                case nameof(DerivedType):
                    var derivedType = (baseType as DerivedType).Name;
                    // Recurses with the referenced DUT's name, so a chain of DUTs naming other
                    // DUTs comes back under the name of the last DUT in the chain.
                    if (project.TryGetDut(derivedType, out DataType dataType))
                    {
                        iecType = dataType.BaseType.ConvertToIecType(project, derivedType);
                    }
                    break;

                case nameof(EnumType):
                    var enumType = baseType as EnumType;
                    var enumerators = new List<IecEnumLiteral>();
                    foreach (var enumValue in enumType.EnumBody)
                    {
                        string value = null;
                        // Literals without an explicit value are passed with a null value.
                        if (enumValue.ItemValue.HasValue)
                        {
                            value = enumValue.ItemValue.ToString();
                        }
                        enumerators.Add(new IecEnumLiteral(enumValue.Name, value));
                    }

                    if (name != null)
                    {
                        // Enums are built on INT here, with the enum's initial value passed as
                        // text.
                        iecType = new IecEnum(name, IecTypeTable.GetElementary("INT"), enumerators, enumType.InitialValue.ToString());
                    }
                    break;

                case nameof(StructType):
                    if (name != null)
                    {
                        // Struct shells start with no members; UpdateMemeber for a BaseType
                        // appends the StructBody fields later.
                        iecType = new IecStruct(name, Array.Empty<IecVar>());
                    }
                    break;

                case nameof(UnionType):
                    if (name != null)
                    {
                        // Union shells likewise get their members from UnionBody in UpdateMemeber.
                        iecType = new IecUnion(name, Array.Empty<IecVar>());
                    }
                    break;

                default:
                    throw new NotImplementedException();
            }

            return iecType;
        }

        /// <summary>
        /// Builds the IEC POU for one project POU in three steps: the ST body text, the POU object
        /// by kind, and then, for LD, the debug line table and extra debug vars. Interfaces and
        /// abstract POUs keep an empty body.
        /// </summary>
        public static IecPou ConvertToIecPou(this POU ppPou, ProgrammingProject project)
        {
            IecPou iecPou = null;
            string iecStText = "";
            Dictionary<LdObjectWithNet, Programming.Project.Translation.TextPosition> mapPosition = null;
            var debugVars = new List<Variable>();

            if (ppPou.PouType != PouType.INTERFACE && !ppPou.IsAbstract)
            {
                switch (ppPou.CodeLanguage)
                {
                    case ProgrammingLanguage.LD:
                        // Returns the ST text and a map from LD objects to positions in that text,
                        // and fills debugVars. Every POU of every project is passed so that called
                        // names can be resolved.
                        LdTranslator.TranslateToSt(ppPou, project.GetAllPps(), out iecStText, out mapPosition, ref debugVars);
                        break;

                    case ProgrammingLanguage.ST:
                        // ST POUs use the worksheet text unchanged.
                        iecStText = (ppPou.CodeBody.CodeWorkSheet as STWorkSheet).Text;
                        break;

                    default:
                        throw new NotSupportedException();
                }
            }

            switch (ppPou.PouType)
            {
                case PouType.FUNCTION:
                    iecPou = new IecFunction(ppPou.Name, iecStText, ppPou.ReturnType == null ? null : ppPou.ReturnType.ConvertToIecType(project));
                    break;

                case PouType.FUNCTION_BLOCK:
                    iecPou = new IecFunctionBlock(ppPou.Name, iecStText);
                    break;

                case PouType.PROGRAM:
                    iecPou = new IecProgram(ppPou.Name, iecStText);
                    break;

                case PouType.METHOD:
                    // Access specifiers other than the four listed keep IecAccessSpecifiers.Empty.
                    var accessSpecifier = IecAccessSpecifiers.Empty;
                    switch (ppPou.AccessSpecifier)
                    {
                        case Programming.Utility.AccessSpecifier.PUBLIC:
                            accessSpecifier = IecAccessSpecifiers.Public;
                            break;

                        case Programming.Utility.AccessSpecifier.PRIVATE:
                            accessSpecifier = IecAccessSpecifiers.Private;
                            break;

                        case Programming.Utility.AccessSpecifier.INTERNAL:
                            accessSpecifier = IecAccessSpecifiers.Internal;
                            break;

                        case Programming.Utility.AccessSpecifier.PROTECTED:
                            accessSpecifier = IecAccessSpecifiers.Protected;
                            break;

                        default:
                            break;
                    }
                    var iecMethod = new IecMethod(ppPou.Name, iecStText,
                        ppPou.ReturnType == null ? null : ppPou.ReturnType.ConvertToIecType(project),
                        accessSpecifier);

                    // Abstract takes precedence over Final when both flags are set.
                    if (ppPou.IsAbstract)
                    {
                        iecMethod.AbstractFinal = AbstractFinalKeyword.Abstract;
                    }
                    else if (ppPou.IsFinal)
                    {
                        iecMethod.AbstractFinal = AbstractFinalKeyword.Final;
                    }

                    iecPou = iecMethod;
                    break;

                case PouType.INTERFACE:
                    iecPou = new IecInterface(ppPou.Name);
                    break;

                case PouType.Unknown:
                    throw new NotImplementedException();

                default:
                    throw new NotSupportedException();
            }

            // Uses the same skip rule as data types: externally implemented, or a comment that
            // starts with '@'.
            iecPou.IsSkipGen = ppPou.ExternalImplement || ppPou.Comment?.IndexOf("@") == 0 ? true : false;

            if (ppPou.PouType != PouType.INTERFACE && !ppPou.IsAbstract)
            {
                if (ppPou.CodeLanguage == ProgrammingLanguage.LD)
                {
                    if (mapPosition != null)
                    {
                        // 必須make newlist, 否則clear會影響Collection
                        foreach (var p in mapPosition.ToList())
                        {
                            Corner.TextPosition textPos = new Corner.TextPosition(p.Value.Line, p.Value.Column);
                            // Each LD object is paired with its line and column in the generated
                            // ST, copied into Corner's TextPosition type.
                            iecPou.DebugLineTable.Add(p.Key, textPos);
                        }
                        iecPou.DebugLineTable.Kind = DebugLineKinds.Link;
                    }
                }

                if (ppPou.CodeLanguage == ProgrammingLanguage.LD)
                {
                    // add debugVars to iecPou.MemberVariables
                    foreach (var p in debugVars)
                    {
                        // Debug vars get no ErrorMessage and are not recorded in
                        // IecVarToErrorMessageDic, so GetErrorMessage returns null for them. Their
                        // types must already be in IecTypeTable, or ConvertToIecVar throws C0044.
                        var iecVar = ConvertToIecVar(p, project, null);
                        iecPou.MemberVariables.Add(iecVar);
                    }
                }
            }

            return iecPou;
        }

        /// <summary>
        /// Second pass for function blocks: copies namespace visibility, abstract or final, and
        /// inheritance from the POU onto the IecFunctionBlock already created. Entries whose key is
        /// not a FUNCTION_BLOCK POU are left unchanged.
        /// </summary>
        public static void UpdateOopOfIecType(this KeyValuePair<object, IecType> t)
        {
            IecType extendType = null;
            POU pou = null;
            if (t.Key is POU)
            {
                if ((pou = t.Key as POU).PouType == PouType.FUNCTION_BLOCK)
                {
                    var iecFb = t.Value as IecFunctionBlock;
                    // Only PUBLIC and INTERNAL map to a namespace specifier; any other value
                    // leaves it as it was.
                    switch (pou.AccessSpecifier)
                    {
                        case Programming.Utility.AccessSpecifier.PUBLIC:
                            iecFb.NamespaceSpecifier = IecNamespaceSpecifier.Public;
                            break;

                        case Programming.Utility.AccessSpecifier.INTERNAL:
                            iecFb.NamespaceSpecifier = IecNamespaceSpecifier.Internal;
                            break;
                    }

                    if (pou.IsAbstract)
                    {
                        iecFb.AbstractFinal = AbstractFinalKeyword.Abstract;
                    }
                    else if (pou.IsFinal)
                    {
                        iecFb.AbstractFinal = AbstractFinalKeyword.Final;
                    }

                    if (!string.IsNullOrEmpty(pou.Extends))
                    {
                        // The base block is looked up by name in IecTypeTable, so it must be
                        // registered before this pass runs; an unknown name raises C0044 carrying
                        // that name.
                        if (!IecTypeTable.TryFind(pou.Extends, out extendType))
                        {
                            throw new CompilerException(-1, -1, ErrorCode.C0044, pou.Extends);
                        }
                        iecFb.Extend = extendType;
                    }
                    if (!string.IsNullOrEmpty(pou.Implements))
                    {
                        // Implements is a comma separated list; each name is trimmed before
                        // it is looked up.
                        var interfaces = pou.Implements.Split(',').Select(x => x.Trim());
                        // For example, "IA, IB" adds IA and then IB. The first name that fails to
                        // resolve raises C0044, and interfaces added before it stay added.
                        foreach (var p in interfaces)
                        {
                            if (!IecTypeTable.TryFind(p, out extendType))
                            {
                                throw new CompilerException(-1, -1, ErrorCode.C0044, p);
                            }
                            iecFb.Implements.Add(extendType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Member pass for one type-table entry: a POU key fills the POU's member variables, and
        /// any other key is treated as a BaseType for struct and union fields. The project is
        /// passed as null, which ConvertToIecVar does not read.
        /// </summary>
        public static void UpdateMemberOfIecType(this KeyValuePair<object, IecType> t)
        {
            if (t.Key is POU)
            {
                t.Value.UpdateMemeber(null, t.Key as POU);
            }
            else
            {
                t.Value.UpdateMemeber(null, t.Key as BaseType, null);
            }
        }

        /// <summary>
        /// Adds one IecVar per worksheet row, in row order, each tagged with an ErrorMessage for
        /// that row so that a failed type lookup points at the right variable. Does nothing unless
        /// iecType is an IecPou.
        /// </summary>
        public static void UpdateMemeber(this IecType iecType, ProgrammingProject project, POU ppPou)
        {
            if (iecType is IecPou)
            {
                var iecPou = iecType as IecPou;
                foreach (var p in ppPou.PouInterface.GetVarWorkSheet().VariableWorkSheet)
                {
                    var errorMassage = CreateErrorMessage(p, ppPou.PouInterface.GetVarWorkSheet(), SourceType.LocalVar);
                    var iecVar = ConvertToIecVar(p, project, errorMassage);
                    IecVarToErrorMessageDic.Add(iecVar, errorMassage);  // 記錄iecVar對應的用來產生ErrorMassage的相關訊息
                    iecPou.MemberVariables.Add(iecVar);
                }
            }
        }

        /// <summary>
        /// Appends struct or union fields, in declaration order, to a type that has a member list;
        /// other base types, and types without a member list, are ignored. Fields get no
        /// ErrorMessage.
        /// </summary>
        public static void UpdateMemeber(this IecType iecType, ProgrammingProject project, BaseType baseType, ILibraryObject library = null)
        {
            if (iecType is IIecMemberVariables)
            {
                var members = (iecType as IIecMemberVariables).MemberVariables;
                switch (baseType.GetType().Name)
                {
                    case nameof(StructType):
                        foreach (var p in (baseType as StructType).StructBody)
                        {
                            var iecVar = ConvertToIecVar(p, project);
                            members.Add(iecVar);
                        }
                        break;

                    case nameof(UnionType):
                        foreach (var p in (baseType as UnionType).UnionBody)
                        {
                            var iecVar = ConvertToIecVar(p, project);
                            members.Add(iecVar);
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Strips every space and then applies ConvertToCppText; for example, "My Lib" becomes
        /// "MyLib" before that conversion.
        /// </summary>
        public static string ConvertToAlphanumeric(this string name)
        {
            return name.Replace(" ", "").ConvertToCppText();
        }

        public static Corner.Library ConvertToCornerLib(this ILibraryObject diaLib)
        {
            // Library content comes from a "content" folder beside the library file; for example,
            // a FilePath of libs/A/a.lib gives libs/A/content.
            string path = Path.Combine(Path.GetDirectoryName(diaLib.FilePath), "content");
            // Dependencies go through ConvertToCornerLibs, which calls back into this method, so
            // the whole dependency tree is converted depth first. The object must be a
            // ProgrammingLibrary so that its project can be read.
            return new Corner.Library(
                diaLib.Title.ConvertToAlphanumeric(),
                diaLib.NameSpace,
                path,
                (diaLib as ProgrammingLibrary).Project.GetDepLibsByDependencyResolutionRule().ConvertToCornerLibs());
        }

        public static List<Corner.Library> ConvertToCornerLibs(this List<ILibraryObject> diaLibs)
        {
            var cornerLibs = new List<Corner.Library>();
            foreach (var p in diaLibs)
            {
                cornerLibs.Add(p.ConvertToCornerLib());
            }
            return cornerLibs;
        }

        /// <summary>
        /// VAR and VAR_TEMP both become Local; any scope without a case throws
        /// NotSupportedException.
        /// </summary>
        public static IecVarUsage ConvertToIecVarUsage(this VarScope varScope)
        {
            switch (varScope)
            {
                case VarScope.VAR:
                case VarScope.VAR_TEMP:
                    return IecVarUsage.Local;
                case VarScope.VAR_EXTERNAL:
                    return IecVarUsage.Import;
                case VarScope.Export:
                    return IecVarUsage.Export;
                case VarScope.VAR_GLOBAL:
                    return IecVarUsage.Global;
                case VarScope.Retain:
                    return IecVarUsage.Retain;
                default:
                    throw new NotSupportedException();
            }
        }

        public static IecVarQualifier ConvertToIecVarQualifier(this ObservableCollection<VarQualifier> varQualifiers)
        {
            // Only one qualifier is returned, and CONSTANT wins: a collection holding both
            // CONSTANT and Input yields Constant, while Input alone yields ReadOnly.
            if (varQualifiers.Contains(VarQualifier.CONSTANT))
            {
                return IecVarQualifier.Constant;
            }
            if (varQualifiers.Contains(VarQualifier.Input))
            {
                return IecVarQualifier.ReadOnly;
            }
            return IecVarQualifier.Empty;
        }

        /// <summary>
        /// Creates the instance variable for a PROGRAM: a Local var with the program's own name,
        /// typed as the program's IEC type. Other POU kinds throw ArgumentException, and a program
        /// not yet in IecTypeTable raises C0044.
        /// </summary>
        public static IecVar CreateIecVar(this POU prog, ProgrammingProject project)
        {
            if (prog.PouType != PouType.PROGRAM)
            {
                throw new ArgumentException();
            }

            IecType iecType = null;
            iecType = IecTypeTable.Find(prog.Name);
            if (iecType == null)
            {
                throw new CompilerException(-1, -1, ErrorCode.C0044, prog.Name);
            }

            return new IecVar(prog.Name, iecType, IecVarUsage.Local);
        }

        /// <summary>
        /// Resolves the type text in IecTypeTable, rejects missing or ambiguous names, then builds
        /// the IecVar with usage, qualifier, initial value and AT address. errorPosition is
        /// attached to each CompilerException so the error points at the worksheet row.
        /// </summary>
        public static IecVar ConvertToIecVar(this Variable variable, ProgrammingProject project, ErrorMessage errorPosition = null)
        {
            // 找型別
            IecType iecType = null;
            var typeName = variable.DataType.ToString();
            if (!IecTypeTable.TryFind(typeName, out iecType))
            {
                throw new CompilerException(-1, -1, ErrorCode.C0044, typeName) { GraphPosition = errorPosition };
            }

            // A second lookup collects every type with this name. None raises C0001; more than
            // one, where the first match sits in a non-empty namespace, raises C0059 for the name.
            var iecTypes = IecTypeTable.Finds(typeName);
            if (iecTypes.Count == 0)
            {
                throw new CompilerException(-1, -1, ErrorCode.C0001) { GraphPosition = errorPosition };
            }
            else if (iecTypes.Count > 1 && iecTypes[0] is IIecNamespace && !string.IsNullOrEmpty((iecTypes[0] as IIecNamespace).Namespace.ExpandedName))
            {
                throw new CompilerException(-1, -1, ErrorCode.C0059, typeName) { GraphPosition = errorPosition };
            }

            // 處理預設值
            string iecValue = "";
            // The initial value is carried as its text form, and empty text leaves InitValue
            // empty.
            if (variable.InitialValue.ToString() != "")
            {
                iecValue = variable.InitialValue.ToString();
            }

            // 產生iecVar
            var iecVar = new IecVar(variable.Name, iecType, variable.VariableClass.ConvertToIecVarUsage(), variable.VariableQualifiers.ConvertToIecVarQualifier())
            {
                InitValue = iecValue,
                Address = variable.Address.IsAddressAllocatedByCompiler() ? null : variable.Address
            };

            // Address is null whenever IsAddressAllocatedByCompiler holds, so only addresses
            // outside the %D and %R forms are kept as fixed locations.
            return iecVar;
        }

        /// <summary>
        /// 不會指定為AT地址表達式的合法表達式為
        ///  1. 沒有指定位置
        ///  2. 用%D, %R指定
        /// </summary>
        public static bool IsAddressAllocatedByCompiler(this string addr)
        {
            if (string.IsNullOrEmpty(addr))
            {
                return true;
            }

            // The pattern is not anchored and matches anywhere in the text. "%D100" and "%r5"
            // return true and "%QX0.0" returns false, but text such as "x%R" also returns true.
            return Regex.Match(addr, "%[drDR]").Success;
        }

        /// <summary>
        /// The task type text is upper-cased. Only Cyclic and RootCyclic tasks get an interval,
        /// printed as Interval.Time times 1e6 (for example, 0.5 gives "500000"); other tasks pass
        /// "NULL". A missing watchdog passes "0"; otherwise its Time is passed unscaled.
        /// </summary>
        public static Corner.Model.IecTask ConvertToIecTask(this PelreLin.DranoVel.Programming.Project.Instance.IecTask ppTask)
        {
            return new Corner.Model.IecTask(ppTask.Name, ppTask.Type.ToString().ToUpper(), ppTask.Priority,
                (ppTask.Type == TaskMode.Cyclic || ppTask.Type == TaskMode.RootCyclic) ? (ppTask.Interval.Time * 1e6).ToString() : "NULL",
                ppTask.WatchDog == null ? "0" : ppTask.WatchDog.Time.ToString());
        }

        /// <summary>
        /// 尋找POU
        /// </summary>
        /// <param name="name">待搜尋POU Name</param>
        /// <param name="callerName">呼叫POU Name</param>
        /// <param name="pps">搜尋目標範圍</param>
        public static POU FindPou(string name, string callerName, List<ProgrammingProject> pps, object graphPosition)
        {
            // Resolves a dotted call name to a POU or method. The first token is tried as a
            // project namespace, ignoring case; if it is not one, resolution starts with POU
            // lookup. Once a POU is found, each further token names a method of the current
            // result.
            POU result = null;
            ProgrammingProject pp = null;

            var tokens = name.Split('.').ToList();
            // parseState records what the last resolved token was; typeToFind is what the next
            // token is tried as first.
            ParseTokenState parseState = ParseTokenState.None;
            var typeToFind = ParseTokenState.Namespace;
            foreach (var token in tokens)
            {
                switch (typeToFind)
                {
                    case ParseTokenState.Namespace:
                        // Takes the first project whose namespace matches; pp stays null when none
                        // does.
                        foreach (var p in pps.Where(x => x.NameSpace.EqualsIgnoreCase(token)))
                        {
                            pp = p;
                            break;
                        }
                        if (pp == null)
                        {
                            // Falls through to the POU case with parseState unchanged. typeToFind
                            // stays Namespace, so each later token is again tried first as a
                            // namespace. In "Motor.Start", Motor is resolved as a POU, and then
                            // Start, which is not a namespace, reaches the method branch.
                            goto case ParseTokenState.Pou;
                        }
                        else
                        {
                            parseState = ParseTokenState.Namespace;
                            typeToFind = ParseTokenState.Pou;
                        }
                        break;

                    case ParseTokenState.Pou:
                        if (parseState == ParseTokenState.Namespace)
                        {
                            // After a namespace, the token must be a POU of that project, as Motor
                            // is in Lib.Motor; otherwise the whole name is reported as not found.
                            if (!pp.PouManager.TryGetPouByName(token, out result))
                            {
                                goto NotFound;
                            }
                        }
                        else if (parseState == ParseTokenState.None)
                        {
                            // 只有一階層的語法，先在當前項目搜尋，再在呼叫者的方法內搜尋，最後才是其他項目
                            var emptyNamespacePp = pps.Where(x => string.IsNullOrEmpty(x.NameSpace)).First();
                            // For a single-token name, the project with an empty namespace is
                            // searched first (First throws InvalidOperationException if there is
                            // none). If that fails and a caller is given, a method of that name on
                            // the calling function block is tried, such as Start called inside
                            // Motor.
                            if (!emptyNamespacePp.PouManager.TryGetPouByName(token, out result) && !string.IsNullOrEmpty(callerName))
                            {
                                POU callerPou = null;
                                if (emptyNamespacePp.PouManager.TryGetFbPouByName(callerName, out callerPou))
                                {
                                    Method method = null;
                                    if (callerPou.MethodManager.TryGetMethodByName(token, out method))
                                    {
                                        result = method;
                                    }
                                }
                            }

                            if (result == null)
                            {
                                // As a last resort, all projects are searched, the empty-namespace
                                // one included. Exactly one match is used; any other count, zero
                                // included, raises C0059 for the token.
                                var founds = new List<POU>();
                                foreach (var p in pps)
                                {
                                    if (p.PouManager.TryGetPouByName(token, out result))
                                    {
                                        founds.Add(result);
                                    }
                                }

                                if (founds.Count == 1)
                                {
                                    result = founds[0];
                                }
                                else
                                {
                                    throw new CompilerException(-1, -1, ErrorCode.C0059, token);
                                }
                            }

                            if (result == null)
                            {
                                goto NotFound;
                            }
                        }
                        else if (parseState == ParseTokenState.Pou)
                        {
                            Method method = null;
                            // A token after a POU must name one of its methods, as Start does in
                            // Motor.Start; any further token is then looked up on that method.
                            if (!result.MethodManager.TryGetMethodByName(token, out method))
                            {
                                goto NotFound;
                            }
                            result = method;
                        }
                        else
                        {
                            throw new NotImplementedException();
                        }

                        parseState = ParseTokenState.Pou;
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }

            return result;
        // Reached by goto from each failed lookup; the error carries the full dotted name, the
        // caller POU and the graph position passed to FindPou.
        NotFound:
            throw new CompilerException(-1, -1, ErrorCode.C0044, name) { GraphPosition = graphPosition, PouName = callerName };
        }

        public static void Init()
        {
            // do nothing
        }

        enum ParseTokenState
        {
            None,
            Namespace,
            Pou
        }

        public static ErrorMessage CreateErrorMessage(this Variable ppVar, VarWorkSheet ppVarWorkSheet, SourceType sourceType)
        {
            var errorMassage = new ErrorMessage()
            {
                Guid = ppVar.GlobalId,
                SourceType = sourceType,
                Source = ppVarWorkSheet.Name,
                ErrorItem = ppVar.Name,
                Line = ppVarWorkSheet.VariableWorkSheet.IndexOf(ppVar) + 1,
            };
            return errorMassage;
        }

        public static ErrorMessage GetErrorMessage(this IecVar iecVar)
        {
            // Returns null for a null var and for any var never recorded, such as struct fields
            // and LD debug vars, which are converted without being added to the dictionary.
            if (iecVar != null && IecVarToErrorMessageDic.ContainsKey(iecVar))
            {
                return IecVarToErrorMessageDic[iecVar];
            }
            return null;
        }
    }
}
