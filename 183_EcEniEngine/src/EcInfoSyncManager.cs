/*
 * Holds the attributes of one Sm element from device description XML, and converts lists of these
 * between XPath nodes and XmlWriter output. DeserializeXml reads each Sm node's numeric attributes
 * with ParseHexInt and reports a uint.MaxValue result as an ESI error. It takes the SyncManager
 * type from the element text. SerializeToXml writes the same attributes back, followed by that
 * text. LookupFirstOf gives the list position of the first entry of a given type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine
{
    internal class EcInfoSyncManager
    {
        /// <summary>
        /// Type of the SyncManager
        /// </summary>
        public EcSyncManagerType Type { get; set; }

        /// <summary>
        /// Tag: Sm, Attr: MinSize
        /// </summary>
        public uint? MinSize { get; set; }

        /// <summary>
        /// Tag: Sm, Attr: MaxSize
        /// </summary>
        public uint? MaxSize { get; set; }

        /// <summary>
        /// Tag: Sm, Attr: DefaultSize
        /// </summary>
        public uint? DefaultSize { get; set; }

        /// <summary>
        /// Tag: Sm, Attr: StartAddress
        /// </summary>
        public uint StartAddress { get; set; }

        /// <summary>
        /// Tag: Sm, Attr: ControlByte
        /// </summary>
        public byte ControlByte { get; set; }

        /// <summary>
        /// Tag: Sm, Attr: Enable
        /// </summary>
        public bool? Enable { get; set; }

        /// <summary>
        /// Tag: Sm, Attr: Virtual
        /// </summary>
        public bool? Virtual { get; set; }

        /// <summary>
        /// Tag: Sm, Attr: OpOnly
        /// </summary>
        public bool OpOnly { get; set; }

        /// <summary>
        /// Finds the first Information.SyncManager of a specified sync manager type in a list.
        /// </summary>
        /// <param name="smList">In parameter, list of SyncManager Information</param>
        /// <param name="type">Type of the SyncManager to search for</param>
        /// <returns>List index of the first SyncManager of the specified Type</returns>
        public static int LookupFirstOf(List<EcInfoSyncManager> smList, EcSyncManagerType type)
        {
            // A null list and a list with no match both give -1.
            if (smList == null)
            {
                return -1;
            }

            int smCounter = 0;

            foreach (EcInfoSyncManager sm in smList)
            {
                if (sm != null && sm.Type == type)
                {
                    return smCounter;
                }

                // The counter also advances past null entries, so the result is the position in
                // the original list. For example, in [Outputs, null, Inputs] a search for Inputs
                // returns 2.
                smCounter++;
            }

            return -1;
        }

        /// <summary>
        /// Returns a string that represents the current object
        /// </summary>
        public override string ToString()
        {
            // Gives the enum name followed by Enable, for example EInputs, En True; a null Enable
            // leaves nothing after En.
            return Type + ", En " + Enable;
        }

        /// <summary>
        /// Builds one EcInfoSyncManager for each Sm node the iterator yields; a null iterator gives
        /// an empty list rather than null.
        /// </summary>
        internal static List<EcInfoSyncManager> DeserializeXml(EcSerializationInfo serInfo, XPathNodeIterator smNodeIt)
        {
            List<EcInfoSyncManager> smList = new List<EcInfoSyncManager>();

            if (smNodeIt == null)
            {
                return smList;
            }

            // MoveNext has to run before Current is read. Each pass advances the caller's
            // iterator, so this call consumes it.
            while (smNodeIt.MoveNext())
            {
                EcInfoSyncManager sm = new EcInfoSyncManager();
                // Optional attributes are parsed only when present; otherwise the nullable members
                // stay null.
                string minSizeStr = smNodeIt.Current.GetAttribute("MinSize", "");
                if (minSizeStr != string.Empty)
                {
                    sm.MinSize = EcXmlUtility.ParseHexInt(minSizeStr, serInfo, smNodeIt.Current);
                    // A uint.MaxValue result from ParseHexInt is reported as an ESI error that
                    // names the attribute.
                    if (sm.MinSize == uint.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.MinSize (Attribute)");
                    }
                }

                string maxSizeStr = smNodeIt.Current.GetAttribute("MaxSize", "");
                if (maxSizeStr != string.Empty)
                {
                    sm.MaxSize = EcXmlUtility.ParseHexInt(maxSizeStr, serInfo, smNodeIt.Current);
                    if (sm.MaxSize == uint.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.MaxSize (Attribute)");
                    }
                }

                string defaultSizeStr = smNodeIt.Current.GetAttribute("DefaultSize", "");
                if (defaultSizeStr != string.Empty)
                {
                    sm.DefaultSize = EcXmlUtility.ParseHexInt(defaultSizeStr, serInfo, smNodeIt.Current);
                    if (sm.DefaultSize == uint.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.DefaultSize (Attribute)");
                    }
                }

                // Unlike the size attributes, StartAddress has no presence check, so it is parsed
                // on every node.
                string startAddressStr = smNodeIt.Current.GetAttribute("StartAddress", "");
                sm.StartAddress = EcXmlUtility.ParseHexInt(startAddressStr, serInfo, smNodeIt.Current);
                if (sm.StartAddress == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.StartAddress (Attribute)");
                }

                string controlStr = smNodeIt.Current.GetAttribute("ControlByte", "");
                if (controlStr != string.Empty)
                {
                    // ControlByte is assigned only after a valid parse, and the cast keeps the low
                    // 8 bits: a parsed 356 would be stored as 100.
                    uint control = EcXmlUtility.ParseHexInt(controlStr, serInfo, smNodeIt.Current);
                    if (control == uint.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.ControlByte (Attribute)");
                    }
                    else
                    {
                        sm.ControlByte = (byte)control;
                    }
                }

                string smEnableStr = smNodeIt.Current.GetAttribute("Enable", "");
                if (smEnableStr != string.Empty)
                {
                    uint enable = EcXmlUtility.ParseHexInt(smEnableStr, serInfo, smNodeIt.Current);
                    // Enable accepts only 0 or 1. Any other number, such as 2, is reported and
                    // leaves Enable null.
                    if (enable == uint.MaxValue || (enable != 0 && enable != 1))
                    {
                        EcXmlUtility.ReportEsiError(serInfo, smNodeIt.Current, "Sm.Enable (Attribute)");
                    }
                    else
                    {
                        sm.Enable = enable == 1;
                    }
                }

                string virtStr = smNodeIt.Current.GetAttribute("Virtual", "");
                if (virtStr != string.Empty)
                {
                    sm.Virtual = EcXmlUtility.ParseBoolean(serInfo, virtStr);
                }

                string opOnlyStr = smNodeIt.Current.GetAttribute("OpOnly", "");
                if (opOnlyStr != string.Empty)
                {
                    sm.OpOnly = EcXmlUtility.ParseBoolean(serInfo, opOnlyStr);
                }

                // The element text selects the type by exact match. Unknown text reaches continue,
                // which skips the Add, so that node is dropped after its attributes were parsed
                // and the list can be shorter than the node count.
                switch (smNodeIt.Current.Value)
                {
                    case "MBoxOut": sm.Type = EcSyncManagerType.EMboxOut; break;
                    case "MBoxIn": sm.Type = EcSyncManagerType.EMboxIn; break;
                    case "Outputs": sm.Type = EcSyncManagerType.EOutputs; break;
                    case "Inputs": sm.Type = EcSyncManagerType.EInputs; break;
                    case "Undefined":
                        sm.Type = EcSyncManagerType.EUndefined;
                        break;
                    default:
                        continue;
                }

                smList.Add(sm);
            }

            return smList;
        }

        /// <summary>
        /// Writes the list in order, one Sm element per entry.
        /// </summary>
        internal static void SerializeToXml(XmlWriter writer, List<EcInfoSyncManager> smList)
        {
            foreach (EcInfoSyncManager sm in smList)
            {
                sm.SerializeToXml(writer);
            }
        }

        /// <summary>
        /// Attributes are all written before the type text, because XmlWriter does not accept
        /// attributes after element content.
        /// </summary>
        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Sm");

            EcXmlUtility.WriteOptionalIntAttr(writer, "MinSize", MinSize);
            EcXmlUtility.WriteOptionalIntAttr(writer, "MaxSize", MaxSize);
            EcXmlUtility.WriteOptionalIntAttr(writer, "DefaultSize", DefaultSize);
            EcXmlUtility.WriteOptionalIntAttr(writer, "StartAddress", StartAddress);
            // ControlByte is written with the hex helper, while the sizes and the start address go
            // through the int helper.
            EcXmlUtility.WriteOptionalHexAttr(writer, "ControlByte", ControlByte);

            if (Enable != null)
            {
                // Enable is written as 1 or 0, the only values DeserializeXml accepts when reading
                // it back.
                writer.WriteAttributeString("Enable", Enable.Value ? "1" : "0");
            }

            EcXmlUtility.WriteOptionalBoolAttr(writer, "Virtual", Virtual);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "OpOnly", OpOnly);

            // Any type without a case, EUndefined included, is written as Undefined, which
            // DeserializeXml maps back to EUndefined.
            string type = "Undefined";
            switch (Type)
            {
                case EcSyncManagerType.EMboxOut: type = "MBoxOut"; break;
                case EcSyncManagerType.EMboxIn: type = "MBoxIn"; break;
                case EcSyncManagerType.EOutputs: type = "Outputs"; break;
                case EcSyncManagerType.EInputs: type = "Inputs"; break;
            }

            writer.WriteValue(type);

            writer.WriteEndElement();
        }
    }
}
