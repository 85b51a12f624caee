/*
 * Pairs a trace variable's configured settings with a bit offset that is set separately. A list of
 * these pairs is written as Variable elements that carry the name, an optional data type, the bit
 * size and the offset.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace EcEniEngine
{
    internal class EcDependencyTraceVariable
    {
        public EcConfigDeviceTraceVariable Settings
        {
            get;
            private set;
        }

        public UInt32 BitOffset
        {
            get;
            set;
        }

        public EcDependencyTraceVariable(EcConfigDeviceTraceVariable settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Writes only the Variable elements, so the caller must open and close the surrounding
        /// element. An empty list writes nothing.
        /// </summary>
        public static void GenerateXml(XmlWriter writer, List<EcDependencyTraceVariable> traceVariables)
        {
            foreach (EcDependencyTraceVariable var in traceVariables)
            {
                writer.WriteStartElement("Variable");

                writer.WriteElementString("Name", var.Settings.Name);
                // DataType is skipped only when it is null. An empty string still writes an empty
                // element.
                if (var.Settings.DataType != null)
                {
                    writer.WriteElementString("DataType", var.Settings.DataType);
                }

                writer.WriteElementString("BitSize", var.Settings.BitSize.ToString());

                writer.WriteElementString("BitOffs", var.BitOffset.ToString());

                writer.WriteEndElement();
            }
        }
    }
}
