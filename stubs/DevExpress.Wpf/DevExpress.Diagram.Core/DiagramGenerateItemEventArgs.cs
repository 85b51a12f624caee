// Stand-in for DevExpress Diagram.Core: the data of an item or connector a data-bound diagram makes from a data object.
using System;
using DevExpress.Xpf.Diagram;

namespace DevExpress.Diagram.Core
{
    public class DiagramGenerateItemEventArgs : EventArgs
    {
        public DiagramGenerateItemEventArgs(object dataObject)
        {
            DataObject = dataObject;
        }

        public object DataObject { get; }

        public DiagramItem Item { get; set; }

        /// <summary>The stand-in keeps no templates: the item is a plain content item named after the template, holding the data object.</summary>
        public DiagramItem CreateItemFromTemplate(string templateName)
        {
            return new DiagramContentItem { Name = templateName, Content = DataObject };
        }
    }

    public class DiagramGenerateConnectorEventArgs : EventArgs
    {
        public DiagramGenerateConnectorEventArgs(object dataObject)
        {
            DataObject = dataObject;
        }

        public object DataObject { get; }

        public DiagramConnector Connector { get; set; }

        /// <summary>The stand-in keeps no templates: the connector is a plain one named after the template.</summary>
        public DiagramConnector CreateConnectorFromTemplate(string templateName)
        {
            return new DiagramConnector { Name = templateName };
        }
    }
}
