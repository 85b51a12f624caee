/*
 * Represents a command element in an LD graph whose kind is given by a RegionLogicCommandType at
 * construction and can be changed later. AppendXml writes the base graph-object info, then the
 * command type and execution order id as attributes, and a global id if none is present. It adds
 * any connection points, and a variable child only for two of the command types, before attaching
 * the element to the parent.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public class RegionLogicCommand : BaseGraphObject, ILDObject, IGraphicLangAddressUsages
    {
        #region Fields

        private RegionLogicCommandType commandType;
        private int executionOrderId;
        private ConnectionPointOut connectionOut;
        private ConnectionPointIn connectionIn;
        private string variable = string.Empty;
        #endregion

        #region Properties
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList { get; }
        #endregion

        #region Constructor
        /// <summary>
        /// The command type is required up front because AppendXml branches on it. Connection
        /// points start null and the variable starts empty.
        /// </summary>
        public RegionLogicCommand(int localId, RegionLogicCommandType commandType)
        {
            LocalId = localId;
            this.commandType = commandType;
        }

        #endregion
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

        public ConnectionPointOut ConnectionOut
        {
            get { return connectionOut; }
            set { connectionOut = value; }
        }

        public RegionLogicCommandType CommandType
        {
            get { return commandType; }
            set { commandType = value; }
        }

        public string Variable
        {
            get { return variable; }
            set { variable = value; }
        }
        public override void AppendXml(XElement source)
        {
            XElement regionLogicCommandElement = new XElement(PLCopenXMLTag.RegionLogicCommand);
            AppendBaseGraphObjectXmlInfo(regionLogicCommandElement);
            // The command type is written as its enum member name.
            regionLogicCommandElement.Add(new XAttribute(PLCopenXMLTag.RegionLogicCommandType, System.Convert.ToString(commandType)));
            // The execution order id is written as a plain decimal string, so 3 becomes "3".
            regionLogicCommandElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, System.Convert.ToString(executionOrderId)));

            // This runs after the base info because that call may already have set a global id,
            // and a second attribute with the same name would throw.
            if (regionLogicCommandElement.Attribute(PLCopenXMLTag.GlobalID) == null)
            {
                regionLogicCommandElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, System.Convert.ToString(GlobalId)));
            }

            // Each connection point is emitted only when assigned, input before output.
            if (connectionIn != null)
            {
                connectionIn.AppendXml(regionLogicCommandElement);
            }

            if (connectionOut != null)
            {
                connectionOut.AppendXml(regionLogicCommandElement);
            }

            // Only fb_np and fb_pn get a variable child, so for any other type Variable is left
            // out of the XML even if set. For example, fb_np with Variable X yields a variable
            // element containing X, while any other type yields none.
            if (commandType == RegionLogicCommandType.fb_np || commandType == RegionLogicCommandType.fb_pn)
            {
                XElement variableElement = new XElement(PLCopenXMLTag.Variable);
                variableElement.Add(variable);
                regionLogicCommandElement.Add(variableElement);
            }

            source.Add(regionLogicCommandElement);
        }

        public override void ParseXml(XElement source)
        {

        }
    }
}
