using System.Xml.XPath;
using DraneZa;
using System.Xml;
using System.Diagnostics;

namespace EcEniEngine.Xml.Esi
{
	/// <summary>
	/// <para>Container class used to store the Timeout values needed to execute the state change from one state to another.</para>
	/// <note type="caution">This element is an ETG 2.0 extension.</note>
	/// </summary>
    public class EcEsiInfoStateMachineTimeout
    {
        /// <summary>
		/// Gets or sets the state preop timeout value in milliseconds.
        /// </summary>
        public uint PreopTimeout { get; set; }
        
		/// <summary>
		/// Gets or sets the state safeopOp timeout value in milliseconds.
		/// </summary>
		public uint SafeopOpTimeout { get; set; }
        
		/// <summary>
		/// Gets or sets the back to init timeout value in milliseconds.
        /// </summary>
        public uint BackToInitTimeout { get; set; }
        
		/// <summary>
		/// Gets or sets the back to safeop timeout value in milliseconds.
		/// </summary>
		public uint BackToSafeopTimeout { get; set; }

        /// <summary>
        /// Initializes a new instance with the default timeout values.
        /// </summary>
        public EcEsiInfoStateMachineTimeout()
		{
			// Defaults in milliseconds used for a new instance; DeserializeXml overwrites all
			// four.
			PreopTimeout = 3000;
			SafeopOpTimeout = 10000;
			BackToInitTimeout = 5000;
			BackToSafeopTimeout = 200;
		}

		/// <summary>
		/// Deserializes a "Timeout" node into a new instance of EcEsiInfoStateMachineTimeout.
		/// </summary>
        /// <param name="serInfo">Used to report deserialize errors.</param>
		/// <param name="timeoutNode">The node to deserialize.</param>
		/// <returns>The new instance, or null if an argument is null.</returns>
		public static EcEsiInfoStateMachineTimeout DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator timeoutNode)
        {
	        if (Logger.InternalError.AssertArgument(serInfo != null, "EcEsiInfoStateMachineTimeout.DeserializeXml: serInfo is null."))
            {
		        return null;
            }

	        if (Logger.InternalError.AssertArgument(timeoutNode != null, "EcEsiInfoStateMachineTimeout.DeserializeXml: timeoutNode is null."))
            {
                return null;
            }
            
            EcEsiInfoStateMachineTimeout machineTimeout = new EcEsiInfoStateMachineTimeout();
            // All four children are treated as required; in release builds a missing one passes
            // null to ParseUint.
            XPathNavigator tmpSubnode = timeoutNode.SelectSingleNode("PreopTimeout");

			Debug.Assert(tmpSubnode != null);
            machineTimeout.PreopTimeout = EcXmlUtility.ParseUint(serInfo, tmpSubnode);

			// uint.MaxValue marks a parse failure; it is reported but kept as the timeout.
			if (machineTimeout.PreopTimeout == uint.MaxValue)
			{
				EcXmlUtility.ReportEsiError(serInfo, tmpSubnode, "Timeout.PreopTimeout");
			}

            tmpSubnode = timeoutNode.SelectSingleNode("SafeopOpTimeout");

			Debug.Assert(tmpSubnode != null);
            machineTimeout.SafeopOpTimeout = EcXmlUtility.ParseUint(serInfo, tmpSubnode);

			if (machineTimeout.SafeopOpTimeout == uint.MaxValue)
			{
				EcXmlUtility.ReportEsiError(serInfo, tmpSubnode, "Timeout.SafeopOpTimeout");
			}

            tmpSubnode = timeoutNode.SelectSingleNode("BackToInitTimeout");

			Debug.Assert(tmpSubnode != null);
            machineTimeout.BackToInitTimeout = EcXmlUtility.ParseUint(serInfo, tmpSubnode);

			if (machineTimeout.BackToInitTimeout == uint.MaxValue)
			{
				EcXmlUtility.ReportEsiError(serInfo, tmpSubnode, "Timeout.BackToInitTimeout");
			}

            tmpSubnode = timeoutNode.SelectSingleNode("BackToSafeopTimeout");

			Debug.Assert(tmpSubnode != null);
            machineTimeout.BackToSafeopTimeout = EcXmlUtility.ParseUint(serInfo, tmpSubnode);

			if (machineTimeout.BackToSafeopTimeout == uint.MaxValue)
			{
				EcXmlUtility.ReportEsiError(serInfo, tmpSubnode, "Timeout.BackToSafeopTimeout");
			}

            return machineTimeout;
        }

        /// <summary>
        /// Serializes this instance as a "Timeout" element.
        /// </summary>
		/// <param name="writer">The XmlWriter to write to.</param>
		public void SerializeXml(XmlWriter writer)
		{
	        if (Logger.InternalError.AssertArgument(writer != null, "EcEsiInfoStateMachineTimeout.SerializeXml: writer is null."))
		        return;
		        
			writer.WriteStartElement("Timeout");

			writer.WriteElementString("PreopTimeout", PreopTimeout.ToString());
			writer.WriteElementString("SafeopOpTimeout", SafeopOpTimeout.ToString());
			writer.WriteElementString("BackToInitTimeout", BackToInitTimeout.ToString());
			writer.WriteElementString("BackToSafeopTimeout", BackToSafeopTimeout.ToString());

			writer.WriteEndElement();
		}
    }
}
