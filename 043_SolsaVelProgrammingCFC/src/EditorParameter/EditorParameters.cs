/*
 * Holds two CFC editor settings, the execution order mode and whether out-variable execution order
 * ids are displayed, and raises PropertyChanged when either is set through its property. AppendXml
 * writes both as attributes of one EditorParameters child element, and ParseXml reads that same
 * element back, leaving a setting unchanged when its attribute is absent.
 */
using System;
using System.Xml.Linq;
using SolsaVel.Common.Utility;

namespace SolsaVel.Programming.CFC.EditorParameter
{
    public class EditorParameters : PropertyObservable
    {
        /// <summary>
        /// A new instance starts in AutoDataFlow mode, and ParseXml keeps that value when no
        /// OrderMode attribute is stored.
        /// </summary>
        private OrderMode _OrderMode = OrderMode.AutoDataFlow;
        public OrderMode OrderMode
        {
            get { return _OrderMode; }
            set
            {
                _OrderMode = value;
                OnPropertyChanged("OrderMode");
            }
        }

        private bool _IsDisplayOutVariableExecutionOrderId = true;
        public bool IsDisplayOutVariableExecutionOrderId
        {
            get { return _IsDisplayOutVariableExecutionOrderId; }
            set
            {
                _IsDisplayOutVariableExecutionOrderId = value;
                OnPropertyChanged("IsDisplayOutVariableExecutionOrderId");
            }
        }

        /// <summary>
        /// Writes the mode by its enum name and the flag as lowercase "true" or "false"; ParseXml
        /// reads both forms back.
        /// </summary>
        public void AppendXml(XElement source)
        {
            XElement cfcParameterElement = new XElement("EditorParameters");

            cfcParameterElement.Add(new XAttribute("OrderMode", Enum.GetName(typeof(OrderMode), _OrderMode)));
            cfcParameterElement.Add(new XAttribute("DisplayOutVarOrder", _IsDisplayOutVariableExecutionOrderId.ToString().ToLower()));

            source.Add(cfcParameterElement);
        }

        /// <summary>
        /// Returns without changing anything when the source has no child elements or no
        /// EditorParameters child. It assigns the fields directly, so loading raises no
        /// PropertyChanged.
        /// </summary>
        public void ParseXml(XElement source)
        {
            if (!source.HasElements)
            {
                return;
            }
            XElement cfcParameterElement = source.Element("EditorParameters");
            if (null == cfcParameterElement)
            {
                return;
            }

            XAttribute orderModeAttr = cfcParameterElement.Attribute("OrderMode");
            if (null != orderModeAttr)
            {
                // Enum.Parse throws ArgumentException for a name that OrderMode does not define,
                // so an unknown stored mode stops the rest of the parse.
                _OrderMode = (OrderMode)Enum.Parse(typeof(OrderMode), orderModeAttr.Value);
            }

            XAttribute displayOutVarOrderAttr = cfcParameterElement.Attribute("DisplayOutVarOrder");
            if (null != displayOutVarOrderAttr)
            {
                bool outVarOrder;
                // bool.TryParse ignores case, so "true" and "True" both give true; any other text
                // leaves outVarOrder false, which then replaces the current setting.
                bool.TryParse(displayOutVarOrderAttr.Value, out outVarOrder);
                _IsDisplayOutVariableExecutionOrderId = outVarOrder;
            }
        }
    }
}
