/*
 * Holds a transition's condition: a negation flag, a reference name, an optional connection point
 * and optional inline code. It writes these as a condition element with a reference child. The
 * copy constructor deep-copies the connection point and the inline code, so the copy can be edited
 * independently of its source.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    public class Condition : ViewModelBase, IXMLObject
    {
        public Condition(string reference)
        {
            this.reference = reference;
        }

        public Condition(Condition copy)
        {
            negated = copy.negated;
            reference = copy.reference;
            if(copy.inlineCode!=null)
            {
                inlineCode = copy.inlineCode.DeepCopy();
            }
            if(copy.connectionIn != null)
            {
                connectionIn = copy.connectionIn.DeepCopy();
            }
        }

        /// <summary>
        /// The Negated setter raises no PropertyChanged, so a listener such as the owning
        /// transition is not told when the flag changes.
        /// </summary>
        private bool negated;
        /// <summary>
        /// Get or set value of negate flag
        /// </summary>
        public bool Negated
        {
            get { return negated; }
            set { negated = value; }
        }

        private string reference = string.Empty;
        /// <summary>
        /// Get or set value of reference
        /// </summary>
        public string Reference
        {
            get { return reference; }
            set
            {
                SetProperty(ref this.reference, value);
            }
        }

        private ConnectionPointIn connectionIn;
        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set { connectionIn = value; }
        }

        private Inline inlineCode;
        public Inline InlineCode
        {
            get { return inlineCode; }
            set { inlineCode = value; }
        }

        public Condition DeepCopy()
        {
            return new Condition(this);
        }

        public void AppendXml(XElement source)
        {
            XElement conditionElement = new XElement(PLCopenXMLTag.Condition);
            // Lowercased so that true is written as "true" rather than the "True" that
            // Convert.ToString gives.
            conditionElement.Add(new XAttribute(PLCopenXMLTag.Negated, Convert.ToString(negated).ToLower()));
            XElement referenceElement = new XElement(PLCopenXMLTag.Reference);
            // XAttribute rejects a null value, so a null reference is written as an empty name
            // attribute instead.
            var tempReference = reference;
            if (string.IsNullOrEmpty(tempReference))
                tempReference = string.Empty;

            referenceElement.Add(new XAttribute(PLCopenXMLTag.Name, tempReference));
            conditionElement.Add(referenceElement);
            // Child order is the reference first, then the connection point, then the inline code;
            // each optional child is skipped when null.
            if (connectionIn != null)
                connectionIn.AppendXml(conditionElement);
            if (inlineCode != null)
                inlineCode.AppendXml(conditionElement);
            source.Add(conditionElement);
        }

        public void ParseXml(XElement source)
        {

        }
    }
}
