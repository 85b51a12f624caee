using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.SFC
{
    /// <summary>
    /// Chart step written as a PLCopen step element, with its connections, action output and
    /// comment.
    /// </summary>
    public class Step : BaseGraphObject, ISFCObject, IConnectionPointIn
    {
        public Step(int localId, string name)
        {
            LocalId = localId;
            this.name = name;
            // New steps start as a 100 by 100 square.
            this.Width = 100;
            this.Height = 100;
        }

        private string name = string.Empty;
        /// <summary>
        /// Get or set value of step name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                SetProperty(ref this.name, value);
            }
        }

        private int executionOrderId;
        /// <summary>
        /// Get or set value of converted execution order id.
        /// The id is ordered by GGraphObjectMode.DrawingOrder
        /// </summary>
        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        private bool initialStep;
        /// <summary>
        /// Get or set value of initial step flag
        /// </summary>
        public bool InitialStep
        {
            get { return initialStep; }
            set { initialStep = value; }
        }

        private bool initialObj;
        /// <summary>
        /// Get or set value of the initial object flag
        /// </summary>
        public bool InitialObject
        {
            get { return initialObj; }
            set { initialObj = value; }
        }

        private bool negated;
        /// <summary>
        /// Get or set value of negate flag
        /// </summary>
        public bool Negated
        {
            get { return negated; }
            set { negated = value; }
        }

        private ConnectionPointIn connectionIn;
        /// <summary>
        /// Get or set the value of connection in.
        /// </summary>
        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set
            {
                SetProperty(ref this.connectionIn, value);
            }
        }

        private ConnectionPointOut connectionOut;
        /// <summary>
        /// Get or set the value of connection out.
        /// </summary>
        public ConnectionPointOut ConnectionOut
        {
            get { return connectionOut; }
            set { connectionOut = value; }
        }

        private ConnectionPointOutAction connectionOutAction;
        /// <summary>
        /// Get or set the value of connection out action.
        /// </summary>
        public ConnectionPointOutAction ConnectionOutAction
        {
            get { return connectionOutAction; }
            set { connectionOutAction = value; }
        }

        /// <summary>
        /// A step starts with an empty comment, so a comment element is written unless Comment is
        /// set to null.
        /// </summary>
        private Comment comment = new Comment(0);
        /// <summary>
        /// Get or set the value of step comment.
        /// </summary>
        public Comment Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public override void AppendXml(XElement source)
        {
            XElement stepElement = new XElement(PLCopenXMLTag.Step);

            // Must be set before AppendBaseGraphObjectXmlInfo so the step is keyed by its Guid.
            IsUseGlobalId = true;
            AppendBaseGraphObjectXmlInfo(stepElement);

            // Convert.ToString uses the current culture; for an int this gives plain digits, for
            // example 12 becomes "12".
            stepElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(executionOrderId)));

            var tempName = this.name;
            // A null name is turned into an empty string, because an attribute value of null
            // cannot be added.
            if (string.IsNullOrEmpty(tempName))
                tempName = string.Empty;

            stepElement.Add(new XAttribute(PLCopenXMLTag.Name, tempName));
            // Boolean.ToString gives "True" or "False"; lowering gives the XML boolean forms
            // "true" and "false".
            stepElement.Add(new XAttribute(PLCopenXMLTag.Negated, Convert.ToString(negated).ToLower()));
            stepElement.Add(new XAttribute(PLCopenXMLTag.InitialStep, Convert.ToString(initialStep).ToLower()));
            stepElement.Add(new XAttribute(PLCopenXMLTag.InitialObject, Convert.ToString(this.InitialObject).ToLower()));

            // Child elements are written in the order input, output, action output, comment; each
            // is skipped when null.
            if (connectionIn != null)
                connectionIn.AppendXml(stepElement);

            if (connectionOut != null)
                connectionOut.AppendXml(stepElement);

            if (connectionOutAction != null)
                connectionOutAction.AppendXml(stepElement);

            if (comment != null)
                comment.AppendXml(stepElement);

            source.Add(stepElement);
        }

        public override void ParseXml(XElement source)
        {

        }
    }
}
