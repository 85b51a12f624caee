/*
 * Builds SFC graph objects from their PLCopen XML elements: steps, transitions, jumps,
 * simultaneous and selection divergences and convergences, and action blocks with their actions.
 * Each public Read method constructs the object with id 0, and ReadBaseGraphObjectFormXmlInfo sets
 * its global id, size and position. It then reads type-specific attributes, with connection
 * points, negation and geometry delegated to ElementObjectReader and step comments to
 * CommonObjectReader. Required attributes are read with .Value and converted, so a missing or
 * malformed one throws, and empty names become null.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    public class SfcObjectReader
    {
        /// <summary>
        /// Helper readers are created per instance and reused by every Read call on it.
        /// </summary>
        private ElementObjectReader elementObjectReader = new ElementObjectReader();

        private CommonObjectReader commonObjecyReader = new CommonObjectReader();

        public Step ReadStep(XElement element)
        {
            string name = element.Attribute(PLCopenXMLTag.Name).Value;
            // An empty name attribute is stored as null rather than "", and the same rule applies
            // to jump targets and condition references below.
            if (string.IsNullOrEmpty(name))
            {
                name = null;
            }
            Step step = new Step(0, name);
            this.ReadBaseGraphObjectFormXmlInfo(step, element);
            step.Negated = elementObjectReader.ReadNegated(element);
            // Convert.ToInt32 on the attribute text throws FormatException if it is not an
            // integer, and a missing attribute throws before that.
            step.ExecutionOrderId = Convert.ToInt32(
                element.Attribute(PLCopenXMLTag.ExecutionOrderID).Value);
            step.InitialStep = Convert.ToBoolean(
                element.Attribute(PLCopenXMLTag.InitialStep).Value);
            step.ConnectionIn = elementObjectReader.ReadConnectionPointIn(
                element.Element(PLCopenXMLTag.ConnectionPointIn));
            step.Comment = this.commonObjecyReader.ReadCommentElement(
                element.Element(PLCopenXMLTag.Comment));
            return step;
        }

        public TransitionGraphObject ReadTransition(XElement element)
        {
            TransitionGraphObject transition = new TransitionGraphObject(0);
            this.ReadBaseGraphObjectFormXmlInfo(transition, element);

            transition.ExecutionOrderId = Convert.ToInt32(
                element.Attribute(PLCopenXMLTag.ExecutionOrderID).Value);
            transition.Priority = Convert.ToInt32(
                element.Attribute(PLCopenXMLTag.Priority).Value);

            // The condition must reference its logic by name through condition/reference/@name,
            // and each of these three levels is required.
            string conditionId = element.Element(PLCopenXMLTag.Condition).
                Element(PLCopenXMLTag.Reference).Attribute(PLCopenXMLTag.Name).Value;
            if (string.IsNullOrEmpty(conditionId))
            {
                conditionId = null;
            }
            Condition condition = new Condition(conditionId);
            // Negation is read from the condition element, not from the transition element itself.
            condition.Negated = elementObjectReader.ReadNegated(
                element.Element(PLCopenXMLTag.Condition));
            transition.Condition = condition;

            transition.ConnectionIn = elementObjectReader.ReadConnectionPointIn(
                element.Element(PLCopenXMLTag.ConnectionPointIn));
            return transition;
        }

        public JumpStep ReadJumpStep(XElement element)
        {
            string targetName = element.Attribute(PLCopenXMLTag.TargetName).Value;
            if (string.IsNullOrEmpty(targetName))
            {
                targetName = null;
            }
            JumpStep jumpStep = new JumpStep(0, targetName);
            this.ReadBaseGraphObjectFormXmlInfo(jumpStep, element);
            jumpStep.ExecutionOrderId = Convert.ToInt32(
                element.Attribute(PLCopenXMLTag.ExecutionOrderID).Value);
            jumpStep.ConnectionIn = elementObjectReader.ReadConnectionPointIn(
                element.Element(PLCopenXMLTag.ConnectionPointIn));
            return jumpStep;
        }

        public SimultaneousConvergence ReadSimultaneousConvergence(XElement element)
        {
            SimultaneousConvergence simul = new SimultaneousConvergence(0);
            this.ReadBaseGraphObjectFormXmlInfo(simul, element);
            // A convergence collects every connectionPointIn child, one per incoming branch. A
            // divergence reads a single input.
            simul.ConnectionInList = this.GetConnectionPointInList(element);
            return simul;
        }

        public SimultaneousDivergence ReadSimultaneousDivergence(XElement element)
        {
            SimultaneousDivergence simul = new SimultaneousDivergence(0);
            this.ReadBaseGraphObjectFormXmlInfo(simul, element);
            simul.ConnectionIn = elementObjectReader.ReadConnectionPointIn(
                element.Element(PLCopenXMLTag.ConnectionPointIn));
            return simul;
        }

        public SelectionConvergence ReadSelectionConvergence(XElement element)
        {
            SelectionConvergence sel = new SelectionConvergence(0);
            this.ReadBaseGraphObjectFormXmlInfo(sel, element);
            sel.ConnectionInList = GetConnectionPointInList(element);
            return sel;
        }

        public SelectionDivergence ReadSelectionDivergence(XElement element)
        {
            SelectionDivergence sel = new SelectionDivergence(0);
            this.ReadBaseGraphObjectFormXmlInfo(sel, element);
            sel.ConnectionIn = elementObjectReader.ReadConnectionPointIn(
                element.Element(PLCopenXMLTag.ConnectionPointIn));
            return sel;
        }

        public ActionBlock ReadActionBlock(XElement element)
        {
            ActionBlock actionBlock = new ActionBlock(0);
            this.ReadBaseGraphObjectFormXmlInfo(actionBlock, element);
            actionBlock.ExecutionOrderId = Convert.ToInt32(
                element.Attribute(PLCopenXMLTag.ExecutionOrderID).Value);
            actionBlock.ConnectionIn = elementObjectReader.ReadConnectionPointIn(
                element.Element(PLCopenXMLTag.ConnectionPointIn));
            actionBlock.Negated = elementObjectReader.ReadNegated(element);

            IEnumerable<XElement> actionElements = element.Elements(PLCopenXMLTag.Action);
            // Actions are added in document order, and a block with no action children stays
            // empty.
            foreach(XElement actionElement in actionElements)
            {
                actionBlock.AddAction(ReadActionGraphObject(actionElement));
            }

            return actionBlock;
        }

        private void ReadBaseGraphObjectFormXmlInfo(BaseGraphObject obj, XElement element)
        {
            Guid globalId = Guid.Empty;
            if (element.Attribute(PLCopenXMLTag.GlobalID) != null)
            {
                // If the attribute is present but not a valid GUID, TryParse leaves Guid.Empty and
                // that value is stored. If the attribute is absent, the object gets a fresh GUID.
                Guid.TryParse(
                    element.Attribute(PLCopenXMLTag.GlobalID).Value,
                    out globalId);
                obj.GlobalId = globalId;
            }
            else
            {
                obj.GlobalId = Guid.NewGuid();
            }
            obj.Width = elementObjectReader.ReadWidth(element);
            obj.Height = elementObjectReader.ReadHeight(element);
            obj.GraphPosition = elementObjectReader.ReadPositionElement(
                element.Element(PLCopenXMLTag.Position));
        }

        /// <summary>
        /// Returns an empty collection when the element has no connectionPointIn children.
        /// </summary>
        private ObservableCollection<ConnectionPointIn> GetConnectionPointInList(
            XElement element)
        {
            ObservableCollection<ConnectionPointIn> conPointInList =
                    new ObservableCollection<ConnectionPointIn>();
            IEnumerable<XElement> conPointInElements = element.Elements(
                PLCopenXMLTag.ConnectionPointIn);
            foreach (XElement conPointInElement in conPointInElements)
            {
                conPointInList.Add(
                    elementObjectReader.ReadConnectionPointIn(conPointInElement));
            }
            return conPointInList;
        }

        /// <summary>
        /// Unlike the objects above, an action requires its GlobalID attribute and gets no fresh
        /// GUID. It stores a relative position rather than an absolute one.
        /// </summary>
        private ActionGraphObject ReadActionGraphObject(XElement element)
        {
            ActionGraphObject actionObj = new ActionGraphObject(0);
            Guid globalId = Guid.Empty;
            Guid.TryParse(
                element.Attribute(PLCopenXMLTag.GlobalID).Value, out globalId);
            actionObj.GlobalId = globalId;
            actionObj.Width = elementObjectReader.ReadWidth(element);
            actionObj.Height = elementObjectReader.ReadHeight(element);
            actionObj.ExectionOrderId = Convert.ToInt32(
                element.Attribute(PLCopenXMLTag.ExecutionOrderID).Value);

            // Duration and Indicator are optional, and the object keeps its own defaults when they
            // are absent.
            if (element.Attribute(PLCopenXMLTag.Duration) != null)
            {
                actionObj.Duration = element.Attribute(PLCopenXMLTag.Duration).Value;
            }
            if (element.Attribute(PLCopenXMLTag.Indicator) != null)
            {
                actionObj.Indicator = element.Attribute(PLCopenXMLTag.Indicator).Value;
            }
            actionObj.RelPosition = elementObjectReader.ReadRelPositionElement(element.Element(PLCopenXMLTag.RelPosition));
            // Enum.Parse is case-sensitive and throws ArgumentException if the qualifier text
            // names no ActionQualifier member.
            actionObj.Qualifier = (ActionQualifier)System.Enum.Parse(typeof(ActionQualifier),
                element.Attribute(PLCopenXMLTag.Qualifier).Value);
            actionObj.Reference = element.Element(PLCopenXMLTag.Reference).
                Attribute(PLCopenXMLTag.Name).Value;

            return actionObj;
        }
    }
}
