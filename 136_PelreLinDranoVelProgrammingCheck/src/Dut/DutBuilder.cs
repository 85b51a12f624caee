/*
 * Checks and builds the project's data type definitions (DUTs) from their source text and reports
 * problems as ErrorMessage lists. Each DUT's code section is lexed and parsed. The tree is then
 * walked by a shared semantic analyzer, and only if no errors appear is it walked again by a
 * DutGenerator. A DUT that fails is marked invalid and its base type reset to an empty instance of
 * the same kind. BuildAll adds a project-wide circular dependency check on top.
 * CheckOverlapUnionInitValue separately warns when more than one member of a union carries an
 * initial value.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Checker.Loop;

namespace PelreLin.DranoVel.Programming.Checker.Dut
{
    public class DutBuilder
    {
        #region Constructors

        /// <summary>
        /// The type parser and initial value checker are taken from the analyzer, so the
        /// DutGenerator later uses the same helper instances as semantic analysis.
        /// </summary>
        public DutBuilder(DutSemanticAnalyzerBase semanticAnalysiser, ProjectCircularChecker projectCircularChecker)
        {
            this.semanticAnalysiser = semanticAnalysiser;
            this.varTypeParser = semanticAnalysiser.VarTypeParser;
            this.varInitialValueChecker = semanticAnalysiser.VarInitialValueChecker;
            this.projectCircularChecker = projectCircularChecker;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// True while BuildAll or BuildDut runs; these two methods use it to refuse nested calls,
        /// since they share the one stateful semantic analyzer.
        /// </summary>
        public bool IsChecking { get; private set; }

        #endregion Public Properties

        #region Public Methods

        public IEnumerable<ErrorMessage> BuildAll(ProgrammingProject project)
        {
            // A call made while a build is already running returns no messages instead of
            // disturbing the running build.
            if (IsChecking == true)
                return Enumerable.Empty<ErrorMessage>();

            IsChecking = true;

            // The analyzer keeps the project as state, so it must be set before any DUT is walked.
            semanticAnalysiser.Project = project;
            var errorMessages = new List<ErrorMessage>();
            try
            {
                foreach (var dut in project.DutManager.DataTypeList)
                {
                    // A DUT is built if it is user-defined, or currently invalid, or has non-blank
                    // code. A system default that is valid and has no code is skipped.
                    if (dut.IsSystemDefault == false || dut.IsValid == false || string.IsNullOrWhiteSpace(dut.CodeSection) == false)
                    {
                        var errorListForADut = PrivateBuildDut(dut);
                        errorMessages.AddRange(errorListForADut);
                    }
                }

                // This runs after every DUT is built individually. A cycle marks every
                // non-system-default DUT invalid and resets its base type, including DUTs that
                // just built without error.
                if (projectCircularChecker.CheckHasCircularDenpendencyInDut(project, out IEnumerable<ErrorMessage> circularErrMessages) == true)
                {
                    errorMessages.AddRange(circularErrMessages);
                    foreach (var dut in project.DutManager.DataTypeList)
                    {
                        if (dut.IsSystemDefault == false)
                        {
                            InitantiateDutBaseType(dut);
                            dut.IsValid = false;
                        }
                    }
                }
            }
            finally
            {
                // Clearing the flag in finally keeps the builder usable after an exception;
                // otherwise every later call would return an empty result.
                IsChecking = false;
            }


            return errorMessages;
        }

        public IEnumerable<ErrorMessage> BuildDut(ProgrammingProject project, DataType dut)
        {
            // Same re-entry guard as BuildAll. A nested call gets an empty list, not an error.
            if (IsChecking == true)
                return Enumerable.Empty<ErrorMessage>();

            IsChecking = true;
            semanticAnalysiser.Project = project;

            try
            {
                return PrivateBuildDut(dut);
            }
            finally
            {
                IsChecking = false;
            }
        }

        #region Check var Dependency

        private IEnumerable<ErrorMessage> PrivateBuildDut(DataType dut)
        {
            var errorMessages = new List<ErrorMessage>();

            // The token stream is kept in a variable because DutGenerator needs it after parsing
            // to read token text.
            var tokenStream = new CommonTokenStream(new DutLexer(CharStreams.fromstring(dut.CodeSection)));
            var syntaxParser = new DutParser(tokenStream);
            // Removing the default listeners stops ANTLR from writing to the console. Syntax
            // errors then reach the caller only through DutErrorListener.
            syntaxParser.RemoveErrorListeners();
            var errorStrategy = new DutErrorStrategy();
            syntaxParser.BuildParseTree = true;
            syntaxParser.ErrorHandler = errorStrategy;
            // The listener appends to the same errorMessages list that the semantic analyzer
            // fills, so one count below covers both syntax and semantic errors.
            syntaxParser.AddErrorListener(new DutErrorListener(dut, errorMessages));
            // Parsing starts at the typeStatement rule, which is the whole DUT declaration. With
            // BuildParseTree set, a tree is returned even when errors were recovered from.
            var parseTree = syntaxParser.typeStatement();

            // Gives the shared analyzer the current DUT and error list, and clears state from the
            // previous DUT before the walk.
            semanticAnalysiser.ResetBeforeWalk(dut, errorMessages);
            ParseTreeWalker.Default.Walk(semanticAnalysiser, parseTree);
            // Any syntax or semantic error stops the build before generation, so DutGenerator only
            // ever walks error-free trees.
            if (errorMessages.Count != 0)
            {
                InitantiateDutBaseType(dut);
                dut.IsValid = false;
                return errorMessages;
            }

            // Second walk over the same tree, done only on success; its result goes into the DUT
            // rather than into the error list.
            var dependencyGenerator = new DutGenerator(dut, varTypeParser, varInitialValueChecker, tokenStream);
            ParseTreeWalker.Default.Walk(dependencyGenerator, parseTree);


            dut.IsValid = true;

            return errorMessages;
        }

        /// <summary>
        /// Replaces a struct, enum or union base type with a fresh empty instance of the same kind,
        /// so members from a failed build are dropped. Any other base type, or null, is left
        /// unchanged.
        /// </summary>
        private void InitantiateDutBaseType(DataType dut)
        {
            if (dut.BaseType is StructType)
            {
                dut.BaseType = new StructType();
                return;
            }
            if (dut.BaseType is EnumType)
            {
                dut.BaseType = new EnumType();
                return;
            }
            if (dut.BaseType is UnionType)
            {
                dut.BaseType = new UnionType();
                return;
            }
        }

        /// <summary>
        /// Example: a union with a := 1, b : INT, and c of a struct type whose member has an
        /// initial value gives a and c as initialized members, so two warnings, one for each. A
        /// union with only one initialized member gives none.
        /// </summary>
        public IEnumerable<ErrorMessage> CheckOverlapUnionInitValue(ProgrammingProject project)
        {
            var warningErrors = new List<ErrorMessage>();
            var unionTypeList = project?.DutManager?.DataTypeList?.Where(x => x.BaseType is UnionType);
            if (unionTypeList != null && unionTypeList.Any())
            {
                var haveInitVarList = new List<Variable>();
                foreach (var unionType in unionTypeList)
                {
                    // The list is reused for each union, so it is cleared first.
                    haveInitVarList.Clear();
                    foreach (var item in (unionType.BaseType as UnionType).UnionBody)
                    {
                        if (HasInitValue(project, item))
                        {
                            haveInitVarList.Add(item);
                        }
                    }
                    if (haveInitVarList.Count > 1)
                    {
                        // AddRange enumerates the Select at once, so clearing the list for the
                        // next union does not affect the messages already added.
                        warningErrors.AddRange(haveInitVarList.Select(x => GetOverlapUnionInitValueWarningMessage(unionType, x.Name)));
                    }
                }
            }

            return warningErrors;
        }

        /// <summary>
        /// A member counts as initialized if its own initial value is non-blank. Failing that,
        /// array and derived types are searched for an initial value. Every other type counts as
        /// uninitialized.
        /// </summary>
        private bool HasInitValue(ProgrammingProject project, Variable variable)
        {
            if (!string.IsNullOrWhiteSpace(variable?.InitialValue?.ToString()))
            {
                return true;
            }
            if (variable != null)
            {
                switch (variable.DataType)
                {
                    case ArrayType _:
                        return HasInitValueInArrayType(project, variable.DataType as ArrayType);
                    case DerivedType _:
                        return HasInitValueInDerivedType(project, variable.DataType as DerivedType);
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the array's own initial value first, then recurses into the element type, so
        /// nested arrays of structs are searched to any depth.
        /// </summary>
        private bool HasInitValueInArrayType(ProgrammingProject project, ArrayType arrayType)
        {
            if (!string.IsNullOrWhiteSpace(arrayType?.InitialValue?.ToString()))
            {
                return true;
            }
            if (arrayType != null)
            {
                switch (arrayType.BaseType)
                {
                    case ArrayType _:
                        return HasInitValueInArrayType(project, arrayType.BaseType as ArrayType);
                    case DerivedType _:
                        return HasInitValueInDerivedType(project, arrayType.BaseType as DerivedType);
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The derived type's own initial value wins. Otherwise the name is resolved in the
        /// project: an enum uses its declared initial value, a struct or union is initialized if
        /// any member is, and a function block type or an unresolved name counts as uninitialized.
        /// </summary>
        private bool HasInitValueInDerivedType(ProgrammingProject project, DerivedType derivedType)
        {
            if (!string.IsNullOrWhiteSpace(derivedType?.InitialValue?.ToString()))
            {
                return true;
            }
            if (derivedType != null)
            {
                var type = derivedType.Name;
                if (project?.IsEnumDefined(type) == true)
                {
                    DataType dat = null;
                    if (project.TryGetDut(type, out dat))
                    {
                        // For an enum, only the enum's own default value counts; its values are
                        // not inspected.
                        return !string.IsNullOrWhiteSpace((dat.BaseType as EnumType).InitialValue.ToString());
                    }
                }
                else if (project?.IsStructDefined(type) == true)
                {
                    DataType dat = null;
                    if (project.TryGetDut(type, out dat))
                    {
                        // Struct members go back through HasInitValue, so nested arrays and
                        // derived types inside the struct are covered too.
                        var body = (dat.BaseType as StructType).StructBody;
                        if (body != null && body.Any())
                        {
                            foreach (var variable in body)
                            {
                                if (HasInitValue(project, variable))
                                {
                                    return true;
                                }
                            }

                        }
                    }
                }
                else if (project?.IsUnionDefined(type) == true)
                {
                    DataType dat = null;
                    if (project.TryGetDut(type, out dat))
                    {
                        var body = (dat.BaseType as UnionType).UnionBody;
                        if (body != null && body.Any())
                        {
                            foreach (var variable in body)
                            {
                                if (HasInitValue(project, variable))
                                {
                                    return true;
                                }
                            }

                        }
                    }
                }
                else if (project?.IsFbDerivedType(derivedType) == true)
                {
                    // Function block instances never count as initialized here.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a warning for one union member, or returns null if the DUT is not a union or the
        /// name is blank. The position is filled only when a matching member token is found;
        /// otherwise it stays at its defaults.
        /// </summary>
        private ErrorMessage GetOverlapUnionInitValueWarningMessage(DataType unionType, string memberName)
        {
            if (unionType?.BaseType is UnionType && !string.IsNullOrWhiteSpace(memberName))
            {
                var errMsg = new ErrorMessage();
                errMsg.ItemType = ErrorListItemType.Warning;
                errMsg.SourceType = SourceType.Dut;
                errMsg.Source = unionType.Name;
                errMsg.ErrorCode = "0501.0018";
                errMsg.Description = UIFrameworkManager.LanguageManager.GetString("PRG_W_UNION_MEMBER_INIT_VALUE_OVERLAP") + " : " + memberName;
                // The member name is matched case-insensitively against the recorded member
                // tokens, and the first match gives the line, column and offset.
                StToken stToken = (unionType.BaseType as UnionType).MemberTokens?.FirstOrDefault(x => x.Text.Equals(memberName, System.StringComparison.InvariantCultureIgnoreCase));
                if (stToken != null)
                {
                    errMsg.Line = stToken.Line;
                    errMsg.Column = stToken.Column;
                    errMsg.Offset = stToken.StartIndex;
                    errMsg.Length = memberName.Length;
                }

                return errMsg;
            }

            return null;
        }

        #endregion Public Methods

        #endregion

        #region Private Fields

        /// <summary>
        /// Shared across all builds and reset per DUT by ResetBeforeWalk. This is why concurrent
        /// builds are refused through IsChecking.
        /// </summary>
        private DutSemanticAnalyzerBase semanticAnalysiser;
        private VarTypeParser varTypeParser;
        private VarInitialValueChecker varInitialValueChecker;
        private ProjectCircularChecker projectCircularChecker;

        #endregion
    }
}
