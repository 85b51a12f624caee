using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// CoE Object Directory index SubIndices
    /// </summary>
    public class EcEniOdEntry : IEcEniOdEntry
    {
        /// <summary>
        /// Gets or sets index.
        /// </summary>
        public uint SubIndex { get; set; }

        /// <summary>
        /// Gets or sets name of object.
        /// </summary>
        public string Name { get; set; }

                /// <summary>
        /// Gets or sets eds type index.
        /// </summary>
        public uint DataType { get; set; }

        /// <summary>
        /// Gets or sets eds enum information - if datatype is an enum type only.
        /// </summary>
        public EcEniOdEnumDtor EnumDescription { get; set; }

        /// <summary>
        /// Gets or sets the size of this data type in bit.
        /// </summary>
        public uint BitSize { get; set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public EcEniOdValue Value { get; protected set; }

        public EcEniOdValue MinValue { get; protected set; }

        public EcEniOdValue MaxValue { get; protected set; }

        /// <summary>
        /// Gets or sets the unit setting.
        /// </summary>
        public uint? Unit { get; set; }

        /// <summary>
        /// Gets flags.
        /// </summary>
        public EcEniOdFlags Flags { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcEniOdEntry" /> class.
        /// </summary>
        public EcEniOdEntry()
        {
            Value = new EcEniOdValue();
            MinValue = new EcEniOdValue();
            MaxValue = new EcEniOdValue();
            Flags = new EcEniOdFlags();
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>        
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Updates the entry from slave.
        /// </summary>
        /// <returns>True if value update succeeded</returns>
        public virtual bool UpdateEntryFromSlave()
        {
            return false;
        }

        /// <summary>
        /// Updates the entry to slave.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="errorText">The error text.</param>
        /// <returns>True regularly</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", 
            MessageId = "1#", 
            Justification = "Use tuple as input parameter to set values")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", 
            MessageId = "0#",
            Justification = "Use tuple as input parameter to set values")]
        public virtual bool UpdateEntryToSlave(out uint errorCode, out string errorText)
        {
            errorCode = 0;
            errorText = "";
            return false;
        }

        /// <summary>
        /// Converts master string from internal representation (EtherCAT->TWINCAT XML[{0}|{1}])
        /// to a unicode or ascii string (depending on encoding XML tag) to "master" as well as to TwinCAT and EL6002
        /// </summary>
        /// <param name="text">Encoded chunk</param>
        /// <param name="isUnicode">Encoding type (unicode or ascii)</param>
        /// <returns>Converted string</returns>
        public virtual string ConvertMasterStringFromBytes(byte[] text, bool isUnicode)
        {
            // Received text is null or empty "space" -> errors?
            if (text == null || text.Length == 0)
            {
                return "";
            }

            // Convert ascii string or unicode byte string
            if (isUnicode)
            {
                // Unicode input is converted to UTF-8 before ASCII decoding, so characters outside
                // ASCII come out as '?'.
                text = Encoding.Convert(System.Text.Encoding.Unicode,
                                        System.Text.Encoding.UTF8, text);
            }

            // Return termitated 0 chunk (with first occurrence of 0)
            var convertedString = new ASCIIEncoding().GetString(text);
            // Only the text before the first null character is returned; e.g. bytes "AB\0C" give
            // "AB".
            if (convertedString.IndexOf('\0') != -1)
            {
                return convertedString.Substring(0, convertedString.IndexOf('\0'));
            }

            // String is not terminated -> just use whole buffer
            return convertedString;
        }
    }

    /// <summary>
    /// Enum constant
    /// </summary>
    public class EcEniOdEnumConstant
    {
        /// <summary>
        /// Gets or sets name of enum.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of this constant.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
