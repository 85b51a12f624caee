/*
 * Reads and writes the sync manager (Sm) and sync unit (Su) entries of an ESI slave description.
 * Each DeserializeXml walks an XPath node iterator and builds one object per node from its
 * attributes and element text. It reports bad attribute values through EcXmlUtility.ReportEsiError
 * and returns the list in document order. The matching SerializeToXml writes each object back as
 * an element in list order. A sync unit keeps a reference to its owning slave and takes its cyclic
 * task index from its position in that slave's SyncUnits list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using EcEniEngine.Xml;


////////////////////////////////////////////////////////////////////////////////
// EcEsiSyncManager_Element_t                                                 //
////////////////////////////////////////////////////////////////////////////////

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Nullable properties stay null when their attribute is absent, so a missing attribute can be
    /// told apart from an explicit value. StartAddress, ControlByte and OpOnly default to zero or
    /// false instead.
    /// </summary>
    public class EcEsiInfoSyncManager
    {
        public EcEsiSyncManagerType Type { get; set; }
        public uint? MinSize { get; set; }         // 2.1.0 [hex Byte]
        public uint? MaxSize { get; set; }         // 2.1.0 [hex Byte]
        public uint? DefaultSize { get; set; }     // 2.1.0 [hex Byte]
        public uint StartAddress { get; set; }     // 2.1.0 [hex UInt16]
        public Byte ControlByte { get; set; }      // 2.1.0 [hex Byte]
        public bool? Enable { get; set; }
        public bool? Virtual { get; set; }         // 2.13.0
        public bool OpOnly { get; set; }           // 6.3.0

        /// <summary>
        /// Returns the index of the first entry of the given type, or -1 for a null list or no
        /// match. Null entries are skipped but still counted, so searching [MBoxOut, null, Outputs]
        /// for EOutputs gives 2.
        /// </summary>
        public static int LookupFirstOf(List<EcEsiInfoSyncManager> smList, EcEsiSyncManagerType type) 
        {
            if (smList == null)
                return -1;

            int idx = 0;
            foreach (EcEsiInfoSyncManager sm in smList)
            {
                if (sm != null && (sm.Type == type))
                    return idx;
                idx++;
            }
            return -1;
        }

        public override string ToString()
        {
            // An unset Enable prints as nothing, e.g. "EOutputs, En ".
            return Type.ToString() + ", En " + Enable.ToString();
        }


        ///////////////////////////////////////////////////////////////////////////
        // XML handling                                                          //
        ///////////////////////////////////////////////////////////////////////////
        
        internal static List<EcEsiInfoSyncManager> DeserializeXml(EcEsiSerializationInfo serInfo, XPathNodeIterator smNodeIt)
        {
            // An empty list, not null, is returned when there is no iterator.
            List<EcEsiInfoSyncManager> newSmList = new List<EcEsiInfoSyncManager>();
            if (smNodeIt == null) return newSmList;

            while (smNodeIt.MoveNext())
            {
                Debug.Assert(smNodeIt.Current != null, "smNodeIt.Current != null");
 
                EcEsiInfoSyncManager newSm = new EcEsiInfoSyncManager();

                // Deserialize Attributes
                string minSizeStr = smNodeIt.Current.GetAttribute("MinSize", "");
                // An empty or absent attribute leaves the property null.
                if (minSizeStr != string.Empty)
                {
                    newSm.MinSize = EcXmlUtility.ParseHexInt(minSizeStr, serInfo, smNodeIt.Current);
                    // uint.MaxValue is ParseHexInt's failure marker. It is kept in the property
                    // and reported, and a size written as 0xFFFFFFFF is reported the same way.
                    if (newSm.MinSize == uint.MaxValue)         // Int Parse Error
                        EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.MinSize (Attribute)");
                }

                string maxSizeStr = smNodeIt.Current.GetAttribute("MaxSize", "");
                if (maxSizeStr != string.Empty)
                {
                    newSm.MaxSize = EcXmlUtility.ParseHexInt(maxSizeStr, serInfo, smNodeIt.Current);
                    if (newSm.MaxSize == uint.MaxValue)         // Int Parse Error
                        EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.MaxSize (Attribute)");
                }
                
                string defSizeStr = smNodeIt.Current.GetAttribute("DefaultSize", "");
                if (defSizeStr != string.Empty)
                {
                    newSm.DefaultSize = EcXmlUtility.ParseHexInt(defSizeStr, serInfo, smNodeIt.Current);
                    if (newSm.DefaultSize == uint.MaxValue)     // Int Parse Error
                        EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.DefaultSize (Attribute)");
                }

                string startAddrStr = smNodeIt.Current.GetAttribute("StartAddress", "");
                // The assertion acts only in debug builds, so in release an absent StartAddress
                // still reaches ParseHexInt.
                Debug.Assert(startAddrStr != string.Empty);
                newSm.StartAddress = EcXmlUtility.ParseHexInt(startAddrStr, serInfo, smNodeIt.Current);
                if (newSm.StartAddress == uint.MaxValue)         // Int Parse Error
                    EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.StartAddress (Attribute)");
                
                string controlByteStr = smNodeIt.Current.GetAttribute("ControlByte", "");
                if (controlByteStr != string.Empty)
                {
                    uint ctrlByte = EcXmlUtility.ParseHexInt(controlByteStr, serInfo, smNodeIt.Current);
                    // A failed value leaves ControlByte at zero. Otherwise the cast keeps only the
                    // low eight bits, so 0x164 would be stored as 0x64.
                    if (ctrlByte == uint.MaxValue)         // Int Parse Error
                        EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.ControlByte (Attribute)");
                    else
                        newSm.ControlByte = (Byte)ctrlByte;
                }

                string enableStr = smNodeIt.Current.GetAttribute("Enable", "");
                if (enableStr != string.Empty)
                {
                    uint enable = EcXmlUtility.ParseHexInt(enableStr, serInfo, smNodeIt.Current);
                    // The text is parsed as hex and only 0 or 1 is accepted. A value of 2 or a
                    // failed parse is reported, and Enable stays null.
                    if (enable == uint.MaxValue || (enable != 0 && enable != 1))
                        EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.Enable (Attribute)");
                    else
                        newSm.Enable = (enable == 1);
                }

                string virtualStr = smNodeIt.Current.GetAttribute("Virtual", "");
                if (virtualStr != string.Empty)
                {
                    // Virtual and OpOnly go through ParseBoolean, not the hex 0/1 check used for
                    // Enable.
                    newSm.Virtual = EcXmlUtility.ParseBoolean(serInfo, virtualStr);
                }

                string opOnlyStr = smNodeIt.Current.GetAttribute("OpOnly", "");
                if (opOnlyStr != string.Empty)
                {
                    newSm.OpOnly = EcXmlUtility.ParseBoolean(serInfo, opOnlyStr);
                }

                // Get Mgmt-Type
                switch (smNodeIt.Current.Value)
                {
                    // The element text is matched case-sensitively, so "Mboxout" or any other text
                    // becomes EUndefined rather than an error.
                    case "MBoxOut": newSm.Type = EcEsiSyncManagerType.EMboxOut; break;
                    case "MBoxIn":  newSm.Type = EcEsiSyncManagerType.EMboxIn; break;
                    case "Outputs": newSm.Type = EcEsiSyncManagerType.EOutputs; break;
                    case "Inputs":  newSm.Type = EcEsiSyncManagerType.EInputs; break;
                    default:        newSm.Type = EcEsiSyncManagerType.EUndefined; break;
                }

                // Return
                newSmList.Add(newSm);
            }
            return newSmList;
        }

        /// <summary>
        /// Writes one Sm element per entry in list order, matching the order DeserializeXml
        /// returns.
        /// </summary>
        internal static void SerializeToXml(XmlWriter writer, List<EcEsiInfoSyncManager> smList)
        {
            foreach(EcEsiInfoSyncManager sm in smList)
            {
                sm.SerializeToXml(writer);
            }
        }

        internal void SerializeToXml(XmlWriter writer)
        {
            // Sync Manager
            writer.WriteStartElement("Sm");

            EcXmlUtility.WriteOptionalIntAttr(writer, "MinSize", MinSize);
            EcXmlUtility.WriteOptionalIntAttr(writer, "MaxSize", MaxSize);
            EcXmlUtility.WriteOptionalIntAttr(writer, "DefaultSize", DefaultSize);
            EcXmlUtility.WriteOptionalHexAttr(writer, "StartAddress", StartAddress);
            EcXmlUtility.WriteOptionalHexAttr(writer, "ControlByte", ControlByte);

            // Enable is an optional attribute and is only written when it has been set explicitly
            if (Enable != null) writer.WriteAttributeString("Enable", (Enable.Value ? "1" : "0"));

            EcXmlUtility.WriteOptionalBoolAttr(writer, "Virtual", Virtual);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "OpOnly", OpOnly);

            // Element String
            string elemStr = "Undefined";
            // EUndefined and any unlisted type fall back to "Undefined", which DeserializeXml
            // reads back as EUndefined through its default case.
            switch (Type)
            {
                case EcEsiSyncManagerType.EMboxOut: elemStr = "MBoxOut"; break;
                case EcEsiSyncManagerType.EMboxIn:  elemStr = "MBoxIn"; break;
                case EcEsiSyncManagerType.EOutputs: elemStr = "Outputs"; break;
                case EcEsiSyncManagerType.EInputs:  elemStr = "Inputs"; break;
            }
            // The type is written as element text after all attributes, because XmlWriter accepts
            // attributes only before content.
            writer.WriteValue(elemStr);

            // Close
            writer.WriteEndElement();
        }
    }



    ////////////////////////////////////////////////////////////////////////////////
    // EcEsiSU_Element_t                                                          //
    ////////////////////////////////////////////////////////////////////////////////

    public class EcEsiInfoSyncUnit
    {
        /// <summary>
        /// Set once at construction, and never null because the constructor throws for a null
        /// slave.
        /// </summary>
        internal EcEsiInfoSlave InformationSlave { get; private set; }
        
        public bool? SeparateSu { get; set; }
        public bool? SeparateFrame { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// Computed on every read by searching the slave's SyncUnits list. A unit not yet in that
        /// list gets -1 from IndexOf, which the cast turns into 4294967295.
        /// </summary>
        public uint CyclicTaskIdx 
        { 
            get 
            { 
                return (uint) InformationSlave.SyncUnits.IndexOf(this); 
            } 
        }

        internal EcEsiInfoSyncUnit(EcEsiInfoSlave slave)
        {
            // Throws ArgumentNullException when AssertArgument returns true for the null check.
            if(DraneZa.Logger.InternalError.AssertArgument(
                slave != null,
                "EcEsiInfoSyncUnit: slave is null!")) 
                throw new ArgumentNullException("slave");

            InformationSlave = slave;
        }

        public override string ToString()
        {
            return Content + " (CyclicTask " + CyclicTaskIdx.ToString() + ")";
        }


        ///////////////////////////////////////////////////////////////////////////
        // XML handling                                                          //
        ///////////////////////////////////////////////////////////////////////////
        
        internal static List<EcEsiInfoSyncUnit> DeserializeXml(EcEsiSerializationInfo serInfo, XPathNodeIterator suNodeIt, EcEsiInfoSlave slave)
        {
            // Every returned unit points at the given slave, but its CyclicTaskIdx reflects this
            // order only once the units sit in that slave's SyncUnits list.
            List<EcEsiInfoSyncUnit> newSuList = new List<EcEsiInfoSyncUnit>();

            if (suNodeIt != null)
            {
                while (suNodeIt.MoveNext())
                {
                    Debug.Assert(suNodeIt.Current != null, "suNodeIt.Current != null");
                 
                    // Create new EcEsiInfoSyncUnit object
                    EcEsiInfoSyncUnit newSu = new EcEsiInfoSyncUnit(slave);
                    
                    // Missing attributes leave SeparateSu and SeparateFrame null.
                    string sepSuStr = suNodeIt.Current.GetAttribute("SeparateSu", "");
                    if (sepSuStr != string.Empty)
                    {
                        newSu.SeparateSu = EcXmlUtility.ParseBoolean(serInfo, sepSuStr);
                    }

                    string sepFrameStr = suNodeIt.Current.GetAttribute("SeparateFrame", "");
                    if (sepFrameStr != string.Empty)
                    {
                        newSu.SeparateFrame = EcXmlUtility.ParseBoolean(serInfo, sepFrameStr);
                    }

                    // The element text is stored as is, without trimming or validation.
                    newSu.Content = suNodeIt.Current.Value;
                    newSuList.Add(newSu);
                }
            }
            return newSuList;
        }

        /// <summary>
        /// Units are written in list order. That order is also what CyclicTaskIdx reads when the
        /// list is the slave's SyncUnits.
        /// </summary>
        internal static void SerializeToXml(XmlWriter writer, List<EcEsiInfoSyncUnit> suList)
        {
            // SeyncUnit
            foreach(EcEsiInfoSyncUnit su in suList)
            {
                su.SerializeToXml(writer);
            }
        }
        internal void SerializeToXml(XmlWriter writer)
        {
            // Sync Units
            writer.WriteStartElement("Su");

            EcXmlUtility.WriteOptionalBoolAttr(writer, "SeparateSu", SeparateSu);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "SeparateFrame", SeparateFrame);
            
            // A null Content produces an empty Su element that carries only the optional
            // attributes.
            if (Content != null) writer.WriteValue(Content);
            
            // Close
            writer.WriteEndElement();
        }
    }
}
