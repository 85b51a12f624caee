namespace PelreLin.DranoVel.Programming.Project.Instance
{
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Xml.Linq;

    /// <summary>
    /// Class TaskEvent.
    /// </summary>
    public class TaskEvent : ViewModelBase, IXMLObject
    {
        #region Fields

        private string name = string.Empty;

        private string single = string.Empty;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskEvent"/> class.
        /// </summary>
        public TaskEvent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskEvent"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public TaskEvent(TaskEvent copy)
        {
            // Goes through the setters, so each copied value also raises a change notification.
            this.Name = copy.Name;
            this.Single = copy.Single;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                // A null property name tells bindings that every property may have changed, not
                // only Name.
                this.RaisePropertyChanged(null);
            }
        }

        /// <summary>
        /// Gets or sets the single.
        /// </summary>
        /// <value>The single.</value>
        public string Single
        {
            get
            {
                return this.single;
            }

            set
            {
                this.single = value;
                this.RaisePropertyChanged(null);
            }
        }

        #endregion Properties

        #region Interface Implementation

        #region IXMLObject Members

        /// <summary>
        /// Appends the XML.
        /// </summary>
        /// <param name="source">The source.</param>
        public void AppendXml(XElement source)
        {
            XElement eventNode = new XElement(PLCopenXMLTag.Event);
            // Empty strings are treated as unset: the attribute is left out instead of written
            // empty. Null is not empty, so a null name would still get an attribute here.
            if (this.name != string.Empty)
            {
                eventNode.Add(new XAttribute(PLCopenXMLTag.Name, this.name));
            }

            // Same rule as for the name: an empty Single leaves its attribute out.
            if (this.single != string.Empty)
            {
                eventNode.Add(new XAttribute(PLCopenXMLTag.Single, this.single));
            }

            source.Add(eventNode);
        }

        /// <summary>
        /// Parses the XML.
        /// </summary>
        /// <param name="source">The source.</param>
        public void ParseXml(XElement source)
        {
        }

        #endregion IXMLObject Members

        #endregion Interface Implementation
    }
}
