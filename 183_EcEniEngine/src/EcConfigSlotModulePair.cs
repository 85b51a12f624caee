namespace EcEniEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// A slot/module pair with user defined settings.
    /// Each slot can be connected to a module.
    /// Each module can be connected to one or more slots.
    /// </summary>
    internal class EcConfigSlotModulePair
    {
        #region Simple Propterties
        /// <summary>
        /// Gets or sets the slot number the type is used for. 
        /// If the module should be spanned over more than one slot
        /// use the beginning (lower) slot number.
        /// </summary>
        public uint UsedSlotNumber { get; internal set; }

        /// <summary>
        /// Gets slot information.
        /// </summary>
        public EcInfoSlot Slot { get; internal set; }

        /// <summary>
        /// Gets module information.
        /// </summary>
        public EcInfoModuleType Module { get; internal set; }

        /// <summary>
        /// Gets or sets the Custom Module Name.
        /// </summary>
        public string CustomModuleName { get; set; }      
        #endregion Simple Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="EcConfigSlotModulePair" /> class.
        /// </summary>
        /// <param name="slotNr">Slot number.</param>
        /// <param name="slot">Slot information.</param>
        /// <param name="module">Module information.</param>
        /// <param name="customModuleName">Custom module name.</param>
        public EcConfigSlotModulePair(uint slotNr, EcInfoSlot slot, EcInfoModuleType module, string customModuleName = null)
        {
            UsedSlotNumber = slotNr;
            Module = module;
            Slot = slot;

            // A default name is built from the slot number and module type when none is given.
            this.CustomModuleName = customModuleName ?? String.Format("Module {0} ({1})", slotNr, module.Type);
        }

        /// <summary>
        /// Gets or sets the (modifiable) data that is saved in XML and used by the ENI 
        /// file generation.
        /// </summary>
        internal EcConfigSlotData Data { get; set; }

        /// <summary>
        /// Get string to represent this instance.
        /// </summary>
        /// <returns>Resulting string.</returns>
        public override string ToString()
        {
            if (this.Module == null || this.Slot == null)
            {
                return String.Empty;
            }

            return this.Module.Name + " <-> " + this.Slot.Name;
        }

        #region XML Load
        /// <summary>
        /// Load the module definitions from XML.
        /// </summary>
        /// <param name="serInfo">Serialization info.</param>
        /// <param name="node">XML node to load from.</param>
        /// <returns>Resulting slot/module pair.</returns>
        internal static EcConfigSlotModulePair DeserializeXml(EcSerializationInfo serInfo, XPathNavigator node)
        {
            uint usedSlotNo = 0;
            string attrValue = node.GetAttribute("UsedSlotNo", "");
            // A missing attribute is reported and the value falls back to 0, so loading carries on
            // and more errors can be reported.
            if (attrValue == string.Empty)
            {
                EcXmlUtility.ReportEsiError(serInfo, node, "Expected attribute Device/Slave/Engine/Settings/AssignedModules/Module@UsedSlotNo");
            }
            else
            {
                usedSlotNo = EcXmlUtility.ParseUint(attrValue, serInfo, node);
            }

            uint configSlotIdx = 0;
            attrValue = node.GetAttribute("SlotIdx", "");
            if (attrValue == string.Empty)
            {
                EcXmlUtility.ReportEsiError(serInfo, node, "Expected attribute Device/Slave/Engine/Settings/AssignedModules/Module@SlotIdx");
            }
            else
            {
                configSlotIdx = EcXmlUtility.ParseUint(attrValue, serInfo, node);
            }

            uint configModuleIdx = 0;
            attrValue = node.GetAttribute("ModuleIdx", "");
            if (attrValue == string.Empty)
            {
                EcXmlUtility.ReportEsiError(serInfo, node, "Expected attribute Device/Slave/Engine/Settings/AssignedModules/Module@ModuleIdx");
            }
            else
            {
                configModuleIdx = EcXmlUtility.ParseUint(attrValue, serInfo, node);
            }

            // CustomModuleName
            string customModuleName = node.GetAttribute("CustomModuleName", "");
            // An empty name falls back to a name without the module type, unlike the one the
            // constructor builds.
            if (customModuleName == string.Empty)
            {
                customModuleName = String.Format("Module {0}", usedSlotNo);
            }

            // Bind Slot
            EcInfoSlot matchedSlot = null;
            EcInfoSlotList slots = serInfo.SlaveConfiguration.Information.Slots;
            // SlotIdx and ModuleIdx are zero-based positions in the device's slot list and module
            // type list, matching IndexOf on save. An index out of range is reported and the pair
            // is skipped by returning null.
            if (slots == null || configSlotIdx >= slots.Count)
            {
                EcXmlUtility.ReportEsiError(serInfo, null, "Invalid slot index or slot list is missing or has to less elements");
            }
            else
            {
                matchedSlot = slots[(int)configSlotIdx];
            }

            // Bind Module
            EcInfoModuleType matchedModule = null;
            EcInfoModuleTypeList moduleTypes = serInfo.SlaveConfiguration.Information.Modules;
            if (moduleTypes == null || configModuleIdx >= moduleTypes.Count)
            {
                EcXmlUtility.ReportEsiError(serInfo, null, "Invalid module index or module list is missing or has to less elements");
            }
            else
            {
                matchedModule = moduleTypes[(int)configModuleIdx];
            }

            // All referenced items are loaded?
            if (matchedSlot == null || matchedModule == null)
            {
                return null;
            }

            // Create new slot data
            EcConfigSlotData data = new EcConfigSlotData()
            {
                CoEInitCommands = new List<EcInfoCoEInitCommand>()
            };

            // RxPdo
            XPathNodeIterator rxPdoIt = node.Select("RxPdo");
            data.OutputPdos = EcInfoPdo.DeserializeXml(serInfo, EcPdoType.EOutput, rxPdoIt);

            // TxPdo
            XPathNodeIterator txPdoIt = node.Select("TxPdo");
            data.InputPdos = EcInfoPdo.DeserializeXml(serInfo, EcPdoType.EInput, txPdoIt);

            // CoEInitCmd
            XPathNodeIterator initCmdIt = node.Select("Mailbox/CoE/InitCmd");

            // no "clear" because we only read once from one file

            EcInfoCoEInitCommand.DeserializeXml(serInfo, data.CoEInitCommands, initCmdIt);

            // OD
            XPathNavigator odProfileNode = node.SelectSingleNode("Profile");
            if (odProfileNode != null)
            {
                data.Profile = EcInfoProfile.DeserializeXml(serInfo, odProfileNode);
            }

            // Save org profile and initcmds
            data.OrgData = EcConfigSlotDataOrg.Create(data);

            // Create slot/module pair
            return new EcConfigSlotModulePair(usedSlotNo, matchedSlot, matchedModule, customModuleName)
            {
                Data = data
            };
        }
        #endregion XML Load

        #region XML Save
        /// <summary>
        /// Save PDOs to XML.
        /// </summary>
        /// <param name="writer">Current writer.</param>
        /// <param name="pdoList">Pdos to save.</param>
        private void SerializePdoList(XmlWriter writer, List<EcInfoPdo> pdoList)
        {
            foreach (var pdo in pdoList)
            {
                pdo.SerializeToXml(writer);
            }
        }

        /// <summary>
        /// Save CoeInitCmds to XML.
        /// </summary>
        /// <param name="writer">Current writer.</param>
        /// <param name="cmdList">CoeInitCmds to save.</param>
        private void SerializeCoEInitCmdList(XmlWriter writer, List<EcInfoCoEInitCommand> cmdList)
        {
            writer.WriteStartElement("Mailbox");
            writer.WriteStartElement("CoE");
	        foreach (EcInfoCoEInitCommand cmd in cmdList)
	        {
                cmd.SerializeToXml(writer);
	        }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Save to XML.
        /// </summary>
        /// <param name="writer">Current writer.</param>
        /// <param name="slave">EtherCAT slave.</param>
        internal void SerializeToXml(XmlWriter writer, EcConfigSlave slave)
        {
            writer.WriteStartElement("Module");

            writer.WriteAttributeString("UsedSlotNo", this.UsedSlotNumber.ToString());

            // IndexOf gives -1 if the slot or module is no longer in the lists, and loading that
            // file later fails with an invalid index.
            int slotIndex = slave.Information.Slots.IndexOf(this.Slot);
            writer.WriteAttributeString("SlotIdx", slotIndex.ToString());

            int moduleIndex = slave.Information.Modules.IndexOf(this.Module);
            writer.WriteAttributeString("ModuleIdx", moduleIndex.ToString());

            writer.WriteAttributeString("CustomModuleName", this.CustomModuleName);

            if (Data != null)
            {
                // Inputs are written before outputs, and the command block is written even when it
                // holds no commands. Loading selects by element name, so the order does not affect
                // reading back.
                this.SerializePdoList(writer, Data.InputPdos);
                this.SerializePdoList(writer, Data.OutputPdos);

                this.SerializeCoEInitCmdList(writer, Data.CoEInitCommands);

                // od list
                if (Data.Profile != null)
                {
                    Data.Profile.SerializeToXml(writer);
                }
            }

            writer.WriteEndElement();
        }
        #endregion XML Save
    } // class EcConfigSlotModulePair
} // namespace EcEniEngine
