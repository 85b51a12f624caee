using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine {
    /// <summary>
    /// Summary describing the allowed Fmmu usage.<a name="ref_info_eeprom_fmmu"/><a name="ref_cat_fmmu_type"/>
    /// "Fmmu" with text \ref cat_fmmu_type "FmmuType"
    /// </summary>
    internal class EcInfoFmmu {
        /// <summary>
        /// FMMU assignment
        /// </summary>
        public EcFmmuType Type { get; set; }
        
        /// <summary>
        /// Omitted if FMMU has no matching SyncManager
        /// </summary>
        public Nullable<UInt32> Sm { get; set; }

        /// <summary>
        /// Omitted if SyncManager is declared Fixed
        /// </summary>
        public Nullable<UInt32> Su { get; set; }

        /// <summary>
        /// Lookup to find the first occurence of type in the Fmmu list
        /// </summary>
        /// <param name="fmmuList">EcInfoFmmu list</param>
        /// <param name="type">type to find</param>
        /// <returns>first occurence of the provided type in the list</returns>
        public static int LookupFirstOf(List<EcInfoFmmu> fmmuList, EcFmmuType type) {
            // Returns -1 both for a null list and for no match; null entries are skipped but still
            // count toward the index.
            if (fmmuList == null) {
                return -1;
            }

            int fmmuIndex = 0;
            foreach (EcInfoFmmu fmmu in fmmuList) {
                if (fmmu != null && fmmu.Type == type) {
                    return fmmuIndex;
                }

                fmmuIndex++;
            }

            return -1;
        }

        /// <summary>
        /// Derived from the base object's ToString, EcInfoFmmu::ToString provides basic information.
        /// </summary>
        /// <returns>Summary of the current instance</returns>
        public override String ToString() {
            return Type.ToString();
        }

        /// <summary>
        /// deserializes Fmmu information from xml
        /// </summary>
        /// <param name="serInfo">serialization info</param>
        /// <param name="fmmuNodeIt">node iterator referencing Fmmu elements</param>
        /// <param name="slave">slave info-object</param>
        /// <returns>deserialized object</returns>
        internal static List<EcInfoFmmu> DeserializeXml(EcSerializationInfo serInfo, XPathNodeIterator fmmuNodeIt, EcInfoSlave slave) {
            // 'Fmmu'[]
            List<EcInfoFmmu> fmmuList = new List<EcInfoFmmu>();
            while (fmmuNodeIt.MoveNext()) {
                EcInfoFmmu fmmu = new EcInfoFmmu();

                string attrSm = fmmuNodeIt.Current.GetAttribute("Sm", "");
                if (attrSm != string.Empty) {
                    // Sm is parsed as hexadecimal and Su as decimal; on failure UInt32.MaxValue is
                    // reported and still stored.
                    fmmu.Sm = EcXmlUtility.ParseHexInt(attrSm, serInfo, fmmuNodeIt.Current);
                    if (fmmu.Sm == UInt32.MaxValue) {
                        EcXmlUtility.ReportEsiError(serInfo, fmmuNodeIt.Current, "Fmmu.Sm (Attribute)");
                    }
                }

                string attrSu = fmmuNodeIt.Current.GetAttribute("Su", "");
                if (attrSu != string.Empty) {
                    fmmu.Su = EcXmlUtility.ParseUint(attrSu, serInfo, fmmuNodeIt.Current);
                    if (fmmu.Su == UInt32.MaxValue) {
                        EcXmlUtility.ReportEsiError(serInfo, fmmuNodeIt.Current, "Fmmu.Su (Attribute)");
                    }
                }

                fmmu.Type = EcFmmuType.EUndefined;
                // 'FmmuType'.Value
                switch (fmmuNodeIt.Current.Value) {
                    case "Outputs":
                        fmmu.Type = EcFmmuType.EOutputs;
                        break;
                    case "Inputs":
                        fmmu.Type = EcFmmuType.EInputs;
                        break;
                    case "MBoxState":
                        fmmu.Type = EcFmmuType.EMboxstate;
                        break;
                    case "Undefined":
                        fmmu.Type = EcFmmuType.EUndefined;
                        break;
                    default:
                        break;
                }

                fmmuList.Add(fmmu);
            }

            return fmmuList;
        }

        /// <summary>
        /// Serializes range to xml.
        /// </summary>
        /// <param name="writer">xml writer instance</param>
        /// <param name="fmmuList">list of fmmus, <see cref="EcInfoFmmu"/></param>
        internal static void SerializeToXml(XmlWriter writer, List<EcInfoFmmu> fmmuList) {
            foreach (EcInfoFmmu fmmu in fmmuList) {
                fmmu.SerializeToXml(writer);
            }
        }

        /// <summary>
        /// Serializes range to xml.
        /// </summary>
        /// <param name="writer">xml writer instance</param>
        internal void SerializeToXml(XmlWriter writer) {
            writer.WriteStartElement("Fmmu");

            // 'Sm'
            EcXmlUtility.WriteOptionalIntAttr(writer, "Sm", Sm);

            // 'Su'
            EcXmlUtility.WriteOptionalIntAttr(writer, "Su", Su);

            // 'fmmutype'
            string fmmutype = "Undefined";
            // Any type not listed, including EUndefined, is written as "Undefined".
            switch (Type) {
                case EcFmmuType.EOutputs:
                    fmmutype = "Outputs";
                    break;
                case EcFmmuType.EInputs:
                    fmmutype = "Inputs";
                    break;
                case EcFmmuType.EMboxstate:
                    fmmutype = "MBoxState";
                    break;
            }

            writer.WriteValue(fmmutype);

            writer.WriteEndElement();
        }
    }
}
