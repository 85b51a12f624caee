/*
 * Detects circular containment among a project's data types and function-block POUs. A type
 * contains another when one of its members is of that derived type, either directly or as an array
 * element type. The two public checks walk the DUT list or the FB POU list and start a depth-first
 * walk from each entry's name. The first cycle found stops the check and yields a single error
 * message tagged with the source kind. The walk keeps an explicit stack of
 * CheckCircularOperationInfo tasks, each pairing member type names still to visit with the
 * TracePathNode chain that led to them. FindObjectTypeMember supplies the member type names by
 * looking a name up first as a DUT and then as an FB POU.
 */
namespace PelreLin.DranoVel.Programming.Checker.Loop
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using PelreLin.DranoVel.Programming.Project;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.Programming.Utility.Error;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using PelreLin.DranoVel.Programming.Utility.Trace;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Type;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Globalization;

    /// <summary>
    /// CheckCircularOperationInfo.
    /// </summary>
    internal class CheckCircularOperationInfo
    {
        /// <summary>
        /// Pairs one batch of member type names with the path node of the type that owns them.
        /// Popping a task therefore restores both what is left to visit and the path by which it
        /// was reached.
        /// </summary>
        internal CheckCircularOperationInfo(IEnumerable<string> memberList, TracePathNode pathNode)
        {
            this.MemberList = memberList;
            this.PathNode = pathNode;
        }

        internal IEnumerable<string> MemberList { get; set; }

        internal TracePathNode PathNode { get; set; }
    }

    /// <summary>
    /// ProjectCircularChecker.
    /// </summary>
    public class ProjectCircularChecker
    {
        /// <summary>
        /// The language manager is used only to build the localized text of the recursion error.
        /// </summary>
        private ILanguageManager language = UIFrameworkManager.LanguageManager;

        /// <summary>
        /// CheckHasCircularDenpendencyInDut.
        /// </summary>
        /// <param name="programmingProject">programmingProject.</param>
        /// <param name="errorList">errorList.</param>
        /// <returns>bool.</returns>
        public bool CheckHasCircularDenpendencyInDut(ProgrammingProject programmingProject, out IEnumerable<ErrorMessage> errorList)
        {
            // errorList is bound to the list before the loop, so callers get an empty list rather
            // than null when no cycle exists.
            var result = new List<ErrorMessage>();
            errorList = result;
            foreach (var dut in programmingProject.DutManager.DataTypeList)
            {
                // The DUT name is passed twice: as the source that labels the error and as the
                // target where the walk starts.
                if (this.CheckTargetHasCircularDenpendency(programmingProject, dut.Name, dut.Name, out IEnumerable<ErrorMessage> localErrorList))
                {
                    result.AddRange(localErrorList);
                    // result was empty before AddRange, so only the failing DUT's messages are
                    // tagged as Dut.
                    result.ForEach(e =>
                    {
                        e.SourceType = SourceType.Dut;
                    });

                    // Stops at the first DUT with a cycle, so later DUTs are not examined. The
                    // walk adds one message before it returns, so the list holds exactly one
                    // error.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// CheckHasCircularDenpendencyInFbPou.
        /// </summary>
        /// <param name="programmingProject">programmingProject.</param>
        /// <param name="errorList">errorList.</param>
        /// <returns>bool.</returns>
        public bool CheckHasCircularDenpendencyInFbPou(ProgrammingProject programmingProject, out IEnumerable<ErrorMessage> errorList)
        {
            var result = new List<ErrorMessage>();
            errorList = result;
            // Works the same way as the DUT check, but over GetFbPouList, and tags the error as
            // Pou.
            foreach (var pou in programmingProject.PouManager.GetFbPouList())
            {
                if (this.CheckTargetHasCircularDenpendency(programmingProject, pou.Name, pou.Name, out IEnumerable<ErrorMessage> localErrorList))
                {
                    result.AddRange(localErrorList);
                    result.ForEach(e =>
                    {
                        e.SourceType = SourceType.Pou;
                    });

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// CheckTargetHasCircularDenpendency.
        /// </summary>
        /// <param name="programmingProject">programmingProject.</param>
        /// <param name="sourceName">sourceName.</param>
        /// <param name="target">target.</param>
        /// <param name="errorList">errorList.</param>
        /// <returns>bool.</returns>
        private bool CheckTargetHasCircularDenpendency(ProgrammingProject programmingProject, string sourceName, string target, out IEnumerable<ErrorMessage> errorList)
        {
            var result = new List<ErrorMessage>();
            errorList = result;
            // The root path node carries the target's own name, so a member whose type is the
            // target itself is caught on the first pass.
            TracePathNode parentPathNode = new TracePathNode(target);
            return this.HasTargetShowInMemeberList(programmingProject, sourceName, target, this.FindObjectTypeMember(programmingProject, target), parentPathNode, result);
        }

        private bool HasTargetShowInMemeberList(ProgrammingProject programmingProject, string sourceName, string target, IEnumerable<string> memberList, TracePathNode parentNode, List<ErrorMessage> errorList)
        {
            // An explicit stack replaces recursion, so deep type nesting grows this collection
            // instead of the call stack.
            Stack<CheckCircularOperationInfo> stackTask = new Stack<CheckCircularOperationInfo>();
            CheckCircularOperationInfo firstTask = new CheckCircularOperationInfo(memberList, parentNode);
            stackTask.Push(firstTask);

            while (stackTask.Count != 0)
            {
                CheckCircularOperationInfo info = stackTask.Pop();
                foreach (var memberName in info.MemberList)
                {
                    TracePathNode pathNode = new TracePathNode(memberName);
                    pathNode.ParentNode = info.PathNode;
                    // Compares the member name, using EqualsIgnoreCase, with every name on the
                    // path to its owner; a hit means that type is already being expanded higher
                    // up. Example: DUT A has a member of type B and B has a member of type A.
                    // Walking from A, B is not on path A, so B's members are pushed under path A,
                    // B, and A is then found on that path. Any repeated name counts, not only the
                    // target, so a cycle among types reachable from the target is reported under
                    // the target's name.
                    if (TracePathNode.GetPathList(info.PathNode).Where(s => s.EqualsIgnoreCase(memberName)).Count() != 0)
                    {
                        // The path list of the new node, which includes the repeated name, is
                        // joined with "->" to show the chain in the message.
                        var errorHintList = TracePathNode.GetPathList(pathNode);
                        errorList.Add(new ErrorMessage
                        {
                            Source = sourceName,
                            Description = this.language.GetString("PRG_E_ObjectRecursion") + ": " + string.Join("->", errorHintList),
                            ErrorCode = "0500.1101",
                        });

                        // Returns at the first cycle and abandons the tasks still on the stack.
                        return true;
                    }

                    // Names with no DUT or FB POU behind them give an empty member list, so their
                    // task pops and ends that branch. A type reached by two separate paths without
                    // a cycle is expanded once for each path.
                    stackTask.Push(new CheckCircularOperationInfo(this.FindObjectTypeMember(programmingProject, memberName), pathNode));
                }
            }

            return false;
        }

        private IEnumerable<string> FindObjectTypeMember(ProgrammingProject programmingProject, string objectName)
        {
            // The DUT lookup comes first, so a name known as both a DUT and an FB POU is expanded
            // as a DUT.
            if (programmingProject.DutManager.TryGetDut(objectName, out DranoVel.Tag.DataType dut))
            {
                return this.FindAllDerivedTypeInDutMember(dut);
            }

            if (programmingProject.PouManager.TryGetFbPouByName(objectName, out Project.Type.POU pou))
            {
                return this.FindAllDerivedTypeInVarWorkSheet(pou.GetVarWorkSheet());
            }

            // An empty sequence, rather than null, lets the caller's foreach run zero times.
            return Enumerable.Empty<string>();
        }

        private IEnumerable<string> FindAllDerivedTypeInVarWorkSheet(Project.VariableWorkSheet.VarWorkSheet workSheet)
        {
            var hintList = new List<string>();

            foreach (var variable in workSheet.VariableWorkSheet)
            {
                // Only DerivedType members count. For array members, one level of element type is
                // unwrapped. The type's ToString text is the name that FindObjectTypeMember looks
                // up next.
                if (variable.DataType is DerivedType)
                {
                    hintList.Add(variable.DataType.ToString());
                }
                else if (variable.DataType is ArrayType)
                {
                    var underType = (variable.DataType as ArrayType).BaseType;
                    if (underType is DerivedType)
                    {
                        hintList.Add(underType.ToString());
                    }
                }
            }

            return hintList;
        }

        private IEnumerable<string> FindAllDerivedTypeInDutMember(DranoVel.Tag.DataType dut)
        {
            // Only struct and union bodies supply members. Any other base type, for example an
            // enum, gives an empty list and ends that branch of the walk.
            if (dut.BaseType is StructType)
            {
                return this.FindAllDerivedTypeInStructMember(dut.BaseType as StructType);
            }
            else if (dut.BaseType is UnionType)
            {
                return this.FindAllDerivedTypeInUnionMember(dut.BaseType as UnionType);
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Applies the same rule as the variable worksheet: derived member types, plus the element
        /// type of arrays whose elements are derived.
        /// </summary>
        private IEnumerable<string> FindAllDerivedTypeInStructMember(StructType structType)
        {
            var hintList = new List<string>();
            foreach (var variable in structType.StructBody)
            {
                if (variable.DataType is DerivedType)
                {
                    hintList.Add(variable.DataType.ToString());
                }
                else if (variable.DataType is ArrayType)
                {
                    var underType = (variable.DataType as ArrayType).BaseType;
                    if (underType is DerivedType)
                    {
                        hintList.Add(underType.ToString());
                    }
                }
            }

            return hintList;
        }

        /// <summary>
        /// Union members are collected exactly like struct members.
        /// </summary>
        private IEnumerable<string> FindAllDerivedTypeInUnionMember(UnionType unionType)
        {
            var hintList = new List<string>();
            foreach (var variable in unionType.UnionBody)
            {
                if (variable.DataType is DerivedType)
                {
                    hintList.Add(variable.DataType.ToString());
                }
                else if (variable.DataType is ArrayType)
                {
                    var underType = (variable.DataType as ArrayType).BaseType;
                    if (underType is DerivedType)
                    {
                        hintList.Add(underType.ToString());
                    }
                }
            }

            return hintList;
        }
    }
}
