using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.FBD
{
    /// <summary>
    /// The Return is a kind of box elements. It indicates return statement of structured text languages. If the input of an Return element has value true,
    /// the program execution shall be transferred to the calling environment, i.e. the executive of the program statements inside the programming unit is immediately stopped. 
    /// If the Return is enabled at the first cycle of the execution, i.e. at initialization, the execution shall jump directly to the instruction part of the programming unit 
    /// and immediately process the instruction in the instruction part.
    /// </summary>
    public class Return : BaseGraphObject, ILDObject, IFBDObject, ISFCObject
    {
        #region public methods
        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

       

        /// <summary>
        /// The input carries the condition that triggers the return when it is true.
        /// </summary>
        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set { connectionIn = value; }
        }
        #endregion

    
        #region Constructor
        /// <summary>
        ///  Return
        /// </summary>
        /// <param name="localId"></param>
        public Return(int localId)
        {
            // Only the local id is set. The execution order starts at 0 until assigned.
            LocalId = localId;
        }
        /// <summary>
        /// copy external
        /// </summary>
        /// <param name="copy"></param>
        public Return(Return copy)
        {
            Height = copy.Height;
            Width = copy.Width;
            GraphPosition = copy.GraphPosition.DeepCopy();
            // Only geometry and execution order are taken from the source.
            executionOrderId = copy.executionOrderId;
        }
        #endregion

      

        #region Internal methods

        /// <summary>
        /// deep copy inner
        /// </summary>
        /// <returns></returns>
        public Return DeepCopy()
        {
            // Equivalent to the copy constructor, so it yields the same members as that
            // constructor.
            return new Return(this);
        }
        #endregion Internal methods

        #region Private fields
        private int executionOrderId;
        private ConnectionPointIn connectionIn;
        #endregion Private fields

        #region override methods
        public override void AppendXml(XElement source)
        {
            var returnElement = new XElement(PLCopenXMLTag.Return);
            // Append the base object info
            AppendBaseGraphObjectXmlInfo(returnElement);
            // The integer execution order is written in its string form, for example 0 becomes
            // "0".
            returnElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, System.Convert.ToString(executionOrderId)));
            // The input connection is optional. When it is absent, the return element has no
            // connection child.
            if (connectionIn != null)
                connectionIn.AppendXml(returnElement);
            source.Add(returnElement);
        }

        public override void ParseXml(XElement source)
        {

        }
        #endregion
    }
}
