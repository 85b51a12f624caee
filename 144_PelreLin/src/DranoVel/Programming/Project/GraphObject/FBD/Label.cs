using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.FBD
{
    /// <summary>
    /// The Label is a kind of box elements. It is always used together with jump: a jump inside a program pou
    /// points to a label located inside the same program pou.
    /// </summary>
    public class Label : BaseGraphObject, ILDObject, IFBDObject, ISFCObject
    {
        #region public methods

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
        #endregion

        #region override methods
        public override void AppendXml(XElement source)
        {
            var labelElement = new XElement(PLCopenXMLTag.Label);
            // Append the base object info
            AppendBaseGraphObjectXmlInfo(labelElement);
            // The label attribute carries this label's name, which Jump elements reference by the
            // same attribute. Renaming it without updating jumps breaks the pairing.
            labelElement.Add(new XAttribute(PLCopenXMLTag.Label, labelContent));
            // The execution order is written as the integer's string form.
            labelElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, executionOrderId));
            source.Add(labelElement);
        }

        public override void ParseXml(XElement source)
        {

        }
        #endregion

        #region Constructor

        /// <summary>
        /// Label
        /// </summary>
        /// <param name="localId"></param>
        /// <param name="labelContent"></param>
        public Label(int localId,string labelContent)
        {
            LocalId = localId;
            // The name is stored as given. Uniqueness within the POU is not enforced here.
            this.labelContent = labelContent;
        }

        /// <summary>
        /// copy
        /// </summary>
        /// <param name="copy"></param>
        public Label(Label copy)
        {
            Height = copy.Height;
            Width = copy.Width;
            GraphPosition = copy.GraphPosition.DeepCopy();
            executionOrderId = copy.executionOrderId;
            // A copied label has the same name as the original, so two labels in one POU can end
            // up with equal names.
            labelContent = copy.labelContent;
        }
        #endregion
        #region Internal methods

        /// <summary>
        /// deep copy
        /// </summary>
        /// <returns></returns>
        public Label DeepCopy()
        {
            // Equivalent to the copy constructor.
            return new Label(this);
        }

        #endregion Internal methods

        #region Private fields

        private int executionOrderId;

        /// <summary>
        /// The name of the label
        /// </summary>
        private string labelContent = string.Empty;
        #endregion Private fields
    }
}
