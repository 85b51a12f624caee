/*
 * Holds the device description of one EtherCAT slave, read from an ESI device entry or a custom
 * ENI section, and writes it back as an Information element. DeserializeXml is the entry point. It
 * reads the header (Type, Name, URL, Info, ESC) through the private Deserialize*Xml helpers, hands
 * the remaining child lists to the EcInfo* classes, and resolves module references through the
 * engine-wide modules cache. Last, it derives MdpSupportType from the slots and modules.
 * SerializeXml writes the same parts in the same order through the Serialize* helpers. The header
 * parsers move the caller's XPathNavigator down into child elements and back to the parent, so
 * later Select calls still start from the device node.
 */
namespace EcEniEngine {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;

    using DraneZa;

    #region Class EcInfoSlave

    /// <summary>
    /// Built with its owning EcConfigSlave and mostly empty until DeserializeXml or LoadEsiDefaults
    /// fills it; InfoLoaded tells the two states apart.
    /// </summary>
    internal class EcInfoSlave {
        #region Enums

        /// <summary>
        /// Kind of current source for one supply rail. DeserializeInfoXml maps the Type attribute
        /// of a Current element to these members, and SerializeInfoToXml writes the member names
        /// back.
        /// </summary>
        public enum CurrentTypes {
            ESwRegulator,
            ELdo,
            EResistor,
        }

        /// <summary>
        /// Result of AnalyzeMdpSupport. ENone means no slots or no modules. EDefault means some
        /// slot rejects some considered module. EAnyWithAny means every slot allows every
        /// considered module.
        /// </summary>
        public enum EMdpSupportType {
            ENone,
            EDefault,
            EAnyWithAny
        }

        #endregion

        #region EstlPort Class

        /// <summary>
        /// One Port element of the Info section. The Us and Up values come from its EtherCATp child
        /// and stay 0 when that child is absent.
        /// </summary>
        public class Port {
            public string Type {
                get;
                set;
            }

            public string Label {
                get;
                set;
            }

            public double MaxCurrentUs {
                get;
                set;
            }

            public double ResistanceUs {
                get;
                set;
            }

            public double MaxCurrentUp {
                get;
                set;
            }

            public double ResistanceUp {
                get;
                set;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Backing store for UseLrdLwr; the setter keeps this field and
        /// Configuration.Settings.UseLrw as opposites.
        /// </summary>
        private bool _useLrdLwr;

        #endregion
        #region Properties

        public EcConfigSlave Configuration { get; protected set; }

        public uint ProductCode { get; set; }

        public uint? RevisionNo { get; set; }

        public ushort IdentificationValueRegister
        {
            get
            {
                // 308 is 0x134 in decimal, the same value DeserializeInfoXml stores in
                // IdentificationAdo when IdentificationReg134 is read as true. So the flag wins
                // over any separately read IdentificationAdo.
                return IdentificationReg134 ? (ushort)308 : IdentificationAdo;
            }
        }

        public object IdentValue { get; set; }

        public bool IdentificationActive { get; set; }

        public uint SerialNo { get; set; }

        public bool CheckProductCode { get; set; }

        public EcVersionCheckType CheckRevisionNo { get; set; }

        public bool CheckSerialNo { get; set; }

        public bool UseLrdLwr
        {
            get
            {
                return _useLrdLwr;
            }
            set
            {
                _useLrdLwr = value;
                // Writes through Configuration, so Configuration must already be assigned; the
                // constructor sets it before it assigns UseLrdLwr.
                Configuration.Settings.UseLrw = !value;
            }
        }

        public uint ModulePdoGroup { get; set; }

        public string Type { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        public List<EcInfoSubDevice> SubDevices { get; set; }

        public string Physics { get; set; }

        public bool Invisible { get; set; }

        /// <summary>
        /// Null until an EBusCurrent element is read; SerializeInfoToXml writes the element only
        /// when this is non-null.
        /// </summary>
        public int? EbusCurrent { get; set; }

        /// <summary>
        /// Set only when an Electrical/EtherCATp element is found. It gates writing every EtherCAT
        /// P value, including the per-port ones.
        /// </summary>
        public bool EtherCatpSupported { get; set; }

        // EtherCAT P
        public double UserVoltageUs { get; set; }
        public double UserVoltageUp { get; set; }
        /// <summary>
        /// Filled with a default text by DeserializeInfoXml when EtherCATp is present, switched to
        /// the mm² form when the Us side is a power supply.
        /// </summary>
        public string WireGauge { get; set; }
        public double WireLength { get; set; }

        public bool PowerSupplyUs { get; set; }

        public double MinVoltageUs { get; set; }

        public double CurrentUs { get; set; }

        public CurrentTypes CurrentTypeUs { get; set; }

        public double MaxCurrentUs { get; set; }

        public bool PowerSupplyUp { get; set; }

        public double MinVoltageUp { get; set; }

        public double CurrentUp { get; set; }

        public CurrentTypes CurrentTypeUp { get; set; }

        public double MaxCurrentUp { get; set; }

        public double LoadUs { get; set; }

        public double LoadUp { get; set; }

        public bool UsLoadEnable { get; set; }

        public bool UpLoadEnable { get; set; }

        public uint PreopTimeout { get; set; }

        public uint SafeopOpTimeout { get; set; }

        public uint BackToInitTimeout { get; set; }

        public uint BackToSafeopTimeout { get; set; }

        /// <summary>
        /// 18 after construction; replaced by an IdentificationAdo element, or by 0x0134 when
        /// IdentificationReg134 is read as true.
        /// </summary>
        public ushort IdentificationAdo { get; set; }

        public bool IdentificationReg134 { get; set; }

        public List<Port> Ports
        {
            get; private set;
        }

        /// <summary>
        /// These three ESC register values stay null unless the ESC element supplies them; null
        /// suppresses the matching element on write.
        /// </summary>
        public uint? WatchdogMultiplier { get; set; }

        public uint? PdiWatchdog { get; set; }

        public uint? SmWatchdog { get; set; }

        public EcInfoProfile FirstProfile
        {
            // Null when Profiles has not been loaded or is empty, so callers need no count check.
            get { return Profiles != null && Profiles.Count > 0 ? Profiles[0] : null; }
        }

        internal List<EcInfoProfile> Profiles { get; set; }

        public List<EcInfoFmmu> Fmmus { get; protected set; }

        public List<EcInfoSyncManager> SyncManagers { get; protected set; }

        public List<EcInfoSyncUnit> SyncUnits { get; protected set; }

        public List<EcInfoPdo> OutputPdos { get; protected set; }

        public List<EcInfoPdo> InputPdos { get; protected set; }

        public EcInfoMailbox Mailbox { get; set; }

        public EcInfoDc Dc { get; set; }

        public EcInfoSlotList Slots { get; set; }

        public EcInfoEeprom Eeprom { get; set; }

        public XmlDocument VendorSpecific { get; set; }

        public EcInfoModuleTypeList Modules { get; set; }

        public EcInfoReferenceList InfoReferenceList { get; set; }

        public bool DcWithOversampling
        {
            get
            {
                // A PDO counts only when both OsFac and OsIndexInc are set; a PDO with just one of
                // them does not make this true.
                return (InputPdos != null && InputPdos.Any(pdo => pdo.OsFac.HasValue && pdo.OsIndexInc.HasValue))
                    || (OutputPdos != null && OutputPdos.Any(pdo => pdo.OsFac.HasValue && pdo.OsIndexInc.HasValue));
            }
        }

        public bool MdpSupported
        {
            get { return MdpSupportType != EMdpSupportType.ENone; }
        }

        public EMdpSupportType MdpSupportType { get; set; }

        public bool DcSupported
        {
            get { return Dc != null && Dc.OpModes != null && Dc.OpModes.Count > 0; }
        }

        public bool MailboxSupported
        {
            get { return Mailbox != null; }
        }

        public bool HasSafetyParaMapping
        {
            get
            {
                // Modules is consulted only when MDP support was detected, so before
                // DeserializeXml has run AnalyzeMdpSupport the result is false.
                if (MdpSupportType == EMdpSupportType.ENone)
                    return false;
                return Modules.Any(m => m.SafetyParaMapping.Count > 0);
            }
        }


        #endregion
        #region Methods

        public bool InfoLoaded()
        {
            // Uses InputPdos alone as the marker that DeserializeXml has run; the other lists are
            // not checked.
            return InputPdos != null;
        }

        public EcInfoSlave(EcConfigSlave config)
        {
            Configuration = config;
            Ports = new List<Port>();

            Type = "";
            CheckProductCode = true;
            CheckRevisionNo = EcVersionCheckType.ENone;
            CheckSerialNo = false;
            // Goes through the setter, so Configuration.Settings.UseLrw becomes true here.
            UseLrdLwr = false;
            ModulePdoGroup = 0;
            PreopTimeout = (uint)3000;
            SafeopOpTimeout = (uint)10000;
            BackToInitTimeout = (uint)5000;
            BackToSafeopTimeout = (uint)200;
            IdentificationAdo = 18;
            IdentificationReg134 = false;
            // Both lists start empty; DeserializeXml clears and refills them.
            Modules = new EcInfoModuleTypeList(null);
            InfoReferenceList = new EcInfoReferenceList();
            MdpSupportType = EMdpSupportType.ENone;
        }

        public uint? GetSyncUnitForSm(uint sm)
        {
            // Takes the first FMMU whose Sm and Su are both set and whose Sm equals sm. For sm 2
            // and FMMUs (Sm 2, Su null), (Sm 2, Su 1), the first is skipped and the result is 1.
            // Null when none matches.
            var result = Fmmus.FirstOrDefault(fmmu => fmmu.Su != null && fmmu.Sm != null && fmmu.Sm == sm);
            return result == null ? null : result.Su;
        }

        #region (De)Serialization

        #region Type

        /// <summary>
        /// Reads the attributes and text of the Type element. Optional attributes that are absent
        /// keep their current values. A missing ProductCode or RevisionNo is reported as an ESI
        /// error.
        /// </summary>
        private void DeserializeTypeXml(EcSerializationInfo serInfo, XPathNavigator typeNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null,
                    "EcInfoSlave.DeserializeTypeXml: serInfo is null.")) {
                return;
            }

            string productCode = typeNode.GetAttribute("ProductCode", "");
            string typeNr = typeNode.TypedValue.ToString();
            // Only for invisible EL9 types without a ProductCode attribute. For "EL9011", the text
            // "9011" parses to 9011, which is 2333 in hex, giving "#x23333050". Convert.ToUInt32
            // throws when the characters after the first two are not a decimal number.
            if (productCode == string.Empty && typeNr.StartsWith("EL9") && Invisible) {
                // syntetically created ProductCode from the type number
                string type = typeNr.Substring(2);
                var id = Convert.ToUInt32(type);
                type = string.Format("{0:X}", id);
                productCode = "#x" + type + "3050";
            }

            if (productCode == string.Empty) {
                EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.ProductCode (Attribute)");
            }
            else {
                // The parse helpers signal failure with uint.MaxValue. The code reports it as an
                // ESI error but leaves that value in the property; the same pattern repeats for
                // every numeric field below.
                ProductCode = EcXmlUtility.ParseHexInt(productCode, serInfo, typeNode);
                if (ProductCode == uint.MaxValue) {
                    EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.ProductCode (Attribute)");
                }
            }

            string revision = typeNode.GetAttribute("RevisionNo", "");
            // Invisible EL9 types always get revision "0", even when the attribute is present.
            if (typeNr.StartsWith("EL9") && Invisible) {
                // syntetically created Revision as zero
                revision = "0";
            }

            if (revision == string.Empty) {
                EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.RevisionNo (Attribute)");
            }
            else {
                RevisionNo = EcXmlUtility.ParseHexInt(revision, serInfo, typeNode);
                if (RevisionNo == uint.MaxValue) {
                    EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.RevisionNo (Attribute)");
                }
            }

            string serialNo = typeNode.GetAttribute("SerialNo", "");
            // SerialNo is optional; without the attribute it keeps its current value.
            if (serialNo != string.Empty) {
                SerialNo = EcXmlUtility.ParseHexInt(serialNo, serInfo, typeNode);
                if (SerialNo == uint.MaxValue) {
                    EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.SerialNo (Attribute)");
                }
            }

            string checkProductCode = typeNode.GetAttribute("CheckProductCode", "");
            if (checkProductCode != string.Empty) {
                // Any non-empty value other than "EQ" turns the check off. Only an absent
                // attribute keeps the current value, which is true after construction.
                CheckProductCode = false;
                if (checkProductCode.Equals("EQ")) {
                    CheckProductCode = true;
                }
            }

            string checkRevisionNo = typeNode.GetAttribute("CheckRevisionNo", "");
            if (checkRevisionNo != string.Empty) {
                // The current value is passed to the helper together with the attribute text.
                CheckRevisionNo = EcVersionCheckTypeHelper.Parse(CheckRevisionNo, checkRevisionNo);
            }

            string checkSerialNo = typeNode.GetAttribute("CheckSerialNo", "");
            if (checkSerialNo != string.Empty) {
                CheckSerialNo = false;
                if (checkSerialNo.Equals("EQ")) {
                    CheckSerialNo = true;
                }
            }

            string useLrdLwr = typeNode.GetAttribute("UseLrdLwr", "");
            if (useLrdLwr != string.Empty) {
                // Assigned through the property, so the configuration's UseLrw is updated as well.
                UseLrdLwr = EcXmlUtility.ParseBoolean(serInfo, useLrdLwr);
            }

            string modulePdoGroup = typeNode.GetAttribute("ModulePdoGroup", "");
            if (modulePdoGroup != string.Empty) {
                ModulePdoGroup = EcXmlUtility.ParseUint(modulePdoGroup, serInfo, typeNode);
                if (ModulePdoGroup == uint.MaxValue) {
                    EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.ModulePdoGroup");
                }
            }

            this.Type = typeNode.Value;
        }

        /// <summary>
        /// Writes the Type element. ProductCode, RevisionNo, SerialNo and CheckProductCode are
        /// always written. The other attributes appear only when they differ from the constructor
        /// defaults.
        /// </summary>
        private void SerializeTypeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Type");

            // Numbers are written with ToString, which gives decimal. A null RevisionNo produces
            // an empty attribute.
            writer.WriteAttributeString("ProductCode", this.ProductCode.ToString());
            writer.WriteAttributeString("RevisionNo", this.RevisionNo.ToString());
            writer.WriteAttributeString("SerialNo", this.SerialNo.ToString());

            writer.WriteAttributeString("CheckProductCode", this.CheckProductCode ? "EQ" : "NEQ");
            if (this.CheckRevisionNo != EcVersionCheckType.ENone) {
                writer.WriteAttributeString("CheckRevisionNo", EcVersionCheckTypeHelper.GetName(this.CheckRevisionNo));
            }

            if (this.CheckSerialNo) {
                writer.WriteAttributeString("CheckSerialNo", "EQ");
            }

            if (this.UseLrdLwr) {
                writer.WriteAttributeString("UseLrdLwr", "true");
            }

            if (this.ModulePdoGroup != 0) {
                writer.WriteAttributeString("ModulePdoGroup", this.ModulePdoGroup.ToString());
            }

            writer.WriteValue(this.Type);
            writer.WriteEndElement();
        }

        #endregion

        #region Info

        /// <summary>
        /// Walks the children of Info in document order and dispatches on element name; other names
        /// are ignored. infoNode is the caller's navigator itself, so moving nav also moves the
        /// caller's position.
        /// </summary>
        private void DeserializeInfoXml(EcSerializationInfo serInfo, XPathNavigator infoNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null,
                    "EcInfoSlave.DeserializeInfoXml: serInfo is null.")) {
                return;
            }

            XPathNavigator nav = infoNode;
            // Without children the navigator has not moved, so returning here needs no
            // MoveToParent.
            if (!nav.MoveToFirstChild()) {
                return;
            }
            do {
                string name = nav.Name;
                if (name.Equals("Electrical")) {
                    XPathNavigator infoElectrical = nav.SelectSingleNode("EBusCurrent");
                    if (infoElectrical != null) {
                        EbusCurrent = EcXmlUtility.ParseInt(serInfo, infoElectrical);
                        if (EbusCurrent == int.MaxValue) {
                            EcXmlUtility.ReportEsiError(serInfo, infoNode, "Electrical.EBusCurrent");
                        }
                    }

                    infoElectrical = nav.SelectSingleNode("EtherCATp");
                    if (infoElectrical != null) {
                        XPathNavigator device = infoElectrical.SelectSingleNode("Device");

                        XPathNavigator deviceUs = device.SelectSingleNode("Us");

                        // Defaults set before the optional children are read: 22 AWG wire of
                        // length 1, 24 for both user voltages, and no extra load.
                        EtherCatpSupported = true;
                        WireGauge = "22 [AWG]";
                        WireLength = 1;
                        UserVoltageUs = 24;
                        UserVoltageUp = 24;
                        LoadUs = 0;
                        LoadUp = 0;

                        XPathNavigator child = deviceUs.SelectSingleNode("PowerSupply");
                        if (child != null) {
                            PowerSupplyUs = EcXmlUtility.ParseBoolean(serInfo, child.Value);
                            if (PowerSupplyUs) {
                                // A device that is a power supply switches the wire gauge to the
                                // mm² form.
                                WireGauge = "0 [mm²]";
                            }
                        }

                        child = deviceUs.SelectSingleNode("MinVoltage");
                        if (child != null) {
                            MinVoltageUs = EcXmlUtility.ParseDouble(serInfo, child.Value, child);
                        }

                        child = deviceUs.SelectSingleNode("Current");
                        if (child != null) {
                            CurrentUs = EcXmlUtility.ParseDouble(serInfo, child.Value, child);

                            string currentType = child.GetAttribute("Type", "");
                            // Accepts both the ESI spellings and the enum names that
                            // SerializeInfoToXml writes, so a written file reads back to the same
                            // value. Any other text, including a missing attribute, which
                            // GetAttribute returns as an empty string, gives ESwRegulator.
                            if (currentType.Equals("Resistor") || currentType.Equals("EResistor")) {
                                CurrentTypeUs = CurrentTypes.EResistor;
                            }
                            else if (currentType.Equals("LDO") || currentType.Equals("ELdo")) {
                                CurrentTypeUs = CurrentTypes.ELdo;
                            }
                            else {
                                CurrentTypeUs = CurrentTypes.ESwRegulator;
                            }
                        }

                        // External elements.
                        child = deviceUs.SelectSingleNode("External");
                        // Set from whether an External element exists. Every EtherCATp element
                        // resets this flag.
                        if (child != null) {
                            UsLoadEnable = true;
                        }
                        else {
                            UsLoadEnable = false;
                        }

                        XPathNavigator deviceUp = device.SelectSingleNode("Up");
                        // The Up side is optional. When it is absent, the Up fields, including
                        // UpLoadEnable, keep their earlier values.
                        if (deviceUp != null) {

                            child = deviceUp.SelectSingleNode("PowerSupply");
                            if (child != null) {
                                PowerSupplyUp = EcXmlUtility.ParseBoolean(serInfo, child.Value);
                            }

                            child = deviceUp.SelectSingleNode("MinVoltage");
                            if (child != null) {
                                MinVoltageUp = EcXmlUtility.ParseDouble(serInfo, child.Value, child);
                            }

                            child = deviceUp.SelectSingleNode("Current");
                            if (child != null) {
                                CurrentUp = EcXmlUtility.ParseDouble(serInfo, child.Value, child);

                                string currentType = child.GetAttribute("Type", "");
                                if (currentType.Equals("Resistor") || currentType.Equals("EResistor")) {
                                    CurrentTypeUp = CurrentTypes.EResistor;
                                }
                                else if (currentType.Equals("LDO") || currentType.Equals("ELdo")) {
                                    CurrentTypeUp = CurrentTypes.ELdo;
                                }
                                else {
                                    CurrentTypeUp = CurrentTypes.ESwRegulator;
                                }
                            }

                            // External elements.
                            child = deviceUp.SelectSingleNode("External");
                            UpLoadEnable = child != null;
                        }

                        // Slave-level maximum currents come from EtherCATp/PowerSupply. They are
                        // separate from the per-port values read under Port.
                        XPathNavigator infoEtherCAT = infoElectrical.SelectSingleNode("PowerSupply");
                        if (infoEtherCAT != null) {
                            XPathNavigator use = infoEtherCAT.SelectSingleNode("Us");
                            if (use != null) {
                                child = use.SelectSingleNode("MaxCurrent");
                                if (child != null) {
                                    MaxCurrentUs = EcXmlUtility.ParseDouble(serInfo, child.Value, child);
                                }
                            }

                            use = infoEtherCAT.SelectSingleNode("Up");
                            if (use != null) {
                                child = use.SelectSingleNode("MaxCurrent");
                                if (child != null) {
                                    MaxCurrentUp = EcXmlUtility.ParseDouble(serInfo, child.Value, child);
                                }
                            }
                        }
                    }
                }
                else if (name.Equals("StateMachine")) {
                    // Once Timeout exists, all four timeout elements are read. Each failed parse
                    // leaves uint.MaxValue and is reported.
                    XPathNavigator infoState = nav.SelectSingleNode("Timeout");
                    if (infoState != null) {
                        XPathNavigator infoStateTimeout = infoState.SelectSingleNode("PreopTimeout");
                        this.PreopTimeout = EcXmlUtility.ParseUint(serInfo, infoStateTimeout);
                        if (PreopTimeout == uint.MaxValue) {
                            EcXmlUtility.ReportEsiError(serInfo, infoStateTimeout, "Timeout.PreopTimeout");
                        }

                        infoStateTimeout = infoState.SelectSingleNode("SafeopOpTimeout");
                        this.SafeopOpTimeout = EcXmlUtility.ParseUint(serInfo, infoStateTimeout);
                        if (SafeopOpTimeout == uint.MaxValue) {
                            EcXmlUtility.ReportEsiError(serInfo, infoStateTimeout, "Timeout.SafeopOpTimeout");
                        }

                        infoStateTimeout = infoState.SelectSingleNode("BackToInitTimeout");
                        this.BackToInitTimeout = EcXmlUtility.ParseUint(serInfo, infoStateTimeout);
                        if (BackToInitTimeout == uint.MaxValue) {
                            EcXmlUtility.ReportEsiError(serInfo, infoStateTimeout, "Timeout.BackToInitTimeout");
                        }

                        infoStateTimeout = infoState.SelectSingleNode("BackToSafeopTimeout");
                        this.BackToSafeopTimeout = EcXmlUtility.ParseUint(serInfo, infoStateTimeout);
                        if (BackToSafeopTimeout == uint.MaxValue) {
                            EcXmlUtility.ReportEsiError(serInfo, infoStateTimeout, "Timeout.BackToSafeopTimeout");
                        }
                    }
                }
                else if (name.Equals("IdentificationAdo")) {
                    // Read as hex. A value above 65535 is reported but still stored, cast to
                    // ushort.
                    uint adoVal = EcXmlUtility.ParseHexInt(serInfo, nav);
                    if (adoVal > ushort.MaxValue) { // must be 16 bit
                        EcXmlUtility.ReportEsiError(serInfo, infoNode, "IdentificationAdo");
                    }

                    IdentificationAdo = (ushort)adoVal;
                }
                else if (name.Equals("IdentificationReg134")) {
                    IdentificationReg134 = EcXmlUtility.ParseBoolean(serInfo, nav.Value);
                    if (IdentificationReg134) {
                        // Sets the same address the IdentificationValueRegister getter returns for
                        // this flag. An IdentificationAdo element that comes later overwrites the
                        // field, but not the getter's result.
                        IdentificationAdo = 0x0134;
                    }
                }
                else if (name.Equals("Port")) {
                    // A port is created only from a non-empty Type. An empty Type is reported and
                    // an absent one is skipped silently. In both cases the rest of the Port
                    // element is ignored.
                    EcInfoSlave.Port port = null;
                    XPathNavigator infoType = nav.SelectSingleNode("Type");
                    if (infoType != null) {
                        string type = infoType.Value;
                        if (string.IsNullOrEmpty(type)) {
                            EcXmlUtility.ReportEsiError(serInfo, infoType, "Port.Type");
                        }
                        else {
                            port = new Port { Type = type };
                        }
                    }

                    if (port != null) {
                        infoType = nav.SelectSingleNode("Label");
                        if (infoType != null) {
                            port.Label = infoType.Value;
                        }

                        infoType = nav.SelectSingleNode("EtherCATp");
                        if (infoType != null) {
                            XPathNavigator use = infoType.SelectSingleNode("Us");
                            if (use != null) {
                                XPathNavigator child = use.SelectSingleNode("MaxCurrent");
                                if (child != null) {
                                    port.MaxCurrentUs = EcXmlUtility.ParseDouble(serInfo, child.Value, child);
                                }

                                child = use.SelectSingleNode("Resistance");
                                if (child != null) {
                                    port.ResistanceUs = EcXmlUtility.ParseDouble(serInfo, child.Value, child);
                                }
                            }

                            use = infoType.SelectSingleNode("Up");
                            if (use != null) {
                                XPathNavigator child = use.SelectSingleNode("MaxCurrent");
                                if (child != null) {
                                    port.MaxCurrentUp = EcXmlUtility.ParseDouble(serInfo, child.Value, child);
                                }

                                child = use.SelectSingleNode("Resistance");
                                if (child != null) {
                                    port.ResistanceUp = EcXmlUtility.ParseDouble(serInfo, child.Value, child);
                                }
                            }
                        }
                    }

                    if (port != null) {
                        Ports.Add(port);
                    }
                }
            }
            while (nav.MoveToNext());

            // Moves from the last child back to the Info element, so the caller's MoveToNext
            // continues with Info's next sibling.
            nav.MoveToParent();
        }

        /// <summary>
        /// Writes Info children in the order Electrical, StateMachine, IdentificationAdo,
        /// IdentificationReg134, Port, all names DeserializeInfoXml dispatches on. StateMachine and
        /// IdentificationAdo are always written, so constructor defaults become explicit values on
        /// reread.
        /// </summary>
        private void SerializeInfoToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Info");
            {
                // Electrical is written when an EBus current is known or EtherCATp is supported.
                if (EbusCurrent != null || EtherCatpSupported) {
                    writer.WriteStartElement("Electrical");
                    if (EbusCurrent != null)
                        writer.WriteElementString("EBusCurrent", EbusCurrent.Value.ToString());

                    if (EtherCatpSupported) {
                        writer.WriteStartElement("EtherCATp");
                        writer.WriteStartElement("Device");
                        writer.WriteStartElement("Us");
                        writer.WriteElementString("PowerSupply", PowerSupplyUs.ToString());
                        writer.WriteElementString("MinVoltage", EcXmlUtility.ParseDoubleToString(MinVoltageUs));
                        writer.WriteStartElement("Current");
                        // Writes the enum member name, such as "ELdo", which the reader accepts
                        // next to the ESI spelling.
                        writer.WriteAttributeString("Type", CurrentTypeUs.ToString());
                        writer.WriteString(EcXmlUtility.ParseDoubleToString(CurrentUs));
                        writer.WriteEndElement();
                        if (UsLoadEnable) {
                            writer.WriteStartElement("External");
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        writer.WriteStartElement("Up");
                        writer.WriteElementString("PowerSupply", PowerSupplyUp.ToString());
                        writer.WriteElementString("MinVoltage", EcXmlUtility.ParseDoubleToString(MinVoltageUp));
                        writer.WriteStartElement("Current");
                        writer.WriteAttributeString("Type", CurrentTypeUp.ToString());
                        writer.WriteString(EcXmlUtility.ParseDoubleToString(CurrentUp));
                        writer.WriteEndElement();
                        if (UpLoadEnable) {
                            writer.WriteStartElement("External");
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();

                        // Slave-level maximum currents, read back from EtherCATp/PowerSupply by
                        // DeserializeInfoXml.
                        writer.WriteStartElement("PowerSupply");
                        writer.WriteStartElement("Us");
                        writer.WriteElementString("MaxCurrent", EcXmlUtility.ParseDoubleToString(MaxCurrentUs));
                        writer.WriteEndElement();
                        writer.WriteStartElement("Up");
                        writer.WriteElementString("MaxCurrent", EcXmlUtility.ParseDoubleToString(MaxCurrentUp));
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                writer.WriteStartElement("StateMachine");
                {
                    writer.WriteStartElement("Timeout");
                    writer.WriteElementString("PreopTimeout", PreopTimeout.ToString());
                    writer.WriteElementString("SafeopOpTimeout", SafeopOpTimeout.ToString());
                    writer.WriteElementString("BackToInitTimeout", BackToInitTimeout.ToString());
                    writer.WriteElementString("BackToSafeopTimeout", BackToSafeopTimeout.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                // Written in decimal.
                writer.WriteElementString("IdentificationAdo", IdentificationAdo.ToString());
                if (IdentificationReg134) {
                    writer.WriteElementString("IdentificationReg134", "true");
                }

                foreach (EcInfoSlave.Port port in Ports) {
                    writer.WriteStartElement("Port");
                    writer.WriteElementString("Type", port.Type);
                    writer.WriteElementString("Label", port.Label);
                    // Per-port EtherCAT P values are written only when the slave itself supports
                    // EtherCAT P, regardless of what the port holds.
                    if (EtherCatpSupported) {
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
            }
            writer.WriteEndElement();
        }
        #endregion

        #region ESC

        /// <summary>
        /// Each of Reg0400, Reg0410 and Reg0420 is optional and read as hex. A missing element
        /// leaves the property unchanged, which is null after construction.
        /// </summary>
        private void DeserializeEscXml(EcSerializationInfo serInfo, XPathNavigator escNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null,
                    "EcInfoSlave.DeserializeEscXml: serInfo is null.")) {
                return;
            }

            XPathNavigator watchdog = escNode.SelectSingleNode("Reg0400");
            if (watchdog != null) {
                WatchdogMultiplier = EcXmlUtility.ParseHexInt(serInfo, watchdog);
                if (WatchdogMultiplier == uint.MaxValue) {
                    EcXmlUtility.ReportEsiError(serInfo, watchdog, "ESC.Reg0400");
                }
            }

            watchdog = escNode.SelectSingleNode("Reg0410");
            if (watchdog != null) {
                PdiWatchdog = EcXmlUtility.ParseHexInt(serInfo, watchdog);
                if (PdiWatchdog == uint.MaxValue) {
                    EcXmlUtility.ReportEsiError(serInfo, watchdog, "ESC.Reg0410");
                }
            }

            watchdog = escNode.SelectSingleNode("Reg0420");
            if (watchdog != null) {
                SmWatchdog = EcXmlUtility.ParseHexInt(serInfo, watchdog);
                if (SmWatchdog == uint.MaxValue) {
                    EcXmlUtility.ReportEsiError(serInfo, watchdog, "ESC.Reg0420");
                }
            }
        }

        private void SerializeEscToXml(XmlWriter writer)
        {
            // The ESC element is always written, even when all three values are null and it stays
            // empty.
            writer.WriteStartElement("ESC");

            if (WatchdogMultiplier != null) {
                writer.WriteElementString("Reg0400", WatchdogMultiplier.ToString());
            }

            if (PdiWatchdog != null) {
                writer.WriteElementString("Reg0410", PdiWatchdog.ToString());
            }

            if (SmWatchdog != null) {
                writer.WriteElementString("Reg0420", SmWatchdog.ToString());
            }

            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Reads Physics and Invisible before Type, because DeserializeTypeXml needs Invisible for
        /// its EL9 rule. It then walks the device's children for Name, URL, Info and ESC; the other
        /// children are left to DeserializeXml.
        /// </summary>
        private void DeserializeHeaderXml(EcSerializationInfo serInfo, XPathNavigator deviceNode)
        {
            Physics = deviceNode.GetAttribute("Physics", "");
            string invisible = deviceNode.GetAttribute("Invisible", "");
            if (invisible != string.Empty) {
                Invisible = EcXmlUtility.ParseBoolean(invisible);
            }

            XPathNavigator typeNode = deviceNode.SelectSingleNode("Type");
            DeserializeTypeXml(serInfo, typeNode);

            // EL9011 always gets "K". For other types, an empty Physics is reported and replaced
            // with "YY", and a non-empty one is kept.
            if (Physics == string.Empty && !typeNode.TypedValue.Equals("EL9011")) {
                EcXmlUtility.ReportEsiError(serInfo, deviceNode, "Physics (Attribute)");
                Physics = "YY";
            }
            else if (typeNode.TypedValue.Equals("EL9011")) {
                Physics = "K";
            }

            // deviceNode is the navigator DeserializeXml keeps using; it is moved to the children
            // here and back to the device node at the end.
            if (!deviceNode.MoveToFirstChild()) {
                return;
            }

            do {
                string name = deviceNode.Name;
                if (name.Equals("Type")) {
                    // handled above
                }
                else if (name.Equals("Name")) {
                    // The first Name fills an unset Name, and a later one replaces it only when
                    // its LcId equals serInfo.LanguageTag. With entries ("A", no LcId) and ("B",
                    // LcId 1031) and tag "1031", Name ends as "B". URL below follows the same
                    // rule.
                    string lcId = deviceNode.GetAttribute("LcId", "");
                    string ecName = deviceNode.Value;
                    if (Name == null) {
                        Name = ecName;
                    }

                    if (!string.IsNullOrEmpty(lcId) && lcId.Equals(serInfo.LanguageTag)) {
                        Name = ecName;
                    }
                }
                else if (name.Equals("URL")) {
                    string lcId = deviceNode.GetAttribute("LcId", "");
                    string ecUrl = deviceNode.Value;
                    if (Url == null) {
                        Url = ecUrl;
                    }

                    if (!string.IsNullOrEmpty(lcId) && lcId.Equals(serInfo.LanguageTag)) {
                        Url = ecUrl;
                    }
                }
                else if (name.Equals("Info")) {
                    // The Info and ESC parsers work on this same navigator and leave it on the
                    // child they were given, so MoveToNext continues correctly.
                    DeserializeInfoXml(serInfo, deviceNode);
                }
                else if (name.Equals("ESC")) {
                    DeserializeEscXml(serInfo, deviceNode);
                }
            }
            while (deviceNode.MoveToNext());

            // Back on the device node, so the Select calls in DeserializeXml search its children.
            deviceNode.MoveToParent();
        }

        /// <summary>
        /// Writes attributes onto the element the caller has just opened, so it must run before any
        /// child is written. Invisible appears only when true.
        /// </summary>
        private void SerializeHeaderToXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Physics", this.Physics);
            if (this.Invisible) {
                writer.WriteAttributeString("Invisible", this.Invisible.ToString());
            }

            SerializeTypeToXml(writer);

            writer.WriteElementString("Name", this.Name);
            writer.WriteElementString("URL", this.Url);

            SerializeInfoToXml(writer);
            SerializeEscToXml(writer);
        }

        /// <summary>
        /// Entry point for both ESI files and custom ENI sections; serInfo.FileType selects how
        /// module references are resolved.
        /// </summary>
        public void DeserializeXml(EcSerializationInfo serInfo, EcConfigSlaveId id)
        {
            XPathNavigator navigator = id.DeviceData.DeviceNode;
            // Cleared because DeserializeInfoXml only appends ports.
            Ports.Clear();
            // The header goes first, because the RevisionNo read there is part of the module cache
            // keys built below.
            DeserializeHeaderXml(serInfo, navigator);

            XPathNodeIterator subNodeIt = navigator.Select("SubDevice");
            SubDevices = EcInfoSubDevice.DeserializeXml(serInfo, subNodeIt);

            XPathNodeIterator profileNodeIt = navigator.Select("Profile");
            Profiles = EcInfoProfile.DeserializeXml(serInfo, profileNodeIt);

            XPathNodeIterator fmmuNodeIt = navigator.Select("Fmmu");
            Fmmus = EcInfoFmmu.DeserializeXml(serInfo, fmmuNodeIt, this);

            XPathNodeIterator smNodeIt = navigator.Select("Sm");
            SyncManagers = EcInfoSyncManager.DeserializeXml(serInfo, smNodeIt);

            XPathNodeIterator suNodeIt = navigator.Select("Su");
            SyncUnits = EcInfoSyncUnit.DeserializeXml(serInfo, suNodeIt, this);

            XPathNodeIterator rxPdoNodeIt = navigator.Select("RxPdo");
            OutputPdos = EcInfoPdo.DeserializeXml(serInfo, EcPdoType.EOutput, rxPdoNodeIt);

            XPathNodeIterator txPdoNodeIt = navigator.Select("TxPdo");
            InputPdos = EcInfoPdo.DeserializeXml(serInfo, EcPdoType.EInput, txPdoNodeIt);

            XPathNavigator mboxNode = navigator.SelectSingleNode("Mailbox");
            Mailbox = EcInfoMailbox.DeserializeXml(serInfo, mboxNode);
            if (Mailbox != null) {
                // The mailbox's MboxStateSupported flag selects the polling mode: EPollMbxState
                // when supported, ELrdRead otherwise. The settings are written to
                // serInfo.SlaveConfiguration, which LoadEsiDefaults sets to this object's
                // Configuration.
                serInfo.SlaveConfiguration.Settings.MailboxStateMode = Mailbox.MboxStateSupported
                    ? EcMboxStateModeType.EPollMbxState : EcMboxStateModeType.ELrdRead;
                serInfo.SlaveConfiguration.Settings.MboxStateSupported = Mailbox.MboxStateSupported;
            }

            XPathNavigator infoDcNode = navigator.SelectSingleNode("Dc");
            Dc = EcInfoDc.DeserializeXml(serInfo, infoDcNode, this);

            XPathNavigator infoSlotsNode = navigator.SelectSingleNode("Slots");
            Slots = EcInfoSlotList.DeserializeXml(serInfo, infoSlotsNode);

            XPathNavigator infoEepromNode = navigator.SelectSingleNode("Eeprom");
            Eeprom = EcInfoEeprom.DeserializeXml(serInfo, infoEepromNode, this);

            // The cache hangs off the device's engine, so a module list built for one slave is
            // reused by any other slave that resolves to the same key.
            EcConfigModulesCache modulesCache = Configuration.ConfigurationDevice.EniEngine.ModulesCache;
            // Cleared so a repeated load does not append to the previous module set.
            InfoReferenceList.Clear();
            Modules.Clear();
            // if we are de-serializing a custom ENI section
            if (serInfo.FileType == EcSerializationInfo.EFileType.ECustom) {
                // section contains only refs to ModuleTypes, get them from the cache
                XPathNodeIterator infoRefNodeIt = navigator.Select("InfoReference");
                while (infoRefNodeIt.MoveNext()) {
                    Logger.InternalError.DebugAssert(infoRefNodeIt.Current != null, "infoRefNodeIt.Current != null");
                    string infoRef = infoRefNodeIt.Current.Value;
                    // Fallback lookup: first the bare file name of the reference, then the current
                    // reference plus "." and RevisionNo in decimal. The suffixed key builds on the
                    // file name only when the file name itself was found.
                    if (!modulesCache.ModulesCache.ContainsKey(infoRef)) {
                        // might be a full path fro esxi, but the key wa just the file name
                        string value = Path.GetFileName(infoRef);
                        if (value != null && modulesCache.ModulesCache.ContainsKey(value)) {
                            infoRef = value;
                        }

                        // might also happen that we look for "EL3001.21a_ESI.xml" in the cache,
                        // where we have stored this file as "EL3001.21a_ESI.xml.1"
                        string fileRevision =
                            infoRef +
                            (RevisionNo.HasValue ? "." + RevisionNo.ToString() : "");
                        if (value != null && modulesCache.ModulesCache.ContainsKey(fileRevision)) {
                            infoRef = fileRevision;
                        }
                    }

                    // When the key is still missing, the helper's result leads to continue, and
                    // this reference adds nothing.
                    if (Logger.InternalError.DebugAssert(modulesCache.ModulesCache.ContainsKey(infoRef),
                            string.Format("InfoRef '{0}' not found in ModulesCache", infoRef))) {
                        continue;
                    }
                    EcInfoModuleTypeList modules = modulesCache.ModulesCache[infoRef];
                    InfoReferenceList.Add(modules);
                    // Modules is the flat union of every referenced list; InfoReferenceList keeps
                    // the lists themselves for writing InfoReference names.
                    Modules.AddRange(modules);
                }
            }
            // we are de-serializing an ESI file: for each device look for Modules child node
            else {
                // go through all matching InfoReference nodes in the device section and
                // load/build the InfoModules into our cache if not done already
                var infoReferences = id.DeviceData.ModulesReferences;

                // Saved so the loop can point CurrentXmlSource at each referenced file and restore
                // it afterwards.
                string oldXmlSource = serInfo.CurrentXmlSource;
                string oldXmlSourceDir = Path.GetDirectoryName(serInfo.CurrentXmlSource);
                foreach (EcEsiReference reference in infoReferences) {
                    string infoRef = reference.Filename;

                    // append RevisionNo if its there
                    string modulesKeyFileName =
                        infoRef +
                        (RevisionNo.HasValue ? "." + RevisionNo.ToString() : "");

                    // For a reference "Modules.xml" and RevisionNo 0x12, the key is
                    // "Modules.xml.18", because RevisionNo.ToString() writes decimal; without a
                    // revision the key is the bare file name.
                    EcInfoModuleTypeList modules;
                    // found already cached modules
                    if (modulesCache.ModulesCache.ContainsKey(modulesKeyFileName)) {
                        modules = modulesCache.ModulesCache[modulesKeyFileName];
                    }
                    else { // create new modules in the cache
                        // A relative reference path is resolved against the directory of the ESI
                        // being read; CurrentXmlSource holds that path only while the module list
                        // is deserialized.
                        serInfo.CurrentXmlSource = Path.Combine(oldXmlSourceDir ?? "", infoRef);

                        modules = new EcInfoModuleTypeList(modulesKeyFileName);
                        modules.DeserializeXml(serInfo, reference.XmlNode);
                        // Stored under the suffixed key, so later slaves with the same reference
                        // and revision take the cached branch above.
                        modulesCache.ModulesCache.Add(modulesKeyFileName, modules);
                    }
                    InfoReferenceList.Add(modules);
                    Modules.AddRange(modules);
                }
                // restore the old path for next custom XML load
                serInfo.CurrentXmlSource = oldXmlSource;
            }

            XPathNavigator infoVendorSpecificNode = navigator.SelectSingleNode("VendorSpecific");
            if (infoVendorSpecificNode != null) {
                // Copied into its own XmlDocument so it can be written later without the source
                // navigator; disposing the writer completes the append. When the element is
                // absent, the previous VendorSpecific is kept.
                VendorSpecific = new XmlDocument();
                using (XmlWriter writer = VendorSpecific.CreateNavigator().AppendChild()) {
                    infoVendorSpecificNode.WriteSubtree(writer);
                }
            }

            // Runs last because it needs both Slots and Modules from above.
            MdpSupportType = AnalyzeMdpSupport();
        }

        /// <summary>
        /// Writes one Information element in the same part order DeserializeXml reads, omitting
        /// null parts. Modules are written only as InfoReference names, so reading the output back
        /// as a custom section needs the modules cache to hold lists under those names already.
        /// </summary>
        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement("Information");
            SerializeHeaderToXml(writer);

            if (this.SubDevices != null) {
                EcInfoSubDevice.SerializeToXml(writer, this.SubDevices);
            }

            if (this.Profiles != null) {
                EcInfoProfile.SerializeToXml(writer, this.Profiles);
            }

            if (this.Fmmus != null) {
                EcInfoFmmu.SerializeToXml(writer, this.Fmmus);
            }

            if (this.SyncManagers != null) {
                EcInfoSyncManager.SerializeToXml(writer, SyncManagers);
            }

            if (this.SyncUnits != null) {
                EcInfoSyncUnit.SerializeToXml(writer, this.SyncUnits);
            }

            if (this.OutputPdos != null) {
                EcInfoPdo.SerializeToXml(writer, this.OutputPdos);
            }

            if (this.InputPdos != null) {
                EcInfoPdo.SerializeToXml(writer, this.InputPdos);
            }

            if (this.Mailbox != null) {
                this.Mailbox.SerializeToXml(writer);
            }

            if (this.Dc != null) {
                this.Dc.SerializeToXml(writer);
            }

            if (this.Slots != null) {
                this.Slots.SerializeToXml(writer);
            }

            if (this.Eeprom != null) {
                Eeprom.SerializeToXml(writer);
            }

            foreach (EcInfoModuleTypeList modules in InfoReferenceList) {
                writer.WriteElementString("InfoReference", modules.ModulesFilename);
            }

            if (this.VendorSpecific != null) {
                // Writes the stored document's content, the copied VendorSpecific element, as a
                // child of Information.
                this.VendorSpecific.CreateNavigator().WriteSubtree(writer);
            }

            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Reloads this object from the slave's ESI file through a temporary serialization context.
        /// FileType EEsi sends DeserializeXml down the ESI branch, and CurrentXmlSource supplies
        /// the base directory for referenced module files.
        /// </summary>
        internal void LoadEsiDefaults(string languageTag)
        {
            EcSerializationInfo tmpSerInfo = new EcSerializationInfo {
                SlaveConfiguration = Configuration,
                DeviceConfiguration = Configuration.ConfigurationDevice,
                FileType = EcSerializationInfo.EFileType.EEsi,
                CurrentXmlSource = Configuration.Id.EsiFileName,
                LanguageTag = languageTag
            };

            DeserializeXml(tmpSerInfo, Configuration.Id);
        }

        /// <summary>
        /// First keeps the modules that matter, then checks that every slot accepts each of them.
        /// Empty Slots with modules present gives EAnyWithAny, because the slot loop has nothing to
        /// reject.
        /// </summary>
        private EMdpSupportType AnalyzeMdpSupport()
        {
            if (Slots == null || Modules.Count == 0) {
                return EMdpSupportType.ENone;
            }

            List<EcInfoModuleType> modules = new List<EcInfoModuleType>();
            foreach (EcInfoModuleType module in Modules) {
                // A module is left out only when it has a ModuleClass, every slot lists at least
                // one class, and no slot lists this class. With slots listing {A} and {B}, a
                // module of class C is left out, while one of class A is kept.
                if (string.IsNullOrEmpty(module.ModuleClass)
                    || !Slots.All(slot =>
                        slot.ModuleClasses.Count > 0
                        && slot.ModuleClasses.FirstOrDefault(moduleClass =>
                            moduleClass.Class == module.ModuleClass) == null
                    )) {
                    modules.Add(module);
                }
            }

            foreach (EcInfoSlot slot in Slots) {
                foreach (EcInfoModuleType module in modules) {
                    // A single rejection in any slot is enough for EDefault; only when every slot
                    // allows every kept module does the method reach EAnyWithAny.
                    if (!slot.ModuleAllowed(module)) {
                        return EMdpSupportType.EDefault;
                    }
                }
            }

            return EMdpSupportType.EAnyWithAny;
        }
        #endregion
    }

    #endregion
}
