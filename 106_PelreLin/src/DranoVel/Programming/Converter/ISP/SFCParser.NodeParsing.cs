/*
 * Turns one SFC node XML element into graph objects for an SFC worksheet, choosing the kind of
 * object from the node's TYPE attribute. The method is a lazy iterator, so no XML is read, no
 * local id is taken and no exception is raised until the caller enumerates the result. Each node
 * yields one object, except Initial and Step nodes that carry an SFC_NODE_ACT_LIST child, which
 * yield the step first and then its action block. Steps, transitions, jumps and divergences take a
 * fresh id from localIdManager in the order they are enumerated.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    public partial class SFCParser
    {
        /// <summary>
        /// The member names must match the TYPE attribute text exactly, because TryParse is called
        /// without ignoring case.
        /// </summary>
        enum SfcNodeType
        {
            Initial,
            Tansition,
            Step,
            Parallel,
            Branch,
            PaBr,
            BrPa,
            Jump,
            Head,
            Vertical,
            Empty
        }

        private IEnumerable<ISFCObject> ParsingSFCNode(XElement sfcNodeElement)
        {
            SfcNodeType SfcNodeType;
            // TryParse also accepts numeric text, so a number that matches no member, such as
            // "99", passes this check and reaches the default case.
            if (!Enum.TryParse(sfcNodeElement.Attribute("TYPE").Value, out SfcNodeType))
                throw new ConvertErrorException("Wrong SFC Node Type!");

            bool initial = false;

            switch (SfcNodeType)
            {
                case SfcNodeType.Tansition:
                    TransitionGraphObject transition = new TransitionGraphObject(localIdManager.GetLocalId());
                    // The TRNA text is wrapped unchanged as the transition's condition.
                    Condition condition = new Condition(sfcNodeElement.Attribute("TRNA").Value);
                    transition.Condition = condition;
                    yield return (ISFCObject)transition;
                    break;
                case SfcNodeType.Initial:
                    string name1 = sfcNodeElement.Attribute("SYMB").Value;

                    // A missing INIT attribute means not initial, and only the exact text "1" sets
                    // the flag, so "true" gives false.
                    if (sfcNodeElement.Attribute("INIT") == null)
                        initial = false;
                    else
                        initial = (sfcNodeElement.Attribute("INIT").Value == "1");

                    // The Initial and Step cases build the same kind of Step, so the INIT
                    // attribute, not the node type, decides InitialStep.
                    var initialStep = new Step(this.localIdManager.GetLocalId(), name1) { InitialStep = initial };
                    yield return (ISFCObject)initialStep;

                    // The action block is yielded after its step, so consumers receive the step
                    // and then its actions in that order.
                    if (sfcNodeElement.Element("SFC_NODE_ACT_LIST") != null)
                        yield return (ISFCObject)ParsingActionBloack(sfcNodeElement.Element("SFC_NODE_ACT_LIST"));

                    break;
                case SfcNodeType.Step:
                    string name2 = sfcNodeElement.Attribute("SYMB").Value;

                    if (sfcNodeElement.Attribute("INIT") == null)
                        initial = false;
                    else
                        initial = (sfcNodeElement.Attribute("INIT").Value == "1");

                    var step = new Step(this.localIdManager.GetLocalId(), name2) { InitialStep = initial };
                    yield return (ISFCObject)step;

                    if (sfcNodeElement.Element("SFC_NODE_ACT_LIST") != null)
                        yield return (ISFCObject)ParsingActionBloack(sfcNodeElement.Element("SFC_NODE_ACT_LIST"));

                    break;
                case SfcNodeType.Parallel:
                    var ParallelDivergence = new SimultaneousDivergence(this.localIdManager.GetLocalId());

                    ParallelDivergence.Macro = new Macro(MacroType.sfc);
                    // LNK_C and LNK_L give the macro's column and row counts, and Convert.ToInt32
                    // throws a FormatException on text that is not numeric.
                    ParallelDivergence.Macro.ColumnCount = Convert.ToInt32(sfcNodeElement.Attribute("LNK_C").Value);
                    ParallelDivergence.Macro.RowCount = Convert.ToInt32(sfcNodeElement.Attribute("LNK_L").Value);

                    yield return ParallelDivergence;
                    break;
                case SfcNodeType.Branch:

                    var BranchDivergence = new SelectionDivergence(this.localIdManager.GetLocalId());
                    BranchDivergence.Macro = new Macro(MacroType.sfc);
                    BranchDivergence.Macro.ColumnCount = Convert.ToInt32(sfcNodeElement.Attribute("LNK_C").Value);
                    BranchDivergence.Macro.RowCount = Convert.ToInt32(sfcNodeElement.Attribute("LNK_L").Value);

                    yield return BranchDivergence;
                    break;
                // PaBr nodes become a SelectionDivergence, and BrPa nodes become a
                // SimultaneousDivergence.
                case SfcNodeType.PaBr:
                    var PaBrSelectionDivergence = new SelectionDivergence(this.localIdManager.GetLocalId());
                    PaBrSelectionDivergence.Macro = new Macro(MacroType.sfc);
                    PaBrSelectionDivergence.Macro.ColumnCount = Convert.ToInt32(sfcNodeElement.Attribute("LNK_C").Value);
                    PaBrSelectionDivergence.Macro.RowCount = Convert.ToInt32(sfcNodeElement.Attribute("LNK_L").Value);

                    yield return PaBrSelectionDivergence;
                    break;

                case SfcNodeType.BrPa:
                    var BrPaSelectionDivergence = new SimultaneousDivergence(this.localIdManager.GetLocalId());
                    BrPaSelectionDivergence.Macro = new Macro(MacroType.sfc);
                    BrPaSelectionDivergence.Macro.ColumnCount = Convert.ToInt32(sfcNodeElement.Attribute("LNK_C").Value);
                    BrPaSelectionDivergence.Macro.RowCount = Convert.ToInt32(sfcNodeElement.Attribute("LNK_L").Value);

                    yield return BrPaSelectionDivergence;
                    break;
                case SfcNodeType.Jump:
                    string symb = sfcNodeElement.Attribute("SYMB").Value;
                    // SYMB holds the name of the step the jump targets.
                    JumpStep Jump = new JumpStep(this.localIdManager.GetLocalId(), symb);
                    yield return Jump;
                    break;
                case SfcNodeType.Vertical:
                    // Vertical and Empty objects are created without a local id, so they do not
                    // consume one.
                    yield return new VerticalLine();
                    break;
                case SfcNodeType.Empty:
                    yield return new EmptyObject();
                    break;
                default:
                    // Head nodes and numeric values with no matching member end here, and the
                    // message is the enum name or the number.
                    throw new ConvertErrorException(SfcNodeType.ToString());
            }
        }
    }
}
