using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa;
using System.Xml.XPath;
using System.Xml;

namespace EcEniEngine
{
    /// <summary>
    /// Helper class for EcTreeviewType to provide conversion from type to string and vice versa.
    /// </summary>
    /// <exclude />
    internal static class EcTreeviewTypeHelper
    {
        /// <summary>
        /// Convert from an Enumeration to a <see cref="String"/> value.
        /// </summary>
        public static String GetName(this EcTreeviewType input)
        {
            switch (input)
            {
                case EcTreeviewType.ESlotgroup: return "SLOTGROUP";
                case EcTreeviewType.ESlot: return "SLOT";
                case EcTreeviewType.EPdo: return "PDO";
                default: return "UNDEF";
            }
        }

        /// <summary>
        /// Convert from String to EcTreeviewType.
        /// </summary>
        public static EcTreeviewType Parse(this EcTreeviewType input, string value)
        {
            switch (value)
            {
                case "SLOTGROUP": return EcTreeviewType.ESlotgroup;
                case "SLOT": return EcTreeviewType.ESlot;
                case "PDO": return EcTreeviewType.EPdo;
                // Unknown strings map to ESlotgroup rather than failing, so a bad Treeview
                // attribute is silently ignored.
                default: return EcTreeviewType.ESlotgroup;
            }
        }
    }

    /// <summary>
    /// Parses the XML data for a slot.
    /// </summary>
    /// <exclude />
    internal class EcInfoSlot
    {
        #region Members

        /// <summary>
        /// These stay null unless set on the slot itself; the public getters then fall back to the
        /// slot list values.
        /// </summary>
        private uint? _slotPdoIncrement;
        private uint? _slotGroupPdoIncrement;
        private uint? _slotIndexIncrement;
        private uint? _slotGroupIndexIncrement;

        #endregion Members

        #region Properties

        /// <summary>
        /// Every slot needs its owning list, because the increment getters read defaults from it.
        /// </summary>
        public EcInfoSlotList SlotList { get; private set; }
        public String Name { get; set; }
        public List<EcInfoModuleIdent> ModuleIdents { get; set; }
        public List<EcInfoModuleClass> ModuleClasses { get; set; }
        public byte[] ImageData16X14 { get; set; }
        public UInt32 SlotGroup { get; set; }
        public uint MinInstances { get; set; }
        public uint MaxInstances { get; set; }

        /// <summary>
        /// PDO increment between slots; falls back to the slot list value.
        /// </summary>
        public uint SlotPdoIncrement
        {
            // If SlotList is null and no own value is set, this getter throws.
            get { return _slotPdoIncrement ?? SlotList.SlotPdoIncrement; }
            set { _slotPdoIncrement = value; }
        }

        /// <summary>
        /// PDO increment between slot groups; falls back to the slot list value.
        /// </summary>
        public uint SlotGroupPdoIncrement
        {
            get { return _slotGroupPdoIncrement ?? SlotList.SlotGroupPdoIncrement; }
            set { _slotGroupPdoIncrement = value; }
        }

        /// <summary>
        /// Index increment between slots; falls back to the slot list value.
        /// </summary>
        public uint SlotIndexIncrement
        {
            get { return _slotIndexIncrement ?? SlotList.SlotIndexIncrement; }
            set { _slotIndexIncrement = value; }
        }

        /// <summary>
        /// Index increment between slot groups; falls back to the slot list value.
        /// </summary>
        public uint SlotGroupIndexIncrement
        {
            get { return _slotGroupIndexIncrement ?? SlotList.SlotGroupIndexIncrement; }
            set { _slotGroupIndexIncrement = value; }
        }

        /// <summary>
        /// Treeview function
        /// </summary>
        public EcTreeviewType TreeviewType { get; set; }

        #endregion Properties

        /// <summary>
        /// slotList is kept for the increment fallbacks; a null list only works while all four
        /// increments are set on the slot.
        /// </summary>
        public EcInfoSlot(EcInfoSlotList slotList)
        {
            SlotList = slotList;

            ModuleIdents = new List<EcInfoModuleIdent>();
            ModuleClasses = new List<EcInfoModuleClass>();
        }

        #region Overrides

        public override string ToString()
        {
            return Name ?? "<Slot>";
        }        
        
        #endregion Overrides

        /// <summary>
        /// Check if the specified module type is compatible with the slot.
        /// </summary>
        public bool ModuleAllowed(EcInfoModuleType moduleType)
        {
            // If the slot has no module idents or module classes all modules are allowed.
            if (ModuleIdents.Count == 0 && ModuleClasses.Count == 0)
            {
                return true;
            }

            // If a module class is set ensure the class is supported.
            if (!String.IsNullOrEmpty(moduleType.ModuleClass) && ModuleClasses.Count > 0)
            {
                // Look for module class in the ModuleClasses.
                if (ModuleClasses.FirstOrDefault<EcInfoModuleClass>(moduleClass => moduleClass.Class == moduleType.ModuleClass) == null)
                {
                    return false;
                }
            }

            // If a module ident is specified ensure the ident is supported.
            if (ModuleIdents.Count > 0)
            {
                // Look for module ident in the ModuleIdents.
                if (ModuleIdents.FirstOrDefault<EcInfoModuleIdent>(moduleIdent => moduleIdent.Ident == moduleType.ModuleIdent) == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Return the module that is default for this slot or null if there is no default. 
        /// </summary>
        public EcInfoModuleIdent GetDefaultModule()
        {
            // The first ident marked default wins; later default idents are ignored.
            foreach (var moduleIdent in ModuleIdents)
            {
                if (moduleIdent.Default)
                {
                    return moduleIdent;
                }
            }

            return null;
        }

        /// <summary>
        /// Deserializes an XML file in to the SI configuration data.
        /// </summary>
        /// <param name="serInfo">The SI info interface that contains error settings.</param>
        /// <param name="slotEntryNode">XML node with slot info.</param>
        /// <param name="slotList">The slot list that includes information that is common for all slots.</param>
        /// <returns>The deserialized SI configuration data.</returns>
        /// <remarks>Typically don't use this method directly. It is used by other deserialization methods.</remarks>
        public static EcInfoSlot DeserializeXml(EcSerializationInfo serInfo, XPathNavigator slotEntryNode, EcInfoSlotList slotList)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoSlot.DeserializeXml: serInfo is null."))
            {
                return null;
            }

            EcInfoSlot result = new EcInfoSlot(slotList);

            String slotGroup = slotEntryNode.GetAttribute("SlotGroup", "");
            if (slotGroup != String.Empty)
            {
                // SlotGroup, MinInstances and MaxInstances are all read as hex and default to 0
                // when absent.
                result.SlotGroup = EcXmlUtility.ParseHexInt(slotGroup, serInfo, slotEntryNode);
                if (result.SlotGroup == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.SlotGroup (Attribute)");
                }
            }

            String minInstances = slotEntryNode.GetAttribute("MinInstances", "");
            if (minInstances != String.Empty)
            {
                result.MinInstances = EcXmlUtility.ParseHexInt(minInstances, serInfo, slotEntryNode);
                if (result.MinInstances == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.MinInstances (Attribute)");
                }
            }

            String maxInstances = slotEntryNode.GetAttribute("MaxInstances", "");
            if (maxInstances != String.Empty)
            {
                result.MaxInstances = EcXmlUtility.ParseHexInt(maxInstances, serInfo, slotEntryNode);
                if (result.MaxInstances == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.MaxInstances (Attribute)");
                }
            }

            String slotPdoIncrement = slotEntryNode.GetAttribute("SlotPdoIncrement", "");
            if (slotPdoIncrement != String.Empty)
            {
                // Assigning through the public setter fills the private nullable field, so a slot
                // value overrides the list value.
                result.SlotPdoIncrement = EcXmlUtility.ParseHexInt(slotPdoIncrement, serInfo, slotEntryNode);
                if (result.SlotPdoIncrement == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.SlotPdoIncrement (Attribute)");
                }
            }

            String slotGroupPdoIncrement = slotEntryNode.GetAttribute("SlotGroupPdoIncrement", "");
            if (slotGroupPdoIncrement != String.Empty)
            {
                result.SlotGroupPdoIncrement = EcXmlUtility.ParseHexInt(slotGroupPdoIncrement, serInfo, slotEntryNode);
                if (result.SlotGroupPdoIncrement == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.SlotGroupPdoIncrement (Attribute)");
                }
            }

            String slotIndexIncrement = slotEntryNode.GetAttribute("SlotIndexIncrement", "");
            if (slotIndexIncrement != String.Empty)
            {
                result.SlotIndexIncrement = EcXmlUtility.ParseHexInt(slotIndexIncrement, serInfo, slotEntryNode);
                if (result.SlotIndexIncrement == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.SlotIndexIncrement (Attribute)");
                }
            }

            String slotgroupIndexIncrement = slotEntryNode.GetAttribute("SlotGroupIndexIncrement", "");
            if (slotgroupIndexIncrement != String.Empty)
            {
                result.SlotGroupIndexIncrement = EcXmlUtility.ParseHexInt(slotgroupIndexIncrement, serInfo, slotEntryNode);
                if (result.SlotGroupIndexIncrement == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.SlotGroupIndexIncrement (Attribute)");
                }
            }
            
            String treeviewType = slotEntryNode.GetAttribute("Treeview", "");
            if (treeviewType != String.Empty)
            {
                // Parse is an extension call on the current value; only its string argument
                // affects the result.
                result.TreeviewType = result.TreeviewType.Parse(treeviewType);
            }
            // Read the name node.
            XPathNavigator nameNode = slotEntryNode.SelectSingleNode("Name");
            if (nameNode != null)
            {
                result.Name = nameNode.Value;
            }

            // Read the ModuleIdent node.
            XPathNodeIterator moduleIdentNodeIt = slotEntryNode.Select("ModuleIdent");
            while (moduleIdentNodeIt.MoveNext())
            {
                EcInfoModuleIdent moduleIdent = EcInfoModuleIdent.DeserializeXml(serInfo, moduleIdentNodeIt.Current);
                if (moduleIdent != null)
                {
                    result.ModuleIdents.Add(moduleIdent);
                }
            }

            // Read the ModuleClass node.
            XPathNodeIterator moduleClassNodeIt = slotEntryNode.Select("ModuleClass");
            while (moduleClassNodeIt.MoveNext())
            {
                EcInfoModuleClass moduleClass = EcInfoModuleClass.DeserializeXml(serInfo, moduleClassNodeIt.Current);
                result.ModuleClasses.Add(moduleClass);
            }

            // The slot image is read from the current XML source of serInfo.
            result.ImageData16X14 = EcXmlUtility.ParseImage(serInfo, slotEntryNode, serInfo.CurrentXmlSource);

            return result;
        }

        /// <summary>
        /// Serialize as Xml.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Slot");

            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotGroup", SlotGroup);
            // MinInstances and MaxInstances are always written, in decimal, even though they were
            // read as hex.
            writer.WriteAttributeString("MinInstances", MinInstances.ToString());
            writer.WriteAttributeString("MaxInstances", MaxInstances.ToString());
            // The private fields are written, so inherited slot list values are not copied into
            // each slot.
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotPdoIncrement", _slotPdoIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotGroupPdoIncrement", _slotGroupPdoIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotIndexIncrement", _slotIndexIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotGroupIndexIncrement", _slotGroupIndexIncrement);
            // ESlotgroup is the default, so it is left out and restores to the same value on
            // reading.
            if (TreeviewType != EcTreeviewType.ESlotgroup)
            {
                writer.WriteAttributeString("Treeview", EcTreeviewTypeHelper.GetName(TreeviewType));
            }

            if (Name != null)
            {
                writer.WriteElementString("Name", Name);
            }

            foreach (EcInfoModuleIdent moduleIdent in ModuleIdents)
            {
                moduleIdent.SerializeToXml(writer);
            }
            foreach (EcInfoModuleClass moduleClass in ModuleClasses)
            {
                moduleClass.SerializeToXml(writer);
            }

            if (ImageData16X14 != null)
            {
                writer.WriteElementString("ImageData16x14", EcXmlUtility.ToHexBinary(ImageData16X14));
            }

            writer.WriteEndElement();
        }
    }
}
