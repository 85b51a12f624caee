/*
 * Models one action entry inside an action block: its qualifier, optional duration and indicator,
 * size, relative position, optional output point, optional inline code and the name of the
 * referenced action. Each instance gets a new GlobalId when it is created. AppendXml writes an
 * action element with its attributes first, then the relative position, then the output point and
 * inline code when present, and finally a reference element naming the action. DeepCopy goes
 * through the copy constructor, which carries over only the scalar settings and the reference.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    public class ActionGraphObject:ViewModelBase,IXMLObject
    {
        #region Private Members
        private int localId;
        private ActionQualifier qualifier;
        private int height;
        private int width;

        private string duration = string.Empty;
        private string indicator = string.Empty;
        private int exectionOrderId = 0;
        /// <summary>
        /// Generated per instance, so every new object gets a different id, including one made by
        /// the copy constructor.
        /// </summary>
        private Guid globalId = Guid.NewGuid();
        /// <summary>
        /// Starts at (0,0) and is always written by AppendXml, so it must stay non-null.
        /// </summary>
        private RelPosition relPosition = new RelPosition(0, 0);

        private ConnectionPointOut connectionOut;
        private Inline inlineCode;
        private string reference = string.Empty;
        #endregion Private Members

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionGraphObject"/> class.
        /// </summary>
        /// <param name="localId">The local identifier.</param>
        public ActionGraphObject(int localId)
        {
            this.localId = localId;
        }

        /// <summary>
        /// Copies the size, qualifier, execution order, duration, indicator and reference. In the
        /// copy, LocalId is 0, RelPosition is reset to (0,0), and ConnectionOut and InlineCode are
        /// null.
        /// </summary>
        public ActionGraphObject(ActionGraphObject copy)
        {
            Height = copy.Height;
            Width = copy.Width;

            qualifier = copy.qualifier;
            exectionOrderId = copy.exectionOrderId;
            duration = copy.duration;
            indicator = copy.indicator;
            reference = copy.reference;
        }

        #endregion ctor

        #region Public Properties
        public int LocalId
        {
            get { return localId; }
            set { localId = value; }
        }

        public ActionQualifier Qualifier
        {
            get { return qualifier; }
            set { qualifier = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public string Duration
        {
            get { return duration; }
            set { duration= value; }
        }

        public string Indicator
        {
            get { return indicator; }
            set { indicator= value; }
        }

        public int ExectionOrderId
        {
            get { return exectionOrderId; }
            set { exectionOrderId= value; }
        }

        public Guid GlobalId
        {
            get { return globalId; }
            set { globalId= value; }
        }

        public RelPosition RelPosition
        {
            get { return relPosition; }
            set { relPosition = value; }
        }

        public ConnectionPointOut ConnectionOut
        {
            get { return connectionOut; }
            set { connectionOut = value; }
        }

        public Inline InlineCode
        {
            get { return inlineCode; }
            set { inlineCode = value; }
        }

        /// <summary>
        /// Reference to Action/BE Macro.
        /// </summary>
        public string Reference
        {
            get { return reference; }
            // This is the only property here set through SetProperty from ViewModelBase; the rest
            // assign the field directly.
            set { SetProperty(ref reference, value); }
        }
        #endregion Public Properties

        public ActionGraphObject DeepCopy()
        {
            return new ActionGraphObject(this);
        }

        #region IXMLObject
        public void AppendXml(XElement source)
        {
            XElement xAction=new XElement(PLCopenXMLTag.Action);
            xAction.Add(new XAttribute(PLCopenXMLTag.LocalID, Convert.ToString(LocalId)));
            xAction.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(GlobalId)));
            xAction.Add(new XAttribute(PLCopenXMLTag.Width, Width));
            xAction.Add(new XAttribute(PLCopenXMLTag.Height, Height));
            // Convert.ToString on the enum gives the name of the qualifier member as the attribute
            // value.
            xAction.Add(new XAttribute(PLCopenXMLTag.Qualifier, Convert.ToString(Qualifier)));
            xAction.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(exectionOrderId)));
            // An empty duration or indicator is left out of the element entirely, rather than
            // written as an empty attribute.
            if (duration!=string.Empty)
            {
                xAction.Add(new XAttribute(PLCopenXMLTag.Duration, duration));
            }

            if (indicator!=string.Empty)
            {
                xAction.Add(new XAttribute(PLCopenXMLTag.Indicator, indicator));
            }

            relPosition.AppendXml(xAction);

            if (connectionOut!=null)
            {
                connectionOut.AppendXml(xAction);
            }
            if (inlineCode!=null)
            {
                inlineCode.AppendXml(xAction);
            }

            // The reference element is always written; its name attribute is empty when no action
            // has been referenced yet.
            XElement xRef=new XElement(PLCopenXMLTag.Reference);
            xRef.Add(new XAttribute(PLCopenXMLTag.Name,reference));
            xAction.Add(xRef);

            source.Add(xAction);
        }

        public void ParseXml(XElement source)
        {
        }
        #endregion IXMLOBject
    }
}
