/*
 * Represents a ladder-diagram macro whose MacroType is fixed at construction, with optional row
 * and column counts and an untyped content object. AppendXml writes only the type, GlobalId and
 * any non-zero counts. It skips the base graph-object info that the other elements write.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;


namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public class Macro : BaseGraphObject, ILDObject
    {
        private int columnCount;
        private int rowCount;

        private int executionOrderId;
        private MacroType type;

        public Macro(MacroType type)
        {
            this.type = type;
        }

        public int ColumnCount
        {
            get { return columnCount; }
            set { columnCount = value; }
        }

        public int RowCount
        {
            get { return rowCount; }
            set { rowCount = value; }
        }

        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        public MacroType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Holds any object; AppendXml does not write it, so it exists only in memory.
        /// </summary>
        public object content { get; set; }

        public override void AppendXml(XElement source)
        {
            XElement marcoElement = new XElement(PLCopenXMLTag.Marco);

            marcoElement.Add(new XAttribute(PLCopenXMLTag.Type, Convert.ToString(type)));

            if (marcoElement.Attribute(PLCopenXMLTag.GlobalID) == null)
            {
                marcoElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(GlobalId)));
            }

            // Zero counts are left out, so an unset count and an explicit zero produce the same
            // output.
            if (this.ColumnCount != 0)
            {
                marcoElement.Add(new XAttribute(PLCopenXMLTag.ColumnCount, Convert.ToString(columnCount)));
            }

            if (rowCount != 0)
            {
                marcoElement.Add(new XAttribute(PLCopenXMLTag.RowCount, Convert.ToString(rowCount)));
            }

            source.Add(marcoElement);
        }

        public override void ParseXml(XElement source)
        {
        }
    }
}
