/*
 * Models one Slot entry of a modular device description and converts it between XML and objects.
 * It also includes a small extension helper that maps the treeview type to and from its attribute
 * text. EcEsiInfoSlot.DeserializeXml reads the attributes, then the Name, ModuleIdent, ModuleClass
 * and image children, handing each ModuleIdent node to EcEsiInfoModuleIdent.DeserializeXml;
 * SerializeToXml writes the same parts back in the same order. Every slot keeps a reference to its
 * owning EcEsiInfoSlotList, whose PDO and index increments serve as fallbacks when the slot sets
 * none of its own. ModuleAllowed and GetDefaultModule answer placement questions from the ident
 * and class lists.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Provides static converion methods between EEsiTreeviewType and esi string.
    /// </summary>
    internal static class EcEsiTreeviewTypeHelper
    {
        /// <summary>
        /// Returns the name representation of the value for xml serialization.
        /// </summary>
        public static string GetName(this EEsiTreeviewType input)
        {
            // Any value other than the three named members yields "UNDEF", which Parse does not
            // recognise and would turn into ESlotgroup.
            switch (input)
            {
                case EEsiTreeviewType.ESlotgroup: return "SLOTGROUP";
                case EEsiTreeviewType.ESlot: return "SLOT";
                case EEsiTreeviewType.EPdo: return "PDO";
                default: return "UNDEF";
            }
        }

        /// <summary>
        /// Returns the EEsiTreeviewType object for the given string.
        /// If no mapping is found a suitable default value will be returned.
        /// </summary>
        public static EEsiTreeviewType Parse(
                this EEsiTreeviewType input, string value)
        {
            // The receiver value is never read; it only lets the method be called as an extension
            // on an existing value. Matching is exact and case-sensitive, so "slot" or any unknown
            // text falls back to ESlotgroup. SerializeToXml leaves that value out, so such input
            // is not written back.
            switch (value)
            {
                case "SLOTGROUP": return EEsiTreeviewType.ESlotgroup;
                case "SLOT": return EEsiTreeviewType.ESlot;
                case "PDO": return EEsiTreeviewType.EPdo;
                default: return EEsiTreeviewType.ESlotgroup;
            }
        }
    }

    /// <summary>
    /// A slot can be instantiated several times. MinInstances and MaxInstances bound the count, and
    /// EcEsiInfoSlotList.FindSlotByNumber numbers the instances consecutively across all slots of
    /// the list.
    /// </summary>
    public class EcEsiInfoSlot
    {
        /// <summary>
        /// Set once by the constructor and never null; the four increment getters below read their
        /// fallback values from it.
        /// </summary>
        public EcEsiInfoSlotList SlotList { get; private set; }
         
        public EcEsiText Name { get; set; }
        public List<EcEsiInfoModuleIdent> ModuleIdents { get; set; }
        public List<EcEsiInfoModuleClass> ModuleClasses { get; set; }
        public Byte[] ImageData16X14 { get; set; }

        /// <summary>
        /// SlotGroup is the logical segmentation unit containing the slots
        /// </summary>
        public UInt32 SlotGroup { get; set; }

        public UInt32 MinInstances { get; set; }
        public UInt32 MaxInstances { get; set; }

        /// <summary>
        /// Null means the slot did not set this increment, and the getter then returns the list's
        /// value. SerializeToXml writes the field rather than the property, so an inherited value
        /// is not copied into the slot's own attribute. For example, with SlotIndexIncrement set on
        /// neither the slot nor the list, the property reads 16 but no attribute is written.
        /// </summary>
        private UInt32? _slotPdoIncrement;
        public UInt32 SlotPdoIncrement 
        {
            get { return _slotPdoIncrement.HasValue
                                ? _slotPdoIncrement.Value : SlotList.SlotPdoIncrement; }
            set { _slotPdoIncrement = value; }
        }

        /// <summary>
        /// This field and the two below follow the same scheme as _slotPdoIncrement, each falling
        /// back to the list property of the same name.
        /// </summary>
        private UInt32? _slotGroupPdoIncrement;
        public UInt32 SlotGroupPdoIncrement
        {
            get { return _slotGroupPdoIncrement.HasValue
                                ? _slotGroupPdoIncrement.Value : SlotList.SlotGroupPdoIncrement; }
            set { _slotGroupPdoIncrement = value; }
        }

        private UInt32? _slotIndexIncrement;
        public UInt32 SlotIndexIncrement
        {
            get { return _slotIndexIncrement.HasValue
                                ? _slotIndexIncrement.Value : SlotList.SlotIndexIncrement; }
            set { _slotIndexIncrement = value; }
        }

        private UInt32? _slotGroupIndexIncrement;
        public UInt32 SlotGroupIndexIncrement
        {
            get { return _slotGroupIndexIncrement.HasValue
                                ? _slotGroupIndexIncrement.Value : SlotList.SlotGroupIndexIncrement; }
            set { _slotGroupIndexIncrement = value; }
        }

        public EEsiTreeviewType TreeviewType { get; set; }

        public EcEsiInfoSlot(EcEsiInfoSlotList slotList)
        {
            // AssertArgument returns true when its condition fails; here that case throws instead
            // of returning, because a slot cannot resolve its increments without a list.
            if (Logger.InternalError.AssertArgument(slotList != null, "EcEsiInfoSlot: slotList is null."))
                throw new ArgumentNullException("slotList");
            SlotList = slotList;
            // Both lists start empty rather than null, so ModuleAllowed, GetDefaultModule and
            // SerializeToXml can read Count and iterate without null checks.
            ModuleIdents = new List<EcEsiInfoModuleIdent>();
            ModuleClasses = new List<EcEsiInfoModuleClass>();
        }

        public override string ToString()
        {
            // Uses the Name text stored for language 1033, or a fixed placeholder when the slot
            // has no Name.
            return (Name != null) ? Name.Get(1033) : "<Slot>";
        }

        /// <summary>
        /// Decides whether a module type may be placed in this slot. Example: a slot with
        /// ModuleClasses {A} and no ModuleIdents rejects a module of class B and accepts one of
        /// class A. It also accepts a module whose class is null or empty, because the class test
        /// is skipped then.
        /// </summary>
        public bool ModuleAllowed(EcEsiInfoModuleType moduleType)
        {
            // No restrictions on modulid classes and ident
            if (ModuleIdents.Count == 0 && ModuleClasses.Count == 0) return true;

            // module class list doesnt match module class of module
            if (!string.IsNullOrEmpty(moduleType.ModuleClass) && ModuleClasses.Count > 0 
                    && ModuleClasses.FirstOrDefault(moduleClass => moduleClass.Class == moduleType.ModuleClass) == null)
                return false;

            // Reached when the class check passed or was skipped. When idents are listed, the
            // module's ident must equal one of them; otherwise any ident is allowed. So a slot
            // with idents {0x10, 0x20} accepts 0x20 and rejects 0x30.
            return ModuleIdents.Count > 0
                            ? ModuleIdents.FirstOrDefault(moduleIdent => moduleIdent.Ident == moduleType.ModuleIdent) != null
                            : true;
        }

        /// <summary>
        /// Return ModuleIdent marked as Default module for the slot
        /// If no default is found NULL will be returned
        /// </summary>
        /// <returns>returns ModuleIdent marked as Default if found, else null</returns>
        public EcEsiInfoModuleIdent GetDefaultModule()
        {
            // Returns the first ident flagged Default in list order, so when several are flagged,
            // the one read earlier from the XML wins.
            foreach (EcEsiInfoModuleIdent ident in ModuleIdents)
            {
                if (ident.Default)
                    return ident;
            }
            return null;
        }

        /// <summary>
        /// Returns null only when an argument is null. Malformed attributes are reported through
        /// serInfo, and a slot is still returned.
        /// </summary>
        public static EcEsiInfoSlot DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator slotEntryNode, EcEsiInfoSlotList slotList)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoSlot.DeserializeXml: serInfo is null."))
                return null;
            if (Logger.InternalError.AssertArgument(slotEntryNode != null, "EcInfoSlot.DeserializeXml: slotEntryNode is null."))
                return null;
            if (Logger.InternalError.AssertArgument(slotList != null, "EcInfoSlot.DeserializeXml: slotList is null."))
                return null;


            // The constructor ties the slot to slotList before any attribute is read, so the
            // increment properties already resolve against the list's values.
            EcEsiInfoSlot result = new EcEsiInfoSlot(slotList);

            // load optional attributes
            string slotGroupAttr = slotEntryNode.GetAttribute("SlotGroup", "");
            if (slotGroupAttr != String.Empty)
            {
                result.SlotGroup = EcXmlUtility.ParseHexInt(slotGroupAttr, serInfo, slotEntryNode);
                // A result of UInt32.MaxValue from ParseHexInt is treated as a failed parse. The
                // error is reported, but the value stays assigned and reading continues with the
                // next attribute; the same pattern repeats for every numeric attribute below.
                if (result.SlotGroup == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.SlotGroup (Attribute)");
                }
            }

            string minInstAttr = slotEntryNode.GetAttribute("MinInstances", "");
            if (minInstAttr != String.Empty)
            {
                result.MinInstances = EcXmlUtility.ParseHexInt(minInstAttr, serInfo, slotEntryNode);
                if (result.MinInstances == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.MinInstances (Attribute)");
                }
            }

            string maxInstAttr = slotEntryNode.GetAttribute("MaxInstances", "");
            if (maxInstAttr != String.Empty)
            {
                result.MaxInstances = EcXmlUtility.ParseHexInt(maxInstAttr, serInfo, slotEntryNode);
                if (result.MaxInstances == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.MaxInstances (Attribute)");
                }
            }

            string slotPdoIncrement = slotEntryNode.GetAttribute("SlotPdoIncrement", "");
            if (slotPdoIncrement != String.Empty)
            {
                // Assigning through the property fills the slot's own backing field. A parsed
                // increment therefore overrides the list fallback and is written back on
                // serialisation, even when it equals the list's value.
                result.SlotPdoIncrement = EcXmlUtility.ParseHexInt(slotPdoIncrement, serInfo, slotEntryNode);
                if (result.SlotPdoIncrement == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.SlotPdoIncrement (Attribute)");
                }
            }

            string slotGroupPdoIncrement = slotEntryNode.GetAttribute("SlotGroupPdoIncrement", "");
            if (slotGroupPdoIncrement != String.Empty)
            {
                result.SlotGroupPdoIncrement
                        = EcXmlUtility.ParseHexInt(slotGroupPdoIncrement, serInfo, slotEntryNode);
                if (result.SlotGroupPdoIncrement == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.SlotGroupPdoIncrement (Attribute)");
                }
            }

            string slotIndexIncrement = slotEntryNode.GetAttribute("SlotIndexIncrement", "");
            if (slotIndexIncrement != String.Empty)
            {
                result.SlotIndexIncrement
                        = EcXmlUtility.ParseHexInt(slotIndexIncrement, serInfo, slotEntryNode);
                if (result.SlotIndexIncrement == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.SlotIndexIncrement (Attribute)");
                }
            }

            string slotGroupIndexIncrement = slotEntryNode.GetAttribute("SlotGroupIndexIncrement", "");
            if (slotGroupIndexIncrement != String.Empty)
            {
                result.SlotGroupIndexIncrement
                        = EcXmlUtility.ParseHexInt(slotGroupIndexIncrement, serInfo, slotEntryNode);
                if (result.SlotGroupIndexIncrement == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotEntryNode, "Slots.SlotGroupIndexIncrement (Attribute)");
                }
            }

            var treeview = slotEntryNode.GetAttribute("Treeview", "");
            if (treeview != string.Empty)
            {
                // Unrecognised Treeview text becomes ESlotgroup; without the attribute,
                // TreeviewType keeps its default value.
                result.TreeviewType = result.TreeviewType.Parse(treeview);
            }

            // load children
            result.Name = EcXmlUtility.ParseMultiLangText(slotEntryNode, "Name");

            // ModuleIdents
            XPathNodeIterator modIdentNodeIt = slotEntryNode.Select("ModuleIdent");
            while (modIdentNodeIt.MoveNext())
            {
                System.Diagnostics.Debug.Assert(modIdentNodeIt.Current != null, "modIdentNodeIt.Current != null");
                // A ModuleIdent whose content cannot be parsed gets an error reported by
                // EcEsiInfoModuleIdent.DeserializeXml and comes back null. Such an entry is left
                // out of the list instead of aborting the slot.
                var modIdent = EcEsiInfoModuleIdent.DeserializeXml(serInfo, modIdentNodeIt.Current);

                if (modIdent != null)
                    result.ModuleIdents.Add(modIdent);
            }

            //ModuleClasses
            XPathNodeIterator modClassesNodeIt = slotEntryNode.Select("ModuleClass");
            while (modClassesNodeIt.MoveNext())
            {
                var modClass = EcEsiInfoModuleClass.DeserializeXml(serInfo, modClassesNodeIt.Current);
                result.ModuleClasses.Add(modClass);
            }

            // SerializeToXml writes the image element only when this property is not null.
            result.ImageData16X14 = EcXmlUtility.ParseImage(serInfo, slotEntryNode, serInfo.CurrentXmlSource);

            return result;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "EcInfoSlot.SerializeToXml: writer is null."))
                return;

            // All attributes are written before any child element, because XmlWriter accepts
            // attributes only before element content.
            writer.WriteStartElement("Slot");

            // write attributes
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotGroup", SlotGroup);
            // MinInstances and MaxInstances are always written, even when zero, unlike the
            // optional attributes around them.
            writer.WriteAttributeString("MinInstances", MinInstances.ToString());
            writer.WriteAttributeString("MaxInstances", MaxInstances.ToString());

            // Backing fields, not properties, are passed, so only increments the slot set itself
            // are written. Inherited list values stay on the Slots element.
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotPdoIncrement", _slotPdoIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotGroupPdoIncrement", _slotGroupPdoIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotIndexIncrement", _slotIndexIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotGroupIndexIncrement", _slotGroupIndexIncrement);

            // ESlotgroup is not written; reading back a slot without the attribute leaves
            // TreeviewType at its default.
            if (TreeviewType != EEsiTreeviewType.ESlotgroup)
            {
                writer.WriteAttributeString("Treeview", TreeviewType.GetName());
            }

            // write children
            EcXmlUtility.WriteMultiLangText(writer, "Name", Name);

            // Child order matches the read order: Name, then ModuleIdent elements, then
            // ModuleClass elements, then the image.
            foreach (var ident in ModuleIdents)
            {
                ident.SerializeToXml(writer);
            }

            foreach (var moduleClass in ModuleClasses)
            {
                moduleClass.SerializeToXml(writer);
            }

            if (ImageData16X14 != null)
            {
                // The element name uses a lowercase x here, and the bytes are written as hex text.
                writer.WriteElementString(
                    "ImageData16x14",
                    EcXmlUtility.ToHexBinary(ImageData16X14));
            }

            writer.WriteEndElement();
        }
    }
}
