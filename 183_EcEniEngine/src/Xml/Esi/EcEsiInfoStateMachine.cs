using DraneZa;

namespace EcEniEngine.Xml.Esi
{
	/// <summary>
	/// <para>Container class used to store the Timeout values needed to execute the state change from one state to another.</para>
	/// <note type="caution">This element is an ETG 2.0 extension.</note>
	/// </summary>
    public class EcEsiInfoStateMachine
    {
        /// <summary>
		/// Gets or sets the ETG 2.0 EcEsiInfoStateMachineTimeout instance.
        /// </summary>
		/// <value>
		/// ESI StateMachine.
		/// </value>
        public EcEsiInfoStateMachineTimeout Timeout { get; set; }

        /// <summary>
		/// Deserializes a "StateMachine" node into a new instance of EcEsiInfoStateMachine.
        /// </summary>
		/// <param name="serInfo">Used to report deserialize errors.</param>
		/// <param name="deviceNode">The node to deserialize.</param>
        /// <returns>The new instance, or null if an argument is null.</returns>
        public static EcEsiInfoStateMachine DeserializeXml(EcEsiSerializationInfo serInfo, System.Xml.XPath.XPathNavigator deviceNode)
        {
	        if (Logger.InternalError.AssertArgument(serInfo != null, "EcEsiInfoStateMachine.DeserializeXml: serInfo is null."))
            {
		        return null;
            }
            
	        if (Logger.InternalError.AssertArgument(deviceNode != null, "EcEsiInfoStateMachine.DeserializeXml: deviceNode is null."))
            {
                return null;
            }

            EcEsiInfoStateMachine machine = new EcEsiInfoStateMachine();

            // Without a Timeout child, Timeout stays null and SerializeXml writes an empty
            // StateMachine element.
            System.Xml.XPath.XPathNavigator tmpSubnode = deviceNode.SelectSingleNode("Timeout");
			if (tmpSubnode != null)
            {
                machine.Timeout = EcEsiInfoStateMachineTimeout.DeserializeXml(serInfo, tmpSubnode);
            }

            return machine;
        }

        /// <summary>
        /// Serializes this instance as a "StateMachine" element.
        /// </summary>
		/// <param name="writer">The XmlWriter to write to.</param>
        public void SerializeXml(System.Xml.XmlWriter writer)
        {
	        if (Logger.InternalError.AssertArgument(writer != null, "EcEsiInfoStateMachineTimeout.SerializeXml: writer is null."))
		        return;
		        
            writer.WriteStartElement("StateMachine");
            if (Timeout != null)
                Timeout.SerializeXml(writer);

			writer.WriteEndElement();
		}
    }
}
