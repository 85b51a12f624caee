/*
 * Models a macro step of a sequential function chart: a named step with an execution order, one
 * incoming and one outgoing connection, and an optional code worksheet held inside a Body wrapper.
 * AppendXml writes one element holding the base id, size and position attributes, then the
 * execution order and name. It then adds the outgoing connection, the incoming connection and the
 * body, each child only when present.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.SFC
{
    public class MacroStep : BaseGraphObject, ISFCObject, IConnectionPointIn
    {
        private string name = string.Empty;
        private int executionOrderId;

        private ConnectionPointOut connectionOut;
        private ConnectionPointIn connectionIn;
        /// <summary>
        /// codeBody is created when CodeBody is first set; until then CodeBody returns null.
        /// </summary>
        private Body codeBody;

        /// <summary>
        /// Only the local id is set here; Width and Height stay at 0 until the caller sets them.
        /// </summary>
        public MacroStep(int localId)
        {
            LocalId = localId;
        }

        #region get/ set
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public int ExecutionOrderId
        {
            get
            {
                return executionOrderId;
            }
            set
            {
                executionOrderId = value;
            }
        }


        public ConnectionPointIn ConnectionIn
        {
            get
            {
                return connectionIn;
            }
            set
            {
                connectionIn = value;
            }
        }

        public ConnectionPointOut ConnectionOut
        {
            get
            {
                return connectionOut;
            }
            set
            {
                connectionOut = value;
            }
        }

        public ICodeWorkSheet CodeBody
        {
            get
            {
                // Reads through the wrapper, so a step whose CodeBody was never set yields null
                // instead of throwing.
                return codeBody == null ? null : codeBody.CodeWorkSheet;
            }
            set
            {
                // The first assignment builds the Body around the value, and later ones swap the
                // worksheet inside the same Body. Assigning null first therefore still creates a
                // Body object, which AppendXml then writes.
                if (codeBody == null)
                {
                    codeBody = new Body(value);
                }
                else
                {
                    codeBody.CodeWorkSheet = value;
                }
            }
        }


        #endregion
        public override void AppendXml(XElement source)
        {
            XElement element = new XElement(PLCopenXMLTag.MacroStep);
            // Forced on so the base helper adds GlobalID; the flag stays set afterwards.
            IsUseGlobalId = true;

            AppendBaseGraphObjectXmlInfo(element);

            element.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(this.executionOrderId)));
            element.Add(new XAttribute(PLCopenXMLTag.Name, this.name));

            if (this.connectionOut != null)
            {
                this.connectionOut.AppendXml(element);
            }

            if (this.connectionIn != null)
            {
                this.connectionIn.AppendXml(element);
            }

            if (this.codeBody != null)
            {
                this.codeBody.AppendXml(element);
            }

            source.Add(element);
        }

        public override void ParseXml(XElement source)
        {
        }
    }
}
