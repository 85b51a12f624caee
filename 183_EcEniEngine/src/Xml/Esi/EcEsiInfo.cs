using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// <para>Data from the "Info" element of the EtherCAT Slave Information.</para>
    /// </summary>
    public class EcEsiInfo
    {
        /// <summary>
        /// Gets or sets the StateMachine xml node, if not null.
        /// </summary>
		/// <value>
		/// The StateMachine property represents a XmlNode with the name "StateMachine"
		/// which is located as subnode of the node "Info".
		/// </value>
        public EcEsiInfoStateMachine StateMachine { get; set; }

        /// <summary>
		/// Gets or sets the EbusCurrent value, if there is one.
        /// </summary>
		/// <value>
		/// The EbusCurrent property represents a value with the name "EBusCurrent"
		/// which is a subnode of the node "Electrical".
		/// </value>
        public int? EbusCurrent { get; set; }

        /// <summary>
		/// Gets or sets a value that determines whether the slave supports EtherCATp.
        /// </summary>
        /// <value>
        /// True if the node "Electrical" contains a subnode "EtherCATp".
        /// </value>
        public bool EtherCatpSupported { get; set; }
        
		/// <summary>
		/// Gets or sets the user voltage us in volt.
		/// </summary>
		/// <value>
		/// Set to 24 volt when an "EtherCATp" node is deserialized.
		/// </value>
		public double UserVoltageUs { get; set; }
        
		/// <summary>
		/// Gets or sets the user voltage up in volt.
		/// </summary>
		/// <value>
		/// Set to 24 volt when an "EtherCATp" node is deserialized.
		/// </value>
		public double UserVoltageUp { get; set; }
        
		/// <summary>
		/// Gets or sets the cable gauge.
		/// </summary>
		/// <value>
		/// Set to "22 [AWG]" when an "EtherCATp" node is deserialized,
		/// or to "0 [mm²]" if device_Us is a power supply.
		/// </value>
		public string WireGauge { get; set; }
        
		/// <summary>
		/// Gets or sets the length in meter of the EtherCATp cable.
		/// </summary>
		/// <value>
		/// Set to 1 meter when an "EtherCATp" node is deserialized.
		/// </value>
		public double WireLength { get; set; }

		/// <summary>
		/// Gets or sets a value that determines if the slaves Device_Us represents a power supply (source) or power consumer (sink).
		/// </summary>
		/// <value>
		/// The PowerSupplyUs value determines whether the slave device_Us
		/// is a power supply or a power consumer. True means device_Us is a power supply. Otherwise it is
		/// a power consumer.
		/// So the default is <code>False</code>.
		/// </value>
		public bool PowerSupplyUs { get; set; }

		/// <summary>
		/// Gets or sets the minimum us voltage in volt.
		/// </summary>
		/// <value>
		/// The MinVoltageUs property represents a value with the name "MinVoltage" (in volt)
		/// which is a subnode of the node "Us".
		/// </value>
		public double MinVoltageUs  { get; set; }

        /// <summary>
		/// Gets or sets the us current consumption in ampere.
        /// </summary>
		/// <value>
		/// The CurrentUs property represents a value with the name "Current" (in ampere)
		/// which is a subnode of the node "Us".
        /// </value>
        public double CurrentUs  { get; set; }
        
		/// <summary>
		/// Gets or sets the us current consumer type.
        /// </summary>
		/// <value>
		/// The CurrentTypeUs property represents the attribute named "Type" of the node "Current"
		/// which is a subnode of the node "Us". This attributes value determines if 
        /// device_Us is a resistor, a low-dropout regulator
        /// or a switching regulator.
        /// </value>
        public EcEsiInfoSlave.CurrentTypes CurrentTypeUs  { get; set; }
        
		/// <summary>
		/// Gets or sets the maximum us current in ampere.
        /// </summary>
		/// <value>
		/// The MaxCurrentUs property represents a value with the name "MaxCurrent" (in ampere)
        /// which is a subnode of the node "PowerSupply/Us".
		/// </value>
        public double MaxCurrentUs  { get; set; }
        
		/// <summary>
		/// Gets or sets a value that determines if the slaves Device_Up represents a power supply (source) or power consumer (sink).
		/// </summary>
		/// <value>
		/// The PowerSupplyUp value determines whether the slave device_Up
		/// is a power supply or a power consumer. True means device_Up is a power supply. Otherwise it is
		/// a power consumer.
		/// So the default is <code>False</code>.
		/// </value>
		public bool PowerSupplyUp { get; set; }
        
		/// <summary>
		/// Gets or sets the minimum up voltage in volt.
		/// </summary>
		/// <value>
		/// The MinVoltageUp property represents a value with the name "MinVoltage" (in volt)
		/// which is a subnode of the node "Up".
		/// </value>
		public double MinVoltageUp  { get; set; }
        
		/// <summary>
		/// Gets or sets the up current consumption in ampere.
        /// </summary>
		/// <value>
		/// The CurrentUp property represents a value with the name "Current" (in ampere)
		/// which is a subnode of the node "Up".
        /// </value>
        public double CurrentUp  { get; set; }
        
		/// <summary>
		/// Gets or Sets the up current consumer type.
        /// </summary>
		/// <value>
		/// The CurrentTypeUp Property represents the attribute named "Type" of the node "Current"
		/// which is a subnode of the node "Up". This attributes value determines if 
        /// device_Up is a resistor, a low-dropout regulator
        /// or a switching regulator.
        /// </value>
        public EcEsiInfoSlave.CurrentTypes CurrentTypeUp  { get; set; }
        
		/// <summary>
		/// Gets or sets the maximum up current in ampere.
        /// </summary>
		/// <value>
		/// The MaxCurrentUp property represents a value with the name "MaxCurrent" (in ampere)
        /// which is a subnode of the node "PowerSupply/Up".
		/// </value>
        public double MaxCurrentUp  { get; set; }
        
		/// <summary>
		/// Gets or sets the load the slave needs from device_Us.
		/// </summary>
		/// <value>
		/// Set to 0 when an "EtherCATp" node is deserialized.
		/// </value>
        public double LoadUs  { get; set; }
        
		/// <summary>
		/// Gets or sets the load the slave needs from device_Up.
		/// </summary>
		/// <value>
		/// Set to 0 when an "EtherCATp" node is deserialized.
		/// </value>
        public double LoadUp  { get; set; }
        
		/// <summary>
		/// Gets or sets a value that is true if the slave contributes an external load to device_Us.
		/// </summary>
		/// <value>
		/// The UsLoadEnable property is true if a node with the name "External"
		/// which is a subnode of the node "Us" exists. Otherwise the UsLoadEnable property is false.
		/// </value>
        public bool UsLoadEnable  { get; set; }
        
		/// <summary>
		/// Gets or sets a value that is true if the slave contributes an external load to device_Up.
		/// </summary>
		/// <value>
		/// The UpLoadEnable property is true if a node with the name "External"
		/// which is a subnode of the node "Up" exists. Otherwise the UpLoadEnable property is false.
		/// </value>
        public bool UpLoadEnable  { get; set; }

		/// <summary>
		/// <para>Gets or sets the address used for the slave identification.</para>
		/// <para>See also
		/// <see cref="IdentificationReg134">IdentificationReg134</see>.</para>
		/// </summary>
		/// <value>
		/// The IdentificationAdo property represents the node "IdentificationAdo".
		/// The default value is 18.
		/// </value>
        public ushort IdentificationAdo  { get; set; }

        /// <summary>
		/// Gets or sets a value that is true if the slave identification is read from register 0x0134.
        /// </summary>
		/// <value>
		/// If the IdentificationReg134 property is true, the 
		/// value returned by the <see cref="IdentificationValueRegister">IdentificationValueRegister</see>
		/// property is 0x134. Default value is false.
		/// </value>
        public bool IdentificationReg134 { get; set; }

        /// <summary>
		/// Gets the slave identifier that is used for the configured station identification.
        /// </summary>
        /// <value>
        /// If IdentificationReg134 is false this property return the same value as the IdentificationAdo property. Otherwise
		/// it returns 0x134.
        /// </value>
        public ushort IdentificationValueRegister 
        {
            get
            {
                // IdentificationReg134 takes precedence, so the register is 0x0134 whatever
                // IdentificationAdo holds.
                if (!IdentificationReg134)
                    return IdentificationAdo;
                else
                    return 0x0134;
            }
        }

        /// <summary>
		/// Gets a generic list with ports.
        /// </summary>
        /// <value>
		/// The Ports Property represents a list of ports which are added by the <see cref="DeserializeXml">DeserializeXml</see>
		/// method to the list.
		/// </value>
        public List<EcEsiInfoSlave.Port> Ports { get; private set; }
        
        /// <summary>
		/// Initializes a new instance of the EcEsiInfo class.
        /// </summary>
        public EcEsiInfo()
        {
            // Ports starts empty and is only filled by DeserializeInfoXml, so serializing a new
            // instance writes no Port elements.
            Ports = new List<EcEsiInfoSlave.Port>();

            // These defaults apply when the Info node has no IdentificationAdo or
            // IdentificationReg134 child.
            IdentificationReg134 = false;
			IdentificationAdo = 18;
        }

		/// <summary>
		/// Deserializes the document that is contained by the given XmlPathNavigator
		/// to create an new instance of the EcEsiInfo class.
		/// </summary>
		/// <param name="serInfo">Can be used to report an error.</param>
		/// <param name="deviceNode">The node that contains an xml fragment to deserialize.</param>
		/// <returns>Returns an new instance of the EcEsiInfo class.</returns>
		public static EcEsiInfo DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator deviceNode)
		{
			// A null deviceNode is not checked here; DeserializeInfoXml asserts it and returns,
			// leaving a default instance.
			if (Logger.InternalError.AssertArgument(serInfo != null, "EcEsiInfo.DeserializeXml: serInfo is null."))
				return null;

			EcEsiInfo esiInfo = new EcEsiInfo();
			esiInfo.DeserializeInfoXml(serInfo, deviceNode);

			return esiInfo;
		}

        /// <summary>
		/// Serializes this instance of EcEsiInfo.
        /// </summary>
		/// <param name="writer">The XmlWriter to write the serialized xml.</param>
		public void SerializeXml(XmlWriter writer)
		{
			if (Logger.InternalError.AssertArgument(writer != null, "EcEsiInfo.SerializeXml: writer is null."))
				return;

			SerializeInfoToXml(writer);
		}

        /// <summary>
        /// Deserializes an xml node to populate this instance.
        /// </summary>
		/// <param name="serInfo">Can be used to report an error.</param>
		/// <param name="infoNode">The node to deserialize.</param>
		private void DeserializeInfoXml(EcEsiSerializationInfo serInfo, XPathNavigator infoNode)
        {
			if (Logger.InternalError.AssertArgument(serInfo != null, "EcEsiInfoSlave.DeserializeInfoXml: serInfo is null."))
				return;

			if (Logger.InternalError.AssertArgument(infoNode != null, "EcEsiInfoSlave.DeserializeInfoXml: infoNode is null."))
				return;

            // This is the same navigator object as infoNode, not a clone, so moving it moves the
            // caller's navigator too.
            XPathNavigator infoChildNav = infoNode;
            
			// An Info node with no children leaves every property at its default.
			if (!infoChildNav.MoveToFirstChild())
				return;

            do
            {
                // Children are matched by exact, case-sensitive name; unknown names are skipped
                // without an error.
                string name = infoChildNav.Name;

				if (name.Equals("Electrical"))
                {
					XPathNavigator electricalMemberNav = infoChildNav.SelectSingleNode("EBusCurrent");

					if (electricalMemberNav != null)
					{
						// Parse failure shows up as int.MaxValue, which is kept in EbusCurrent
						// after the error is reported.
						EbusCurrent = EcXmlUtility.ParseInt(serInfo, electricalMemberNav);

						if (EbusCurrent == int.MaxValue)
						{
							EcXmlUtility.ReportEsiError(serInfo, infoNode, "Electrical.EBusCurrent");
						}
					}

					// The EtherCATp block is read only inside Electrical, so a file without
					// Electrical never sets EtherCatpSupported.
					electricalMemberNav = infoChildNav.SelectSingleNode("EtherCATp");
					
					if (electricalMemberNav != null)
					{
						XPathNavigator deviceNav = electricalMemberNav.SelectSingleNode("Device");

						// Device and Device/Us are treated as required; in release builds a
						// missing node throws a NullReferenceException on the next line.
						Debug.Assert(deviceNav != null);
						XPathNavigator deviceUsNav = deviceNav.SelectSingleNode("Us");

						Debug.Assert(deviceUsNav != null);
						// These fixed defaults are set before Us is read so that a Us power supply
						// can override WireGauge below.
						EtherCatpSupported = true;
						WireGauge = "22 [AWG]";
						WireLength = 1.0D;
						UserVoltageUs = 24.0D;
						UserVoltageUp = 24.0D;
						LoadUs = 0.0D;
						LoadUp = 0.0D;
						XPathNavigator deviceUsMemberNav = deviceUsNav.SelectSingleNode("PowerSupply");

						if (deviceUsMemberNav != null)
						{
							PowerSupplyUs = EcXmlUtility.ParseBoolean(serInfo, deviceUsMemberNav.Value);

							if (PowerSupplyUs)
							{
								WireGauge = "0 [mm²]";
							}
						}

						deviceUsMemberNav = deviceUsNav.SelectSingleNode("MinVoltage");

						if (deviceUsMemberNav != null)
						{
							MinVoltageUs = EcXmlUtility.ParseDouble(serInfo, deviceUsMemberNav.Value, deviceUsMemberNav);
						}

						deviceUsMemberNav = deviceUsNav.SelectSingleNode("Current");

						if (deviceUsMemberNav != null)
						{
							CurrentUs = EcXmlUtility.ParseDouble(serInfo, deviceUsMemberNav.Value, deviceUsMemberNav);
							string currentType = deviceUsMemberNav.GetAttribute("Type", "");

							// Both the file spelling and the enum name are accepted, so a
							// serialized file, which writes the enum name, reads back the same.
							if (currentType.Equals("Resistor") || currentType.Equals("EResistor"))
							{
								CurrentTypeUs = EcEsiInfoSlave.CurrentTypes.EResistor;
							}
							else if (currentType.Equals("LDO") || currentType.Equals("ELdo"))
							{
								CurrentTypeUs = EcEsiInfoSlave.CurrentTypes.ELdo;
							}
							else
							{
								// Any other value, including a missing Type attribute, maps to
								// ESwRegulator.
								CurrentTypeUs = EcEsiInfoSlave.CurrentTypes.ESwRegulator;
							}
						}

						// Only the presence of External counts; its content is ignored.
						deviceUsMemberNav = deviceUsNav.SelectSingleNode("External");

						if (deviceUsMemberNav != null)
						{
							UsLoadEnable = true;
						}
						else
						{
							UsLoadEnable = false;
						}

						// Unlike Us, Up is optional; when it is absent the Up properties keep
						// their previous values.
						deviceUsNav = deviceNav.SelectSingleNode("Up");

						if (deviceUsNav != null)
						{
							deviceUsMemberNav = deviceUsNav.SelectSingleNode("PowerSupply");

							if (deviceUsMemberNav != null)
							{
								PowerSupplyUp = EcXmlUtility.ParseBoolean(serInfo, deviceUsMemberNav.Value);
							}

							deviceUsMemberNav = deviceUsNav.SelectSingleNode("MinVoltage");

							if (deviceUsMemberNav != null)
							{
								MinVoltageUp = EcXmlUtility.ParseDouble(serInfo, deviceUsMemberNav.Value, deviceUsMemberNav);
							}

							deviceUsMemberNav = deviceUsNav.SelectSingleNode("Current");

							if (deviceUsMemberNav != null)
							{
								CurrentUp = EcXmlUtility.ParseDouble(serInfo, deviceUsMemberNav.Value, deviceUsMemberNav);

								string currentType = deviceUsMemberNav.GetAttribute("Type", "");

								if (currentType.Equals("Resistor") || currentType.Equals("EResistor"))
								{
									CurrentTypeUp = EcEsiInfoSlave.CurrentTypes.EResistor;
								}
								else if (currentType.Equals("LDO") || currentType.Equals("ELdo"))
								{
									CurrentTypeUp = EcEsiInfoSlave.CurrentTypes.ELdo;
								}
								else
								{
									CurrentTypeUp = EcEsiInfoSlave.CurrentTypes.ESwRegulator;
								}
							}

							deviceUsMemberNav = deviceUsNav.SelectSingleNode("External");
							UpLoadEnable = deviceUsMemberNav != null;
						}

                        // This PowerSupply is the sibling of Device under EtherCATp, not
                        // Device/Us/PowerSupply read above.
                        XPathNavigator psNav = electricalMemberNav.SelectSingleNode("PowerSupply");
                        if (psNav != null)
                        {
                            deviceUsNav = psNav.SelectSingleNode("Us");
							if (deviceUsNav != null)
							{
								deviceUsMemberNav = deviceUsNav.SelectSingleNode("MaxCurrent");

								if (deviceUsMemberNav != null)
								{
									MaxCurrentUs = EcXmlUtility.ParseDouble(serInfo, deviceUsMemberNav.Value, deviceUsMemberNav);
								}
							}

							deviceUsNav = psNav.SelectSingleNode("Up");
							if (deviceUsNav != null)
							{
								deviceUsMemberNav = deviceUsNav.SelectSingleNode("MaxCurrent");

								if (deviceUsMemberNav != null)
								{
									MaxCurrentUp = EcXmlUtility.ParseDouble(serInfo, deviceUsMemberNav.Value, deviceUsMemberNav);
								}
							}

                        }

					}
                }
                else if (name.Equals("StateMachine"))
        		{
					StateMachine = EcEsiInfoStateMachine.DeserializeXml(serInfo, infoChildNav);
        		}
                else if (name.Equals("IdentificationAdo"))
                {
                    uint hexValue = EcXmlUtility.ParseHexInt(serInfo, infoChildNav);

					// The error is reported but the value is still truncated to 16 bits, e.g.
					// 0x12345 becomes 0x2345.
					if (hexValue > ushort.MaxValue)
					{
						EcXmlUtility.ReportEsiError(serInfo, infoNode, "IdentificationAdo");
					}
					
					IdentificationAdo = (ushort)hexValue;
                }
                else if (name.Equals("IdentificationReg134"))
                {
					IdentificationReg134 = EcXmlUtility.ParseBoolean(serInfo, infoChildNav.Value);
					
					// Reg134 overwrites IdentificationAdo, so the result depends on element order:
					// a later IdentificationAdo replaces 0x134 again.
					if ( IdentificationReg134 )
						IdentificationAdo = 0x134;
				}
				else if (name.Equals("Port"))
				{
					EcEsiInfoSlave.Port port = null;

					// A Port without a Type, or with an empty Type, is dropped; only the empty
					// case is reported.
					XPathNavigator typeNav = infoChildNav.SelectSingleNode("Type");
					if (typeNav != null)
					{
						string portType = typeNav.Value;

						if (string.IsNullOrEmpty(portType))
							EcXmlUtility.ReportEsiError(serInfo, typeNav, "Port.Type");
						else
							port = new EcEsiInfoSlave.Port() {Type = portType};
					}

					if (port != null)
					{
						typeNav = infoChildNav.SelectSingleNode("Label");

						if (typeNav != null)
						{
							port.Label = typeNav.Value;
						}

						typeNav = infoChildNav.SelectSingleNode("EtherCATp");

						if (typeNav != null)
						{
							XPathNavigator deviceUsNav = typeNav.SelectSingleNode("Us");

							if (deviceUsNav != null)
							{
								XPathNavigator deviceUsMemberNav = deviceUsNav.SelectSingleNode("MaxCurrent");

								if (deviceUsMemberNav != null)
								{
									port.MaxCurrentUs = EcXmlUtility.ParseDouble(serInfo, deviceUsMemberNav.Value, deviceUsMemberNav);
								}

								deviceUsMemberNav = deviceUsNav.SelectSingleNode("Resistance");

								if (deviceUsMemberNav != null)
								{
									port.ResistanceUs = EcXmlUtility.ParseDouble(serInfo, deviceUsMemberNav.Value, deviceUsMemberNav);
								}
							}

							deviceUsNav = typeNav.SelectSingleNode("Up");

							if (deviceUsNav != null)
							{
								XPathNavigator deviceUsMemberNav = deviceUsNav.SelectSingleNode("MaxCurrent");

								if (deviceUsMemberNav != null)
								{
									port.MaxCurrentUp = EcXmlUtility.ParseDouble(serInfo, deviceUsMemberNav.Value, deviceUsMemberNav);
								}

								deviceUsMemberNav = deviceUsNav.SelectSingleNode("Resistance");

								if (deviceUsMemberNav != null)
								{
									port.ResistanceUp = EcXmlUtility.ParseDouble(serInfo, deviceUsMemberNav.Value, deviceUsMemberNav);
								}
							}
						}
					}

					if (port != null)
					{
						Ports.Add(port);
					}
				}
            } while (infoChildNav.MoveToNext());

            // Returns the shared navigator to the Info node after the child loop.
            infoChildNav.MoveToParent();
        }

        /// <summary>
        /// Serializes this instance of EcEsiInfo to xml.
        /// </summary>
        /// <param name="writer">The XmlWriter to write the serialized xml to.</param>
        private void SerializeInfoToXml(XmlWriter writer)
        {
            // Electrical is written when EbusCurrent is set or EtherCATp is supported.
            writer.WriteStartElement("Info");

			if (EbusCurrent != null || EtherCatpSupported)
            {
                writer.WriteStartElement(@"Electrical");
                if (EbusCurrent != null)
                    writer.WriteElementString(@"EBusCurrent", ((int)EbusCurrent).ToString());

				if (EtherCatpSupported)
				{
					writer.WriteStartElement(@"EtherCATp");
					writer.WriteStartElement(@"Device");

					writer.WriteStartElement(@"Us");
					// bool.ToString writes "True"/"False"; the reader parses this through
					// ParseBoolean.
					writer.WriteElementString(@"PowerSupply", PowerSupplyUs.ToString());
					writer.WriteElementString(@"MinVoltage", EcXmlUtility.ParseDoubleToString(MinVoltageUs));
					writer.WriteStartElement(@"Current");
					// The enum name, such as EResistor, is written; the reader accepts it next to
					// the short file spelling.
					writer.WriteAttributeString(@"Type", CurrentTypeUs.ToString());
					writer.WriteString(EcXmlUtility.ParseDoubleToString(CurrentUs));
					writer.WriteEndElement();

					if (UsLoadEnable)
					{
						writer.WriteStartElement(@"External");
						writer.WriteEndElement();
					}

					writer.WriteEndElement();

					writer.WriteStartElement(@"Up");
					writer.WriteElementString(@"PowerSupply", PowerSupplyUp.ToString());
					writer.WriteElementString(@"MinVoltage", EcXmlUtility.ParseDoubleToString(MinVoltageUp));
					writer.WriteStartElement(@"Current");
					writer.WriteAttributeString(@"Type", CurrentTypeUp.ToString());
					writer.WriteString(EcXmlUtility.ParseDoubleToString(CurrentUp));
					writer.WriteEndElement();

					if (UpLoadEnable)
					{
						writer.WriteStartElement(@"External");
						writer.WriteEndElement();
					}

					writer.WriteEndElement();
					writer.WriteEndElement();

					writer.WriteStartElement(@"PowerSupply");
					writer.WriteStartElement(@"Us");
					writer.WriteElementString(@"MaxCurrent", EcXmlUtility.ParseDoubleToString(MaxCurrentUs));
					writer.WriteEndElement();

					writer.WriteStartElement(@"Up");
					writer.WriteElementString(@"MaxCurrent", EcXmlUtility.ParseDoubleToString(MaxCurrentUp));
					writer.WriteEndElement();
					writer.WriteEndElement();

					writer.WriteEndElement();
				}

				writer.WriteEndElement();
            }
        	
			if ( StateMachine != null )
				StateMachine.SerializeXml(writer);

            // Written in decimal, while the reader parses it with ParseHexInt.
            writer.WriteElementString("IdentificationAdo", IdentificationAdo.ToString());
            
			// When true, the reader sets IdentificationAdo to 0x134 again, which gives the same
			// register on a round trip.
			if (IdentificationReg134)
			{
				writer.WriteElementString("IdentificationReg134", "true");
			}

			foreach (EcEsiInfoSlave.Port port in Ports)
			{
				writer.WriteStartElement("Port");
				writer.WriteElementString("Type", port.Type);    
				// Port data under EtherCATp is written only when the slave itself has EtherCATp
				// support, whatever the port holds.
				writer.WriteElementString("Label", port.Label);    

				if (EtherCatpSupported)
				{
					writer.WriteStartElement("EtherCATp");
					writer.WriteStartElement("Us");
					writer.WriteElementString("MaxCurrent", EcXmlUtility.ParseDoubleToString(port.MaxCurrentUs));    
					writer.WriteElementString("Resistance", EcXmlUtility.ParseDoubleToString(port.ResistanceUs));    
					writer.WriteEndElement();

					writer.WriteStartElement("Up");
					writer.WriteElementString("MaxCurrent", EcXmlUtility.ParseDoubleToString(port.MaxCurrentUp));    
					writer.WriteElementString("Resistance", EcXmlUtility.ParseDoubleToString(port.ResistanceUp));    
					writer.WriteEndElement();
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

            writer.WriteEndElement();
        }
    }
}
