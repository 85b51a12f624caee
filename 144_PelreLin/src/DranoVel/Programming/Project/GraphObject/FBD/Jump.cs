using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.FBD
{
    /// <summary>
    /// The Jump is a kind of box elements. It is always used together with label. Jump is a concept in structural programming in general,
    /// open for future implementation. When a jump is continuing inside a user-defined FB, it jumps inside the executing FB instance;
    /// when a jump is done inside a program pou, it points to a label located inside the same program pou.
    /// </summary>
    public class Jump : BaseGraphObject, ILDObject, IFBDObject, ISFCObject
    {
        #region public methods
         /// <summary>
        /// Jump label content
        /// </summary>
        public string LabelContent
        {
            get { return labelContent; }
            set { labelContent = value; }
        }

        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

     
        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set { connectionIn = value; }
        }
        #endregion

        #region override methods
        public override void AppendXml(XElement source)
        {
            var jumpElement = new XElement(PLCopenXMLTag.Jump);
            // Append the base object info
            AppendBaseGraphObjectXmlInfo(jumpElement);
            // The label attribute names the target. It must equal the LabelContent of a Label in
            // the same program POU for the jump to resolve.
            jumpElement.Add(new XAttribute(PLCopenXMLTag.Label, labelContent));
            // The execution order is written as the integer's string form, for example 3 becomes
            // "3".
            jumpElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, executionOrderId));
            // The input connection is optional. Without it the jump element carries no connection
            // child.
            if (connectionIn != null)
                this.connectionIn.AppendXml(jumpElement);
            source.Add(jumpElement);
        }

        public override void ParseXml(XElement source)
        {

        }
        #endregion

        #region Constructor
        /// <summary>
        /// jump
        /// </summary>
        /// <param name="localId"></param>
        /// <param name="labelContent"></param>
        public Jump(int localId, string labelContent)
        {
            // The label name is taken as given; it is not checked against existing labels here.
            LocalId = localId;
            this.labelContent = labelContent;
        }

        /// <summary>
        /// copy
        /// </summary>
        /// <param name="copy"></param>
        public Jump(Jump copy)
        {
            Height = copy.Height;
            Width = copy.Width;
            GraphPosition = copy.GraphPosition.DeepCopy();
            executionOrderId = copy.executionOrderId;
            // The copy keeps the same target label name, so the copy and the original jump to the
            // same Label.
            labelContent = copy.labelContent;
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// deep copy
        /// </summary>
        /// <returns></returns>
        public Jump DeepCopy()
        {
            // Equivalent to the copy constructor, so it copies the same members.
            return new Jump(this);
        }
        #endregion Internal methods

        #region Private fields

        private int executionOrderId;
          private ConnectionPointIn connectionIn;

        /// <summary>
        /// The name of the target label
        /// </summary>
        private string labelContent = string.Empty;

        #endregion Private fields
    }
}
