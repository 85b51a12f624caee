/*
 * Describes one FMMU entry of a slave, namely its kind (outputs, inputs or mailbox state) plus
 * optional Sm and Su numbers, and converts lists of these between ESI XML and objects.
 * DeserializeXml walks an iterator of elements, reading the two attributes and mapping the element
 * text to EcEsiFmmuType. The static list SerializeToXml writes each entry back by calling the
 * instance SerializeToXml. LookupFirstOf lets other classes, such as the mailbox, check whether a
 * list contains a given kind.
 */
using System;

using System.Collections.Generic;
using System.Diagnostics;

using System.Xml;
using System.Xml.XPath;
using EcEniEngine.Xml;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// stands for Fieldbus Memory Management Unit
    /// this object maps a FMMU refence to a sync manager
    /// </summary>
    public class EcEsiInfoFmmu
    {
        // static constructor --------------------------------------------------
        //


        // enums ---------------------------------------------------------------
        //

        // structs ------------------------------------------------------------
        //

        // class data members -------------------------------------------------------
        //


        // Construction / destruction ------------------------------------------
        //


        // class methods -------------------------------------------------------
        // public:


        public EcEsiFmmuType Type { get; set; }
        /// <summary>
        /// Null when the Sm attribute is absent; when present it is read through the hex parser.
        /// </summary>
        public uint? Sm { get; set; }
        /// <summary>
        /// Null when the Su attribute is absent; when present it is read through the plain unsigned
        /// parser, not the hex one.
        /// </summary>
        public uint? Su { get; set; }


        /// <summary>
        /// search for the first index of a specific FMMU type in the list of stored FMMUs
        /// </summary>
        /// <returns>-1 if the searched type could not be found</returns>
        public static int LookupFirstOf(List<EcEsiInfoFmmu> fmmuList, EcEsiFmmuType type)
        {
            // A null list behaves like an empty one.
            if (fmmuList == null)
                return -1;

            var i = 0;
            foreach (var fmmu in fmmuList)
            {
                // Null entries are skipped but still counted, so for [Inputs, null, MBoxState] a
                // search for EMboxstate returns 2, the real list index.
                if (fmmu != null && fmmu.Type == type)
                {
                    return i;
                }
                i++;
            }

            return -1;
        }

        #region object related

        public override string ToString()
        {
            return Type.ToString();
        }

        #endregion object related


        /// <summary>
        /// The slave argument is not used; each node becomes one list entry, in document order,
        /// whatever its content.
        /// </summary>
        internal static List<EcEsiInfoFmmu> DeserializeXml(EcEsiSerializationInfo serInfo, XPathNodeIterator fmmuNodeIt, EcEsiInfoSlave slave)
        {
            List<EcEsiInfoFmmu> fmmuList = new List<EcEsiInfoFmmu>();
            while (fmmuNodeIt.MoveNext())
            {
                Debug.Assert(fmmuNodeIt.Current != null, "fmmuNodeIt.Current != null");
                EcEsiInfoFmmu fmmu = new EcEsiInfoFmmu();
                var smVal = fmmuNodeIt.Current.GetAttribute("Sm", "");
                uint? parsedValue;
                uint invalidValue;
                if (smVal != string.Empty)
                {
                    fmmu.Sm = EcXmlUtility.ParseHexInt(smVal, serInfo, fmmuNodeIt.Current);
                    parsedValue = fmmu.Sm;
                    invalidValue = uint.MaxValue;
                    // uint.MaxValue is the failure marker of the parser; such a value is reported,
                    // and it also stays in Sm.
                    if (parsedValue.GetValueOrDefault() == invalidValue && parsedValue.HasValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, fmmuNodeIt.Current, "Fmmu.Sm (Attribute)");
                    }
                }

                var suVal = fmmuNodeIt.Current.GetAttribute("Su", "");
                if (suVal != string.Empty)
                {
                    fmmu.Su = EcXmlUtility.ParseUint(suVal, serInfo, fmmuNodeIt.Current);
                    parsedValue = fmmu.Su;
                    invalidValue = uint.MaxValue;
                    if (parsedValue.GetValueOrDefault() == invalidValue && parsedValue.HasValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, fmmuNodeIt.Current, "Fmmu.Su (Attribute)");
                    }
                }

                fmmu.Type = EcEsiFmmuType.EUndefined;
                // Element text is matched case-sensitively against the three names; anything else,
                // including a name with surrounding whitespace, yields EUndefined.
                switch (fmmuNodeIt.Current.Value)
                {
                    case "Outputs":
                        fmmu.Type = EcEsiFmmuType.EOutputs;
                        break;
                    case "Inputs":
                        fmmu.Type = EcEsiFmmuType.EInputs;
                        break;
                    case "MBoxState":
                        fmmu.Type = EcEsiFmmuType.EMboxstate;
                        break;

                    default:
                        fmmu.Type = EcEsiFmmuType.EUndefined;
                        break;
                }

                fmmuList.Add(fmmu);
            }

            return fmmuList;
        }


        /// <summary>
        /// fmmuList must not be null; entries are written in list order.
        /// </summary>
        internal static void SerializeToXml(XmlWriter writer, List<EcEsiInfoFmmu> fmmuList)
        {
            foreach (EcEsiInfoFmmu fmmu in fmmuList)
            {
                fmmu.SerializeToXml(writer);
            }
        }

        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Fmmu");
            // Attributes go out before the text value, since an XmlWriter cannot add attributes
            // after element content.
            EcXmlUtility.WriteOptionalIntAttr(writer, "Sm", Sm);
            EcXmlUtility.WriteOptionalIntAttr(writer, "Su", Su);
            // EUndefined and any unlisted value are written as "Undefined", which the reader maps
            // back to EUndefined.
            string fmmuType = "Undefined";
            
            switch (Type)
            {
                case EcEsiFmmuType.EOutputs:
                    fmmuType = "Outputs";
                    break;

                case EcEsiFmmuType.EInputs:
                    fmmuType = "Inputs";
                    break;

                case EcEsiFmmuType.EMboxstate:
                    fmmuType = "MBoxState";
                    break;
            }
            writer.WriteValue(fmmuType);
            writer.WriteEndElement();
        }

    }
}
