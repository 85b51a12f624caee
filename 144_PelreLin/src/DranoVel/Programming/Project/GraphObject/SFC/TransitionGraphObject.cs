/*
 * Models an SFC transition with an execution order, a priority, in and out connection points and
 * an optional Condition, serialized as a Transition element. The Condition setter moves its
 * PropertyChanged subscription from the old condition to the new one. Each event is re-raised from
 * the transition under the same property name, so listeners bound to the transition also see
 * condition changes.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.SFC
{
    public class TransitionGraphObject : BaseGraphObject, ISFCObject, IConnectionPointIn
    {
        public TransitionGraphObject(int localId)
        {
            LocalId = localId;
            // A new transition starts 70 wide by 60 high.
            Width = 70;
            Height = 60;
        }

        /// <summary>
        /// Written as a decimal attribute; nothing here checks that the ids are unique or ordered.
        /// </summary>
        private int executionOrderId;
        /// <summary>
        /// Get or set the value of converted execution order id.
        /// The id is ordered by GGraphObjectMode.DrawingOrder
        /// </summary>
        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        private int priority;
        /// <summary>
        /// Get or set the value of priority.
        /// </summary>
        public int Priority
        {
            get { return priority; }
            set
            {
                SetProperty(ref this.priority, value);
            }
        }

        private ConnectionPointIn connectionIn;

        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set
            {
                SetProperty(ref this.connectionIn, value);
            }
        }
        private ConnectionPointOut connectionOut;
        public ConnectionPointOut ConnectionOut
        {
            get { return connectionOut; }
            set { connectionOut = value; }
        }

        private Condition condition;
        public Condition Condition
        {
            get { return condition; }
            set {
                // Unsubscribing the old condition first stops a replaced condition from raising
                // events on this transition; either the old or the new value may be null.
                if (condition != null)
                {
                    condition.PropertyChanged -= Condition_PropertyChanged;
                }
                condition = value;
                if (condition != null)
                {
                    condition.PropertyChanged += Condition_PropertyChanged;
                }
            }
        }

        public string TransitionBarAddress { get; set; }

        public override void AppendXml(XElement source)
        {
            XElement transitionElement = new XElement(PLCopenXMLTag.Transition);
            // Set before the base info is written so that call sees the flag. After that, the
            // attributes and children follow in this order: execution order, priority, in-point,
            // out-point, then condition.
            IsUseGlobalId = true;
            AppendBaseGraphObjectXmlInfo(transitionElement);
            transitionElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(executionOrderId)));
            transitionElement.Add(new XAttribute(PLCopenXMLTag.Priority, Convert.ToString(priority)));

            if (connectionIn != null)
                connectionIn.AppendXml(transitionElement);

            if (connectionOut != null)
                connectionOut.AppendXml(transitionElement);

            if (condition != null)
                condition.AppendXml(transitionElement);

            source.Add(transitionElement);
        }

        public override void ParseXml(XElement source)
        {

        }

        /// <summary>
        /// The property name is forwarded unchanged, so a listener cannot tell a condition change
        /// from a change to one of the transition's own properties with the same name.
        /// </summary>
        private void Condition_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }
    }
}
