/*
 * Turns a Type attribute such as "8,N,1" into data bits, a System.IO.Ports parity and stop bits.
 * Formats are compared by those three values, which lets List.Contains in CommunicationInfo match
 * formats by content.
 */
using System;
using System.IO.Ports;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class ProtocolFormat : IEquatable<ProtocolFormat>
    {

        private int databits;
        private Parity parity;
        private StopBits stopbits;

        public int DataBits
        {
            get
            {
                return this.databits;
            }

        }
        public Parity Parity
        {
            get
            {
                return this.parity;
            }
        }
        public StopBits StopBits
        {
            get
            {
                return this.stopbits;
            }
        }
        public ProtocolFormat(XElement formatNode)
        {
            string[] bitparstp = formatNode?.Attribute("Type")?.Value.Split(',');

            // Non-numeric data bits are stored as int.MinValue, so such a format does not equal
            // one with ordinary data bits.
            if (int.TryParse(bitparstp[0], out databits) == false)
            {
                this.databits = int.MinValue;
            }

            // Letters are case-sensitive, and an unlisted letter leaves Parity at its default,
            // None.
            switch (bitparstp[1])
            {
                case "N":
                    this.parity = Parity.None;
                    break;

                case "O":
                    this.parity = Parity.Odd;
                    break;

                case "E":
                    this.parity = Parity.Even;
                    break;

                case "M":
                    this.parity = Parity.Mark;
                    break;

                case "S":
                    this.parity = Parity.Space;
                    break;

            }

            // Enum.Parse accepts names or numbers, so "1" gives StopBits.One and "two" gives
            // StopBits.Two; other text throws.
            this.stopbits = (StopBits)Enum.Parse(typeof(StopBits), bitparstp[2], true);
        }

        public bool Equals(ProtocolFormat that)
        {
            if (this.DataBits.Equals(that.DataBits) == false)
                return false;
            if (this.Parity.Equals(that.Parity) == false)
                return false;
            if (this.StopBits.Equals(that.StopBits) == false)
                return false;
            return true;
        }
    }
}
