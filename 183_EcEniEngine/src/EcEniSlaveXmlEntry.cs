/*
 * Defines the editable view that ReadEntries builds from the XML dictionary. Each Entry holds its
 * SubEntries in XML order. Each SubEntry carries the parsed value, its text, the default, the enum
 * choices, and in EcSubEntry the XML sub-entry that GetValueAsString and Write use to build the
 * key. The byte conversions use BitConverter in the machine's byte order.
 */
using System;
using System.Collections.Generic;

namespace EcEniEngine
{
	public partial class EcEniSlaveXml
	{
		public class Entry
		{
			public Entry()
			{
				SubEntries = new List<SubEntry>();
				Visible = true;
			}

			public EcEniSlaveXml Parent { get; set; }
			public uint Index;
			public string Name;
			public List<SubEntry> SubEntries { get; set; }
			public bool Visible;

			/// <summary>
			/// Holds the XML DictionaryEntry this entry was built from.
			/// </summary>
			public object EcEntry { get; set; }
		}

        public class SubEntry
		{
			public SubEntry()
			{
				Visible = true;
			}

			public Entry Parent { get; set; }
			public string Name;
			public string Type;
			public uint BitSize;
			public bool ReadOnly;
			public object Value { get; set; }
			public string ValueAsString { get; set; }
			public string DefaultValue { get; set; }

			public bool Visible;

			/// <summary>
			/// Numeric types are encoded with BitConverter and shown as byte text, and other types,
			/// including BOOL and UINT8_ENUM, fall back to ValueAsString. BYTE and UINT8 widen to
			/// two bytes, since BitConverter has no byte overload; UINT8 value 5 gives bytes 05 00
			/// on little-endian machines.
			/// </summary>
			public string ValueAsHexString
			{
				get
				{
					byte[] buffer = new byte[0];
					if (Type.Equals("BYTE")) buffer = BitConverter.GetBytes(Convert.ToByte(Value));
					else if (Type.Equals("UINT8")) buffer = BitConverter.GetBytes(Convert.ToByte(Value));
					else if (Type.Equals("UINT16")) buffer = BitConverter.GetBytes(Convert.ToUInt16(Value));
					else if (Type.Equals("UINT32")) buffer = BitConverter.GetBytes(Convert.ToUInt32(Value));
					else if (Type.Equals("SBYTE")) buffer = BitConverter.GetBytes(Convert.ToSByte(Value));
					else if (Type.Equals("INT32")) buffer = BitConverter.GetBytes(Convert.ToInt32(Value));
                    if (buffer.Length == 0)
                        return ValueAsString;
                    else
                        return EcTypeConverter.ConvertByteArrayToString(buffer);
				}
			}

			/// <summary>
			/// Uses the same encoding as ValueAsHexString and also converts octet strings from
			/// text; any other type gives an empty array.
			/// </summary>
			public byte[] ValueAsByteArray
			{
				get
				{
					byte[] buffer = new byte[0];
					if (Type.Equals("BYTE")) buffer = BitConverter.GetBytes(Convert.ToByte(Value));
					else if (Type.Equals("UINT8")) buffer = BitConverter.GetBytes(Convert.ToByte(Value));
					else if (Type.Equals("UINT16")) buffer = BitConverter.GetBytes(Convert.ToUInt16(Value));
					else if (Type.Equals("UINT32")) buffer = BitConverter.GetBytes(Convert.ToUInt32(Value));
					else if (Type.Equals("SBYTE")) buffer = BitConverter.GetBytes(Convert.ToSByte(Value));
					else if (Type.Equals("INT32")) buffer = BitConverter.GetBytes(Convert.ToInt32(Value));
					else if (Type.StartsWith("OCTET_STRING"))
                        buffer = EcTypeConverter.ConvertStringToByteArray(ValueAsString);
					return buffer;
				}
			}

			public List<EnumEntry> EnumValues { get; set; }
			public object EcSubEntry { get; set; }
		}

		public class EnumEntry
		{
			public string Name { get; set; }
			public string Value { get; set; }

			/// <summary>
			/// Returns Name so lists show the choice text, while Value keeps the number as text.
			/// </summary>
			public override string ToString()
			{
				return Name;
			}
		}
	}
}
