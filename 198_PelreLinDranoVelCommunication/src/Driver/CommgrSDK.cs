/*
 * Holds driver settings read from XML attributes: a network adaptor's MAC address, card name and
 * local IP, a serial port's name and numeric line settings, and a two-state driver status.
 */
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Communication.Driver
{
    public class NetworkAdaptor
    {
        public string MacAddress
        {
            get; protected set;
        }
        public string EthernetCardName
        {
            get; protected set;
        }
        public string LocalIPAddress
        {
            get; protected set;
        }

        /// <summary>
        /// All three attributes are required, because Attribute returns null for a missing name and
        /// reading Value on null throws.
        /// </summary>
        public NetworkAdaptor(XElement source)
        {
            MacAddress = source.Attribute("MACAddr").Value;
            EthernetCardName = source.Attribute("EthCardName").Value;
            LocalIPAddress = source.Attribute("LocalIPAddr").Value;
        }
    }

    public class ComPortInfo
    {
        public String PortName;
        public int StationNumber;
        public int DataLength;
        public int StopBit;
        public int ParityBit;

        public ComPortInfo(XElement source)
        {
            // The raw attribute text is prefixed, so a PortNumber of 3 gives COM3.
            PortName = "COM" + source.Attribute("PortNumber").Value;

            int temp = 0;
            // Each field is assigned only when its TryParse succeeds, so an unparsable value
            // leaves that field at its default of 0. A missing attribute still throws here, as in
            // the adaptor.
            if (Int32.TryParse(source.Attribute("PLCStationNum").Value, out temp))
            {
                StationNumber = temp;
            }

            if (Int32.TryParse(source.Attribute("DataBits").Value, out temp))
            {
                DataLength = temp;
            }

            if (Int32.TryParse(source.Attribute("StopBit").Value, out temp))
            {
                StopBit = temp;
            }

            if (Int32.TryParse(source.Attribute("ParityBit").Value, out temp))
            {
                ParityBit = temp;
            }
        }
    }

    public enum CommgrDriverStatus
    {
        Stop = 0,
        Running = 1
    }
}
