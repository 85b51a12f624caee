/*
 * Converts CoE object dictionary entries between their stored raw form and the values and texts an
 * editor shows or accepts. Reading goes through ConvertOdEntryValue, which returns list indices
 * for boolean and enum entries, numbers, decoded strings or raw bytes, while
 * ConvertOdEntryToString and ConvertOdEntryToStringForInitCmds render text. Writing goes through
 * CreateNewCoeOdValue, which dispatches by value type to UpdateNumberValue, UpdateStringValue or
 * UpdateEnumValue and returns a new value, or null when the input cannot be represented.
 * Byte-array helpers produce and parse the blank-separated hex text used for array types. Shared
 * state is the BoolConstants list, whose order ties indices to true and false, and the
 * EcEniEngineDefaults smart-conversion flag; two methods briefly replace an entry's raw bytes and
 * restore them afterwards.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using DraneZa.Logger;

namespace EcEniEngine
{

	/// <summary>Class EcTypeConverter
	/// </summary>
	public class EcTypeConverter
	{
		#region Common

		/// <summary>Returns the list of enumeration constants of the specified CoE OD entry.
		/// </summary>
		public static IEnumerable<EcEniOdEnumConstant> ConvertEnumConstants(IEcEniOdEntry coeEntry)
		{
			// Stays null for entries that are neither enumerated nor boolean, so the method
			// returns null for them.
			List<EcEniOdEnumConstant> enumConstants = null;
			if (coeEntry == null)
				return null;
			// An enum description wins over the value type; coeEntry.Value is read only when there
			// is no description, and must then be non-null.
			if (coeEntry.EnumDescription != null) // Type Enum use corresponding list
				enumConstants = coeEntry.EnumDescription.Constants;
			else if (coeEntry.Value.Type == EcEniOdDataType.EBoolean || coeEntry.Value.Type == EcEniOdDataType.EBit)
			{
				// Boolean and BIT entries borrow the shared two-item list, True first and False
				// second, so an index of 0 means true.
				enumConstants = BoolConstants;
			}
			// Each constant is copied into a new object, so callers editing the result change
			// neither the entry's description nor BoolConstants.
			return enumConstants == null
				? null
				: enumConstants.Select(val => new EcEniOdEnumConstant {Name = val.Name, Value = val.Value}).ToList();
		}

		/// <summary>Converts a CoE OD entry to the corresponding data value</summary>
		/// <param name="coeEntry">the CoE OD entry</param>
		/// <returns>the data value</returns>
		public static Object ConvertOdEntry(IEcEniOdEntry coeEntry)
		{
			// Converts the entry's own current value; a null entry gives null.
			if (coeEntry == null)
				return null;
			return ConvertOdEntryValue(coeEntry, coeEntry.Value);
		}

		/// <summary>Converts a CoE OD entry value to the corresponding data value</summary>
		/// <param name="coeEntry">the CoE OD entry</param>
		/// <param name="value">the CoE OD entry value</param>
		/// <returns>the data value</returns>
		public static Object ConvertOdEntryValue(IEcEniOdEntry coeEntry, EcEniOdValue value)
		{
			// Returns a value shaped for an editor: a list index for boolean and enum entries, a
			// default or stored number for numeric types, decoded text for string types, and the
			// raw bytes otherwise.
			if (coeEntry == null || value == null)
				return null;
			// Booleans map to an index into BoolConstants, not to 1/0: true gives 0 (the True
			// item) and false gives 1. UpdateEnumValue reverses this by treating index 0 as true.
			if (value.Type == EcEniOdDataType.EBoolean || value.Type == EcEniOdDataType.EBit)
				return value.BooleanValue
					? 0
					: 1;
			// Enum entries yield the position of the matching constant in the description list; an
			// empty list skips this branch.
			if (coeEntry.EnumDescription != null && coeEntry.EnumDescription.Constants.Count > 0)
			{
				var consts = coeEntry.EnumDescription.Constants;
				// The largest constant decides how many raw bytes are compared: constants {0, 1,
				// 300} have maximum 300, above 0xff, so Uint16Value is used.
				var maxValue = consts.Max(v => v.Value);
				long desiredValue;
				if (maxValue <= 0xff)
					desiredValue = value.Uint8Value;
				else if (maxValue <= 0xffff)
					desiredValue = value.Uint16Value;
				else
					desiredValue = value.Uint32Value;

				// Starts at 0, so a stored value that matches no constant returns index 0, and
				// with duplicate values the first match wins. Example: constants {5, 7, 9} with a
				// stored 7 return 1.
				var comboIndex = 0;
				var index = 0;
				foreach (var constant in consts)
				{
					if (constant.Value == desiredValue)
					{
						comboIndex = index;
						break;
					}
					index++;
				}
				return comboIndex;
			}
			// String types
			if (value.RawValue == null)
			{
				// With no raw bytes, types ordered between EBit1 and EReal64 get the value of a
				// freshly created zero, or null if that creation fails.
				if (value.Type >= EcEniOdDataType.EBit1 && value.Type <= EcEniOdDataType.EReal64)
				{
					var newValue = CreateNewCoeOdValue(coeEntry, 0);
					return newValue != null ? newValue.Value : null;
				}
				// Array types in this range show as an empty string; every other type returns null
				// here.
				if (value.Type >= EcEniOdDataType.EArrayOfInteger16 && value.Type <= EcEniOdDataType.EArrayOfUnsigned32)
				{
					return "";
				}
				return value.RawValue;
			}
			// Number types
			if (value.Type >= EcEniOdDataType.EByte && value.Type <= EcEniOdDataType.EReal64)
			{
				// Numeric types ordered from EByte to EReal64 return whatever value.Value yields.
				return value.Value;
			}
			// String types
			return value.Type == EcEniOdDataType.EVisibleString || value.Type == EcEniOdDataType.EUnicodeString
				? coeEntry.ConvertMasterStringFromBytes(value.RawValue, value.Type == EcEniOdDataType.EUnicodeString)
				: value.RawValue;
		}

		/// <summary>
		/// With the smart flag on, the number is shown in decimal and in hex with at least two
		/// digits: 26 gives "26 (0x1A)", 300 gives "300 (0x12C)", and an sbyte of -1 gives "-1
		/// (0xFF)" because X formats the type's two's-complement bits.
		/// </summary>
		private static string ConvertNumberToString(object num)
		{
			if (EcEniEngineDefaults.EnableSmartNumberToStringConversion)
				return string.Format("{0} (0x{0:X2})", num);
			return string.Format("{0}", num);
		}
		/// <summary>Converts the value of a CoE OD entry to String.</summary>
		/// <param name="coeEntry">The CoE OD entry.</param>
		/// <returns>The converted value.</returns>
		public static string ConvertOdEntryToString(IEcEniOdEntry coeEntry)
		{
			// A missing entry, value or raw data shows as a dash in smart mode and as an empty
			// string otherwise; all later branches can assume RawValue is non-null.
			if (coeEntry == null || coeEntry.Value == null || coeEntry.Value.RawValue == null)
			{
				return EcEniEngineDefaults.EnableSmartNumberToStringConversion
						   ? "-"
						   : "";
			}
			if (coeEntry.EnumDescription != null)
			{
				// ConvertOdEntry yields the constant's list index, which is mapped back to that
				// constant's numeric Value, not its name; an index past the end of the list shows
				// "?".
				var value = (int) ConvertOdEntry(coeEntry);
				return value < coeEntry.EnumDescription.Constants.Count
						   ? coeEntry.EnumDescription.Constants[value].Value.ToString()
						   : "?";
			}
			if (coeEntry.Value.Type == EcEniOdDataType.EInteger8 ||
				coeEntry.Value.Type == EcEniOdDataType.EInteger16 ||
				coeEntry.Value.Type == EcEniOdDataType.EInteger24 ||
				coeEntry.Value.Type == EcEniOdDataType.EInteger32 ||
				coeEntry.Value.Type == EcEniOdDataType.EInteger40 ||
				coeEntry.Value.Type == EcEniOdDataType.EInteger48 ||
				coeEntry.Value.Type == EcEniOdDataType.EInteger56 ||
				coeEntry.Value.Type == EcEniOdDataType.EInteger64)
			{
				// Each signed width reads the getter for its storage size: 24-bit types use the
				// 32-bit getter, and 40- to 56-bit types use the 64-bit one.
				if (coeEntry.Value.Type == EcEniOdDataType.EInteger8)
					return ConvertNumberToString(coeEntry.Value.Int8Value);
				if (coeEntry.Value.Type == EcEniOdDataType.EInteger16)
					return ConvertNumberToString(coeEntry.Value.Int16Value);
				if (coeEntry.Value.Type == EcEniOdDataType.EInteger24 ||
					coeEntry.Value.Type == EcEniOdDataType.EInteger32)
					return ConvertNumberToString(coeEntry.Value.Int32Value);
				if (coeEntry.Value.Type == EcEniOdDataType.EInteger40 ||
					coeEntry.Value.Type == EcEniOdDataType.EInteger48 ||
					coeEntry.Value.Type == EcEniOdDataType.EInteger56 ||
					coeEntry.Value.Type == EcEniOdDataType.EInteger64)
					return ConvertNumberToString(coeEntry.Value.Int64Value);

				var signedVal = coeEntry.Value.ToString();
				var signedValue = Int64.Parse(signedVal);
				return ConvertNumberToString(signedValue);
			}
			if (coeEntry.Value.Type == EcEniOdDataType.EUnsigned8 ||
				coeEntry.Value.Type == EcEniOdDataType.EUnsigned16 ||
				coeEntry.Value.Type == EcEniOdDataType.EUnsigned24 ||
				coeEntry.Value.Type == EcEniOdDataType.EUnsigned32 ||
				coeEntry.Value.Type == EcEniOdDataType.EUnsigned40 ||
				coeEntry.Value.Type == EcEniOdDataType.EUnsigned48 ||
				coeEntry.Value.Type == EcEniOdDataType.EUnsigned56 ||
				coeEntry.Value.Type == EcEniOdDataType.EUnsigned64 ||
				coeEntry.Value.Type == EcEniOdDataType.EByte ||
				coeEntry.Value.Type == EcEniOdDataType.EWord ||
				coeEntry.Value.Type == EcEniOdDataType.EDword ||
				coeEntry.Value.Type == EcEniOdDataType.EBitArr8 ||
				coeEntry.Value.Type == EcEniOdDataType.EBitArr16 ||
				coeEntry.Value.Type == EcEniOdDataType.EBitArr32 ||
				coeEntry.Value.Type == EcEniOdDataType.ETimeOfDay ||
				coeEntry.Value.Type == EcEniOdDataType.ETimeDifference)
			{
				// Unsigned, word, bit-array and time types are rendered by parsing the value's own
				// ToString back into a ulong, so that text must be a plain decimal integer or
				// UInt64.Parse throws.
				var unsignedVal = coeEntry.Value.ToString();
				var unsignedValue = UInt64.Parse(unsignedVal);
				return ConvertNumberToString(unsignedValue);
			}
			if (coeEntry.Value.Type == EcEniOdDataType.EReal32 ||
				coeEntry.Value.Type == EcEniOdDataType.EReal64)
			{
				// NaN is spelled out only in smart mode; other real values, and NaN in plain mode,
				// come from value.ToString.
				if (EcEniEngineDefaults.EnableSmartNumberToStringConversion)
				{
					if (coeEntry.Value.Type == EcEniOdDataType.EReal32 &&
						float.IsNaN(coeEntry.Value.Real32Value))
						return "NaN";
					if (coeEntry.Value.Type == EcEniOdDataType.EReal64 &&
						Double.IsNaN(coeEntry.Value.Real64Value))
						return "NaN";
				}
				return coeEntry.Value.ToString();
			}
			if (coeEntry.Value.Type == EcEniOdDataType.EVisibleString ||
				coeEntry.Value.Type == EcEniOdDataType.EUnicodeString)
			{
				// Visible and Unicode strings are decoded by the entry itself, with the flag
				// selecting Unicode decoding.
				return coeEntry.ConvertMasterStringFromBytes(coeEntry.Value.RawValue,
															 coeEntry.Value.Type ==
															 EcEniOdDataType.EUnicodeString);
			}
			if (coeEntry.Value.Type >= EcEniOdDataType.EBit1 &&
				coeEntry.Value.Type <= EcEniOdDataType.EBit8)
			{
				// BIT1 to BIT8 fit in one byte and BIT9 to BIT16 in two, so the 8- and 16-bit
				// getters are used.
				var val5 = coeEntry.Value.Uint8Value;
				return ConvertNumberToString(val5);
			}
			if (coeEntry.Value.Type >= EcEniOdDataType.EBit9 &&
				coeEntry.Value.Type <= EcEniOdDataType.EBit16)
			{
				var val6 = coeEntry.Value.Uint16Value;
				return ConvertNumberToString(val6);
			}
			if (coeEntry.Value.Type == EcEniOdDataType.EOctetString ||
				coeEntry.Value.Type == EcEniOdDataType.EArrayOfInteger16 ||
				coeEntry.Value.Type == EcEniOdDataType.EArrayOfInteger8 ||
				coeEntry.Value.Type == EcEniOdDataType.EArrayOfInteger32 ||
				coeEntry.Value.Type == EcEniOdDataType.EArrayOfUnsigned32)
			{
				// Bytes become two-digit upper-case hex pairs separated by blanks, so {0x01, 0xAB}
				// gives "01 AB". Trim removes the trailing blank, and an empty array gives an
				// empty string.
				var bytes = coeEntry.Value.RawValue;
				var tempHexByteArray = "";
				foreach (var b in bytes)
				{
					tempHexByteArray += b.ToString("X2");
					tempHexByteArray += " ";
				}
				return tempHexByteArray.Trim();
			}
			return coeEntry.Value.ToString();
		}

		/// <summary>
		/// Linear search that returns the name of the first constant with this value; an unmatched
		/// value falls back to decimal text. Against BoolConstants, 1 gives "True" and 2 gives "2".
		/// </summary>
		private static string ConvertEnumValueToString(int value, IEnumerable<EcEniOdEnumConstant> enumValues)
		{
			foreach (var item in enumValues)
			{
				if (item.Value == value)
				{
					return item.Name;
				}
			}
			return value.ToString();
		}

		/// <summary>Converts a CoE OD entry value to the corresponding data value</summary>
		/// <param name="coeEntry">the CoE OD entry</param>
		/// <param name="odValue">the CoE OD entry value</param>
		/// <returns>the data value</returns>
		public static string ConvertOdEntryToStringForInitCmds(IEcEniOdEntry coeEntry, EcEniOdValue odValue)
		{
			// Guard: the method returns null when the Assert call returns true for a missing
			// odValue.
			if (InternalError.Assert(odValue != null,
											 "EcTypeConverter.ConvertOdEntryToStringForInitCmds: coeOdValue is null!"))
				return null;
			if (coeEntry == null)
			{
				return null;
			}
			// Branches are chosen by the entry's own type and enum description, while the data
			// shown comes from odValue; coeEntry.Value must therefore be non-null.
			if (coeEntry.Value.Type == EcEniOdDataType.EBoolean ||
				coeEntry.Value.Type == EcEniOdDataType.EBit)
			{
				// Booleans are matched by value here, not by index: true becomes 1 and is named
				// "True" through BoolConstants.
				return ConvertEnumValueToString(odValue.BooleanValue
													? 1
													: 0, BoolConstants);
			}
			// Unlike ConvertOdEntryValue, this yields the constant's name rather than its index,
			// reading 1, 2 or 4 bytes chosen by the largest constant. Constants {Off = 0, On = 1}
			// with a stored byte of 1 give "On".
			if (coeEntry.EnumDescription != null && coeEntry.EnumDescription.Constants.Count > 0)
			{
				var consts = coeEntry.EnumDescription.Constants;
				var maxValue = consts.Max(v => v.Value);
				ulong desiredValue;
				if (maxValue <= 0xff)
					desiredValue = odValue.Uint8Value;
				else if (maxValue <= 0xffff)
					desiredValue = odValue.Uint16Value;
				else
					desiredValue = odValue.Uint32Value;

				// A value that matches no constant is shown in decimal.
				return ConvertEnumValueToString((int) desiredValue, consts);
			}
			// Array Types
			if (coeEntry.Value.Type == EcEniOdDataType.EOctetString ||
				coeEntry.Value.Type == EcEniOdDataType.EArrayOfInteger16 ||
				coeEntry.Value.Type == EcEniOdDataType.EArrayOfInteger8 ||
				coeEntry.Value.Type == EcEniOdDataType.EArrayOfInteger32 ||
				coeEntry.Value.Type == EcEniOdDataType.EArrayOfUnsigned32)
			{
				// Array types are shown as blank-separated hex pairs, the same format
				// UpdateStringValue parses back.
				return ConvertByteArrayToString(odValue.RawValue);
			}
			if (coeEntry.Value.Type == EcEniOdDataType.EVisibleString)
			{
				// This is a workaround, since the terminating null character is not expected when entering data into the OD entry
				return odValue.AsciiStringValue != null ?
					odValue.AsciiStringValue.Replace("\0", String.Empty) : "";
			}
			// All remaining types rely on the value object's own string form.
			return odValue.ToString();
		}

		/// <summary>Converts the type of a CoE OD entry to String.</summary>
		/// <param name="coeEntry">The CoE OD entry.</param>
		/// <returns>The type of the CoE OD entry.</returns>
		public static string ConvertOdEntryToType(IEcEniOdEntry coeEntry)
		{
			// Returns a type name; an entry with an enum description is reported as ENUM whatever
			// its value type.
			if (coeEntry == null)
			{
				return "";
			}
			if (coeEntry.EnumDescription != null)
			{
				return "ENUM";
			}
			if (coeEntry.Value != null)
			{
				if (coeEntry.Value.Type == EcEniOdDataType.EVisibleString
					|| coeEntry.Value.Type == EcEniOdDataType.EOctetString
					|| coeEntry.Value.Type == EcEniOdDataType.EArrayOfInteger8)
				{
					// Types with one-byte elements pass their element count from the bit size:
					// BitSize 80 gives 10.
					return EcEniOdDataTypeHelper.GetName(coeEntry.Value.Type, (int) coeEntry.BitSize/8);
				}
				if (coeEntry.Value.Type == EcEniOdDataType.EUnicodeString
					|| coeEntry.Value.Type == EcEniOdDataType.EArrayOfInteger16)
				{
					// Two-byte elements divide by 16 bits: BitSize 80 gives 5.
					return EcEniOdDataTypeHelper.GetName(coeEntry.Value.Type, (int) coeEntry.BitSize/8/2);
				}
				if (coeEntry.Value.Type == EcEniOdDataType.EArrayOfInteger32
					|| coeEntry.Value.Type == EcEniOdDataType.EArrayOfUnsigned32)
				{
					// Four-byte elements divide by 32 bits: BitSize 128 gives 4.
					return EcEniOdDataTypeHelper.GetName(coeEntry.Value.Type, (int) coeEntry.BitSize/8/4);
				}
			}
			// Other types pass a count of 0; an entry without a value gives an empty string.
			return coeEntry.Value != null
					   ? EcEniOdDataTypeHelper.GetName(coeEntry.Value.Type, 0)
					   : "";
		}

		/// <summary>
		/// Builds a fresh value of the entry's type and writes valueToWrite at the width that type
		/// needs. Convert.To* throws FormatException for non-numeric text and OverflowException for
		/// out-of-range numbers, and CreateNewCoeOdValue turns both into null; for example,
		/// EUnsigned8 with "300" overflows Convert.ToByte. Returns null when no branch sets result.
		/// </summary>
		private static EcEniOdValue UpdateNumberValue(IEcEniOdEntry coeOdEntry, object valueToWrite)
		{
			var newOdValue = new EcEniOdValue {Type = coeOdEntry.Value.Type};
			var result = false;
			// The outer range tests rely on the numeric order of EcEniOdDataType; the inner tests
			// pick the byte width passed to SetUint or SetInt.
			if (coeOdEntry.Value.Type >= EcEniOdDataType.EByte &&
				coeOdEntry.Value.Type <= EcEniOdDataType.EDword)
			{
				if (coeOdEntry.Value.Type == EcEniOdDataType.EByte)
				{
					result = newOdValue.SetUint(Convert.ToByte(valueToWrite), 1);
				}
				if (coeOdEntry.Value.Type == EcEniOdDataType.EWord)
				{
					result = newOdValue.SetUint(Convert.ToUInt16(valueToWrite), 2);
				}
				if (coeOdEntry.Value.Type == EcEniOdDataType.EDword)
				{
					result = newOdValue.SetUint(Convert.ToUInt32(valueToWrite), 4);
				}
			}
			if (coeOdEntry.Value.Type >= EcEniOdDataType.EUnsigned8 &&
				coeOdEntry.Value.Type <= EcEniOdDataType.ETimeDifference)
			{
				if (coeOdEntry.Value.Type == EcEniOdDataType.EUnsigned8)
				{
					result = newOdValue.SetUint(Convert.ToByte(valueToWrite), 1);
				}
				if (coeOdEntry.Value.Type == EcEniOdDataType.EUnsigned16)
				{
					result = newOdValue.SetUint(Convert.ToUInt16(valueToWrite), 2);
				}
				// 24-bit values are stored in 4 bytes; 40- to 64-bit values and both time types
				// are stored in 8.
				if (coeOdEntry.Value.Type == EcEniOdDataType.EUnsigned24 ||
					coeOdEntry.Value.Type == EcEniOdDataType.EUnsigned32)
				{
					result = newOdValue.SetUint(Convert.ToUInt32(valueToWrite), 4);
				}
				if (coeOdEntry.Value.Type == EcEniOdDataType.EUnsigned40 ||
					coeOdEntry.Value.Type == EcEniOdDataType.EUnsigned48 ||
					coeOdEntry.Value.Type == EcEniOdDataType.EUnsigned56 ||
					coeOdEntry.Value.Type == EcEniOdDataType.EUnsigned64 ||
					coeOdEntry.Value.Type == EcEniOdDataType.ETimeOfDay ||
					coeOdEntry.Value.Type == EcEniOdDataType.ETimeDifference)
				{
					result = newOdValue.SetUint(Convert.ToUInt64(valueToWrite), 8);
				}
			}
			if (coeOdEntry.Value.Type >= EcEniOdDataType.EBitArr8 &&
				coeOdEntry.Value.Type <= EcEniOdDataType.EBitArr32)
			{
				if (coeOdEntry.Value.Type == EcEniOdDataType.EBitArr8)
				{
					result = newOdValue.SetUint(Convert.ToByte(valueToWrite), 1);
				}
				if (coeOdEntry.Value.Type == EcEniOdDataType.EBitArr16)
				{
					result = newOdValue.SetUint(Convert.ToUInt16(valueToWrite), 2);
				}
				if (coeOdEntry.Value.Type == EcEniOdDataType.EBitArr32)
				{
					result = newOdValue.SetUint(Convert.ToUInt32(valueToWrite), 4);
				}
			}
			if (coeOdEntry.Value.Type >= EcEniOdDataType.EInteger8 &&
				coeOdEntry.Value.Type <= EcEniOdDataType.EInteger64)
			{
				if (coeOdEntry.Value.Type == EcEniOdDataType.EInteger8)
				{
					result = newOdValue.SetInt(Convert.ToSByte(valueToWrite), 1);
				}
				if (coeOdEntry.Value.Type == EcEniOdDataType.EInteger16)
				{
					result = newOdValue.SetInt(Convert.ToInt16(valueToWrite), 2);
				}
				if (coeOdEntry.Value.Type == EcEniOdDataType.EInteger24 ||
					coeOdEntry.Value.Type == EcEniOdDataType.EInteger32)
				{
					result = newOdValue.SetInt(Convert.ToInt32(valueToWrite), 4);
				}
				if (coeOdEntry.Value.Type == EcEniOdDataType.EInteger40 ||
					coeOdEntry.Value.Type == EcEniOdDataType.EInteger48 ||
					coeOdEntry.Value.Type == EcEniOdDataType.EInteger56 ||
					coeOdEntry.Value.Type == EcEniOdDataType.EInteger64)
				{
					result = newOdValue.SetInt(Convert.ToInt64(valueToWrite), 8);
				}
			}
			if (coeOdEntry.Value.Type >= EcEniOdDataType.EReal32 &&
				coeOdEntry.Value.Type <= EcEniOdDataType.EReal64)
			{
				if (coeOdEntry.Value.Type == EcEniOdDataType.EReal32)
				{
					// A Single is stored directly; any other object is parsed from its ToString
					// with the current culture. A failed parse leaves result false, so null is
					// returned.
					if (valueToWrite is Single)
					{
						newOdValue.Real32Value = (float) valueToWrite;
						result = true;
					}
					else
					{
						float newFloatValue;
						if (Single.TryParse(valueToWrite.ToString(), out newFloatValue))
						{
							newOdValue.Real32Value = newFloatValue;
							result = true;
						}
					}
				}
				if (coeOdEntry.Value.Type == EcEniOdDataType.EReal64)
				{
					if (valueToWrite is double)
					{
						newOdValue.Real64Value = (double) valueToWrite;
						result = true;
					}
					else
					{
						double newDoubleValue;
						if (double.TryParse(valueToWrite.ToString(), out newDoubleValue))
						{
							newOdValue.Real64Value = newDoubleValue;
							result = true;
						}
					}
				}
			}
			// BIT Types
			if (coeOdEntry.Value.Type >= EcEniOdDataType.EBit1 &&
				coeOdEntry.Value.Type <= EcEniOdDataType.EBit8)
			{
				// Bit types are range-checked against 2^n - 1: EBit3 accepts 0 to 7, so writing 9
				// leaves inRange false and returns null rather than truncating. Values above 255
				// already throw in Convert.ToByte.
				var newValueUint8 = Convert.ToByte(valueToWrite);
				var inRange = false;
				if (coeOdEntry.Value.Type == EcEniOdDataType.EBit1
					&& newValueUint8 <= Math.Pow(2, 1) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit2
						 && newValueUint8 <= Math.Pow(2, 2) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit3
						 && newValueUint8 <= Math.Pow(2, 3) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit4
						 && newValueUint8 <= Math.Pow(2, 4) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit5
						 && newValueUint8 <= Math.Pow(2, 5) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit6
						 && newValueUint8 <= Math.Pow(2, 6) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit7
						 && newValueUint8 <= Math.Pow(2, 7) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit8
						 && newValueUint8 <= Math.Pow(2, 8) - 1)
					inRange = true;
				if (inRange)
					result = newOdValue.SetUint(newValueUint8, 1);
			}
			// BIT Types
			if (coeOdEntry.Value.Type >= EcEniOdDataType.EBit9 &&
				coeOdEntry.Value.Type <= EcEniOdDataType.EBit16)
			{
				// The same check for 9- to 16-bit types stored in two bytes: EBit12 accepts up to
				// 4095, and values above 65535 throw in Convert.ToUInt16.
				var newValueUint16 = Convert.ToUInt16(valueToWrite);
				var inRange = false;
				if (coeOdEntry.Value.Type == EcEniOdDataType.EBit9
						 && newValueUint16 <= Math.Pow(2, 9) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit10
						 && newValueUint16 <= Math.Pow(2, 10) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit11
						 && newValueUint16 <= Math.Pow(2, 11) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit12
						 && newValueUint16 <= Math.Pow(2, 12) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit13
						 && newValueUint16 <= Math.Pow(2, 13) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit14
						 && newValueUint16 <= Math.Pow(2, 14) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit15
						 && newValueUint16 <= Math.Pow(2, 15) - 1)
					inRange = true;
				else if (coeOdEntry.Value.Type == EcEniOdDataType.EBit16
						 && newValueUint16 <= Math.Pow(2, 16) - 1)
					inRange = true;
				if (inRange)
					result = newOdValue.SetUint(newValueUint16, 2);
			}
			// Null signals that the value could not be represented in this type.
			return result
					   ? newOdValue
					   : null;
		}

		/// <summary>
		/// Handles text and byte-array types; for the two string types valueToWrite must be a
		/// string, since it is cast directly.
		/// </summary>
		private static EcEniOdValue UpdateStringValue(IEcEniOdEntry coeOdEntry, object valueToWrite)
		{
			var newOdValue = new EcEniOdValue {Type = coeOdEntry.Value.Type};
			var result = false;

			// VisibleString
			if (coeOdEntry.Value.Type == EcEniOdDataType.EVisibleString)
			{
				newOdValue.AsciiStringValue = (string) valueToWrite;
				// An empty string is replaced by a single NUL so the encoded raw value is not
				// empty.
				if (newOdValue.AsciiStringValue.Length == 0)
					newOdValue.AsciiStringValue = "\0";
				var visSTR = newOdValue.RawValue;
				// The raw bytes are resized to the entry's byte size, padding with zero bytes or
				// cutting off the excess, so BitSize 64 gives 8 bytes.
				Array.Resize(ref visSTR, (Int32) (coeOdEntry.BitSize/8));
				newOdValue.RawValue = visSTR;
				result = true;
			}
			// UnicodeString
			if (coeOdEntry.Value.Type == EcEniOdDataType.EUnicodeString)
			{
				newOdValue.UnicodeStringValue = (string) valueToWrite;
				var unicodeSTR = newOdValue.RawValue;
				// Unicode text is fitted to BitSize / 8 bytes in the same way.
				Array.Resize(ref unicodeSTR, (Int32) (coeOdEntry.BitSize/8));
				newOdValue.RawValue = unicodeSTR;
				result = true;
			}
			// Array types
			if (coeOdEntry.Value.Type == EcEniOdDataType.EOctetString ||
				coeOdEntry.Value.Type == EcEniOdDataType.EArrayOfInteger16 ||
				coeOdEntry.Value.Type == EcEniOdDataType.EArrayOfInteger8 ||
				coeOdEntry.Value.Type == EcEniOdDataType.EArrayOfInteger32 ||
				coeOdEntry.Value.Type == EcEniOdDataType.EArrayOfUnsigned32)
			{
				// The target buffer has the entry's byte size and starts zeroed, so fewer tokens
				// than bytes leave trailing zeros: BitSize 24 with "01 02" gives {0x01, 0x02,
				// 0x00}.
				var bytes = new byte[(Int32) (coeOdEntry.BitSize/8)];
				var parsingError = false;
				var arrayString = "";
				uint byteIndex = 0;

				// A byte array is first formatted as hex text so that both input kinds go through
				// one parser; any other input type leaves the text empty and yields a zero-filled
				// buffer.
				var value = valueToWrite as byte[]; // ByteArray as input value
				if (value != null)
				{
					arrayString = ConvertByteArrayToString(value);
				}
				var value1 = valueToWrite as string;
				if (value1 != null) // String as input value
				{
					arrayString = value1;
				}

				var bytesAsStr = arrayString.Trim().Split(' ');
				foreach (var hexByteStr in bytesAsStr)
				{
					// Empty tokens from repeated blanks are skipped.
					if (hexByteStr.Length <= 0)
						continue;
					int newByteValue;
					try
					{
						// Each token is parsed as hex; a non-hex token sets the error flag, and
						// the whole write then returns null.
						newByteValue = Convert.ToInt32(hexByteStr, 16);
					}
					catch (System.FormatException)
					{
						parsingError = true;
						break;
					}
					// Convert.ToInt32 with base 16 can return negative numbers ("FFFFFFFF" gives
					// -1) as well as values above a byte, so both bounds are checked.
					if (newByteValue < 0 || newByteValue > 255)
					{
						parsingError = true;
						break;
					}
					// More tokens than the buffer holds counts as an error rather than being
					// silently truncated.
					if (byteIndex >= bytes.Length)
					{
						parsingError = true;
						break;
					}
					bytes[byteIndex++] = byte.Parse(newByteValue + "");
				}
				if (parsingError == false)
				{
					newOdValue.RawValue = bytes;
					result = true;
				}
			}
			return result
					   ? newOdValue
					   : null;
		}

		private static EcEniOdValue UpdateEnumValue(IEcEniOdEntry coeOdEntry,
													List<EcEniOdEnumConstant> enumValues, object valueToWrite)
		{
			// valueToWrite must be a boxed int holding a list index, the same kind of index
			// ConvertOdEntryValue produces.
			if (
				InternalError.Assert(valueToWrite is int,
											 "EcTypeConverter.UpdateEnumValue: valueToWrite is not int!"))
				return null;
			var newOdValue = new EcEniOdValue {Type = coeOdEntry.Value.Type};
			var result = false;
			if (coeOdEntry.Value.Type == EcEniOdDataType.EBoolean ||
				coeOdEntry.Value.Type == EcEniOdDataType.EBit)
			{
				// Index 0 is the True item of BoolConstants, so 0 sets true and any other index
				// sets false.
				newOdValue.BooleanValue = Convert.ToInt32(valueToWrite) == 0 ? true : false;
				result = true;
			}
			else
			{
				var newValueIndex = Convert.ToInt32(valueToWrite);
				// Out-of-range indices give null; enumValues is the entry's constant list and must
				// be non-null here.
				if (newValueIndex < 0 || newValueIndex >= enumValues.Count)
				{
					return null;
				}
				var newValue = enumValues[newValueIndex].Value;
				var sizeUnknown = true;
				// The width is taken first from the current raw value: a length of 1, 2, or 3 to 4
				// bytes maps to 1, 2 or 4 bytes. Longer raw values fall through to the bit size.
				if (coeOdEntry.Value.RawValue != null && coeOdEntry.Value.RawValue.Length != 0)
				{
					if (coeOdEntry.Value.RawValue.Length <= 1)
					{
						result = newOdValue.SetUint(Convert.ToByte(newValue), 1);
						sizeUnknown = false;
					}
					else if (coeOdEntry.Value.RawValue.Length <= 2)
					{
						result = newOdValue.SetUint(Convert.ToUInt16(newValue), 2);
						sizeUnknown = false;
					}
					else if (coeOdEntry.Value.RawValue.Length <= 4)
					{
						result = newOdValue.SetUint(Convert.ToUInt32(newValue), 4);
						sizeUnknown = false;
					}
				}
				// no rawvalue or value of length 0 (e.g. bl-sensor.xml)
				if (sizeUnknown && coeOdEntry.BitSize != 0)
				{
					// Without usable raw bytes the declared bit size decides: BitSize 12 gives 2
					// bytes, and anything above 16 gives 4.
					sizeUnknown = false;
					if (coeOdEntry.BitSize <= 8)
						result = newOdValue.SetUint(Convert.ToByte(newValue), 1);
					else if (coeOdEntry.BitSize <= 16)
						result = newOdValue.SetUint(Convert.ToUInt16(newValue), 2);
					else
						result = newOdValue.SetUint(Convert.ToUInt32(newValue), 4);
				}
				if (sizeUnknown)
				{
					// As a last resort the largest constant decides, with 2 bytes as the minimum:
					// constants up to 0xffff use 2 bytes, larger ones 4.
					var maxValue = enumValues.Max(v => v.Value);
					if (maxValue <= 0xffff)
						result = newOdValue.SetUint(Convert.ToUInt16(newValue), 2);
					else
						result = newOdValue.SetUint(Convert.ToUInt32(newValue), 4);
				}
			}
			return result
					   ? newOdValue
					   : null;
		}

		/// <summary>Creates a new coe OD value with the specified value.</summary>
		/// <param name="coeOdEntry">The CoE OD entry.</param>
		/// <param name="valueToWrite">The new value for the OD value.</param>
		/// <returns>The updated OD value</returns>
		public static EcEniOdValue CreateNewCoeOdValue(IEcEniOdEntry coeOdEntry, object valueToWrite)
		{
			// The guards end the method with null when Assert returns true for a null entry or a
			// null value.
			if (
				InternalError.Assert(coeOdEntry != null,
											 "EcTypeConverter.CreateNewCoeOdValue: coeOdEntry is null!"))
				return null;
			if (
				InternalError.Assert(valueToWrite != null,
											 "EcTypeConverter.CreateNewCoeOdValue: valueToWrite is null!"))
				return null;
			// coeOdEntry.Value must be non-null, because its type chooses the branch.
			List<EcEniOdEnumConstant> enumValues = null;
			if (coeOdEntry.EnumDescription != null)
			{
				enumValues = coeOdEntry.EnumDescription.Constants;
			}
			// Number types
			if (coeOdEntry.Value.Type >= EcEniOdDataType.EByte &&
				coeOdEntry.Value.Type <= EcEniOdDataType.EReal64)
			{
				// The value type is tested before the enum description, so an enum entry whose
				// type lies in EByte..EReal64 is written here as a plain number. Format and
				// overflow exceptions become null; other exception types propagate.
				try
				{
					return UpdateNumberValue(coeOdEntry, valueToWrite);
				}
				catch (FormatException)
				{
					return null;
				}
				catch (OverflowException)
				{
					return null;
				}
			}
			// String types
			if (coeOdEntry.Value.Type == EcEniOdDataType.EVisibleString ||
				coeOdEntry.Value.Type == EcEniOdDataType.EUnicodeString ||
				coeOdEntry.Value.Type == EcEniOdDataType.EOctetString ||
				coeOdEntry.Value.Type == EcEniOdDataType.EArrayOfInteger16 ||
				coeOdEntry.Value.Type == EcEniOdDataType.EArrayOfInteger8 ||
				coeOdEntry.Value.Type == EcEniOdDataType.EArrayOfInteger32 ||
				coeOdEntry.Value.Type == EcEniOdDataType.EArrayOfUnsigned32)
			{
				// String and array types report parse errors by a null result rather than by
				// exceptions.
				return UpdateStringValue(coeOdEntry, valueToWrite);
			}
			// Enum type
			if (coeOdEntry.Value.Type == EcEniOdDataType.EBoolean ||
				coeOdEntry.Value.Type == EcEniOdDataType.EBit ||
				coeOdEntry.EnumDescription != null)
			{
				// Boolean, BIT and the remaining enum entries expect a list index.
				return UpdateEnumValue(coeOdEntry, enumValues, valueToWrite);
			}
			// Any other type cannot be written and gives null.
			return null;
		}

		/// <summary>Converts a byte array to string.</summary>
		/// <param name="data">The byte array.</param>
		/// <returns>The String holding the bytes in XX XX XX XX format or empty string if the byte array is null</returns>
		public static string ConvertByteArrayToString(byte[] data)
		{
			// BitConverter writes "01-AB", and replacing the dashes yields "01 AB"; null gives an
			// empty string.
			return data != null
					   ? BitConverter.ToString(data).Replace("-", " ")
					   : "";
		}

		/// <summary>Converts a string (with no blanks) to byte array</summary>
		/// <param name="data">The string</param>
		/// <returns>The converted byte array or null in case of an error</returns>
		public static byte[] ConvertStringToByteArrayNoBlanks(string data)
		{
			// Guard: returns null when Assert returns true for null data.
			if (
				InternalError.AssertArgument(data != null,
													 "EcTypeConverter.ConvertStringToByteArrayNoBlanks(): data is null!"))
				return null;
			try
			{
				var resultInputString = "";
				// Splits the text into two-character pairs, so "0A1B" becomes "0A 1B " and the
				// trailing blank is trimmed later. An odd length makes the last Substring throw,
				// which is caught below, so "0A1" gives null.
				for (var i = 0; i < data.Length; i += 2)
				{
					resultInputString += data.Substring(i, 2);
					resultInputString += " ";
				}
				return ConvertStringToByteArray(resultInputString);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>Converts a string to byte array</summary>
		/// <param name="data">The string</param>
		/// <returns>The converted byte array or null in case of an invalid string value</returns>
		public static byte[] ConvertStringToByteArray(string data)
		{
			// Null or empty text gives null.
			if (String.IsNullOrEmpty(data))
				return null;
			// Tokens are separated by single blanks; a doubled blank yields an empty token, whose
			// conversion fails and makes the method return null.
			var chunks = data.Trim().Split(' ');
			if (chunks.Length == 0)
				return null;
			var res = new byte[chunks.Length];
			for (var i = 0; i < chunks.Length; i++)
			{
				int number;
				try
				{
					// Each token is parsed as hex, so "01 ab ff" gives {0x01, 0xAB, 0xFF}; any
					// failure returns null for the whole string.
					number = Convert.ToInt32(chunks[i], 16);
				}
				catch (Exception)
				{
					return null;
				}
				// Base-16 conversion accepts up to eight digits and can produce negative numbers,
				// so anything outside one byte is rejected.
				if (number < 0 || number > 255)
				{
					return null;
				}
				res[i] = byte.Parse(number + "");
			}
			return res;
		}

		/// <summary>Converts a byte array in a system object to string. Only a string holding the bytes is converted.</summary>
		/// <param name="data">The system object containing the bytes</param>
		/// <returns>Returns the String with the bytes separated by blanks of empty string in case of an input error</returns>
		public static string ConvertToByteArrayAsString(object data)
		{
			try
			{
				// Only strings are normalised; other objects give an empty string.
				var data1 = data as string;
				if (data1 == null)
					return "";

				if (data1.Length > 0)
				{
					byte[] convertedBytes;
					// A blank-free string of at least four characters is read as packed hex pairs;
					// shorter or blank-containing text is read as blank-separated tokens. So
					// "0a1b" gives "0A 1B", "ab" gives "AB", and "abc" (read as 0xABC, above 255)
					// gives an empty string.
					if (data1.Length >= 4 && data1.IndexOf(' ') == -1)
						convertedBytes = ConvertStringToByteArrayNoBlanks(data1);
					else
						convertedBytes = ConvertStringToByteArray(data1);
					if (convertedBytes != null)
					{
						return ConvertByteArrayToString(convertedBytes);
					}
				}
				return "";
			}
			catch (Exception)
			{
				return "";
			}
		}

		/// <summary>Converts an EcEniOdValue to byte array string.
		/// </summary>
		/// <param name="coeOdObject">The EcEniOdObject with its EcEniOdEntry, EnumConstants and so on.</param>
		/// <param name="newValue">The new value being set.</param>
		public static string ConvertOdEntryValueToByteArrayString(IEcEniOdEntry coeOdObject, object newValue)
		{
			// Turns an editor value into the raw bytes it would produce, as blank-separated hex,
			// by going through CreateNewCoeOdValue.
			if (
				InternalError.Assert(coeOdObject != null,
											 "EcTypeConverter.CoeOdEntryValueToByteArrayString: coeOdObject is null!"))
				return null;
			if (
				InternalError.Assert(newValue != null,
											 "EcTypeConverter.CoeOdEntryValueToByteArrayString: newValue is null!"))
				return null;
			// create a new oden value with new value
			var newOdValue = CreateNewCoeOdValue(coeOdObject, newValue);
			// An unwritable value gives an empty string, distinct from the null returned by the
			// guards.
			if (newOdValue == null)
				return "";
			return ConvertByteArrayToString(newOdValue.RawValue);
		}

		/// <summary>Converts a byte array string to the data value of a CoE OD entry.</summary>
		/// <param name="coeOdObject">The EcEniOdObject with its EcEniOdEntry, EnumConstants and so on.</param>
		/// <returns>The data value.</returns>
		public static object ConvertOdEntryByteArrayStringToValue(IEcEniOdEntry coeOdObject, string newValue)
		{
			// These guards return false, not null, so callers receive a boxed bool on bad
			// arguments.
			if (
				InternalError.Assert(coeOdObject != null,
											 "EcTypeConverter.CoeOdEntryByteArrayStringToValue: coeOdObject is null!"))
				return false;
			if (
				InternalError.Assert(newValue != null,
											 "EcTypeConverter.CoeOdEntryByteArrayStringToValue: newValue is null!"))
				return false;
			// create byte array from string
			var oldByteArrayValue = coeOdObject.Value.RawValue;
			// The entry's raw bytes are replaced for the duration of the call so that
			// ConvertOdEntry decodes the new bytes with the entry's type and enum rules. An
			// invalid string sets them to null, which ConvertOdEntryValue handles through its
			// missing-data path.
			coeOdObject.Value.RawValue = ConvertStringToByteArray(newValue);

			var result = ConvertOdEntry(coeOdObject);

			// restore old byte array if necessary
			coeOdObject.Value.RawValue = oldByteArrayValue;
			return result;
		}

		/// <summary>Converts an EcEniOdEntryValue to a String.</summary>
		/// <param name="coeOdObject">The EcEniOdObject with its EcEniOdEntry, EnumConstants and so on.</param>
		/// <returns>Value of the EcEniOdEntryValue as string.</returns>
		public static string ConvertOdEntryValueToString(IEcEniOdEntry coeOdObject, object newValue)
		{
			if (
				InternalError.Assert(coeOdObject != null,
											 "EcTypeConverter.CoeOdEntryValueToString: coeOdObject is null!"))
				return null;
			if (
				InternalError.Assert(newValue != null,
											 "EcTypeConverter.CoeOdEntryValueToString: newValue is null!"))
				return null;
			// create a new oden value with new value
			var newOdValue = CreateNewCoeOdValue(coeOdObject, newValue);
			if (newOdValue == null)
				return "";

			return ConvertOdEntryToStringForInitCmds(coeOdObject, newOdValue);
		}

		/// <summary>Converts an EcEniOdEntryValue to a formatted string.</summary>
		/// <param name="coeOdObject">The EcEniOdObject with its EcEniOdEntry, EnumConstants and so on.</param>
		/// <param name="newValue">The new value being set.</param>
		/// <returns>Formatted value of the EcEniOdEntryValue as string.</returns>
		public static string ConvertOdEntryValueToFormattedString(IEcEniOdEntry coeOdObject, object newValue)
		{
			if (
				InternalError.Assert(coeOdObject != null,
											 "EcTypeConverter.CoeOdEntryValueToFormattedString: coeOdObject is null!"))
				return null;
			if (
				InternalError.Assert(newValue != null,
											 "EcTypeConverter.CoeOdEntryValueToFormattedString: newValue is null!"))
				return null;
			// Only RawValue is swapped in, so the entry keeps its type. Formatting goes through
			// ConvertOdEntryToString, which gives display text such as "26 (0x1A)" in smart mode.
			var newOdValue = CreateNewCoeOdValue(coeOdObject, newValue);
			if (newOdValue == null)
				return "";

			//backup oldOdValue
			var oldByteArrayValue = coeOdObject.Value.RawValue;

			//new odObject value that is to be displayed correctly formatted
			coeOdObject.Value.RawValue = newOdValue.RawValue;
			// formatted number string
			var numberAsString = ConvertOdEntryToString(coeOdObject);
			// restore old odValue
			coeOdObject.Value.RawValue = oldByteArrayValue;

			return numberAsString;
		}

		/// <summary>Converts a decimal or hex string to ulong value</summary>
		/// <param name="num">the decimal or hex (with 0x) number as string</param>
		/// <param name="signed">flag, if the number is signed</param>
		/// <returns></returns>
		public static ulong ConvertNum(string num, bool signed = false)
		{
			// Null or unparsable text gives 0, so a result of 0 does not distinguish an error from
			// a real zero.
			if (num == null)
				return 0;
			// A lower-case 0x prefix selects hex, so "0x1F" gives 31. The check is case-sensitive,
			// so "0X1F" takes the decimal path and gives 0.
			if (num.StartsWith("0x"))
			{
				ulong valParsed;
				if (UInt64.TryParse(num.Replace("0x", ""), NumberStyles.AllowHexSpecifier,
									null, out valParsed))
				{
					return valParsed;
				}
			}
			else
			{
				if (signed)
				{
					// Signed text is parsed as a long and cast to ulong, so under the default
					// unchecked arithmetic "-1" comes back as 18446744073709551615.
					Int64 number;
					if (Int64.TryParse(num, out number))
					{
						return (ulong) number;
					}
					return 0;
				}
				ulong number1;
				if (UInt64.TryParse(num, out number1))
				{
					return number1;
				}
			}
			return 0;
		}

		/// <summary>Gets the specified bit of the byte.</summary>
		/// <param name="b">The byte.</param>
		/// <param name="bitNumber">The bit number.</param>
		public static bool GetBit(byte b, int bitNumber)
		{
			// Example: b = 0x05 with bitNumber 2 tests the mask 0x04 and returns true.
			return (b & (1 << bitNumber)) != 0;
		}

		/// <summary>Sets or resets the specified bit of the byte.</summary>
		/// <param name="target">The byte.</param>
		/// <param name="bitNumber">The bit number.</param>
		/// <param name="value">The bit value.</param>
		public static void SetBits(ref byte target, int bitNumber, bool value)
		{
			// Example: target 0x05, bitNumber 0 and value false give 0x05 & ~0x01 = 0x04; value
			// true with bitNumber 1 gives 0x07.
			if (value)
				target = (byte) (target | (byte) (1 << bitNumber));
			else
				target = (byte) (target & ~(byte) (1 << bitNumber));
		}

		private static string ConvertValueToString(object value, uint bitLength, bool useHexFormat)
		{
			try
			{
				// Booleans become the bytes 1 or 0 first, so both formats print digits.
				if (value is bool)
				{
					value = (bool) value
								? (byte) 1
								: (byte) 0;
				}
				if (useHexFormat)
				{
					// Values of at most 8 bits always get two hex digits; wider values get 2, 4 or
					// 8 digits by runtime type, so a UInt16 of 300 gives "0x012C". X8 is a
					// minimum, so 64-bit values may print more digits.
					if (bitLength <= 8)
						return string.Format("0x{0:X2}", value);
					if (value is byte)
						return string.Format("0x{0:X2}", value);
					if (value is UInt16)
						return string.Format("0x{0:X4}", value);
					if (value is UInt32)
						return string.Format("0x{0:X8}", value);
					if (value is UInt64)
						return string.Format("0x{0:X8}", value);
					if (value is sbyte)
						return string.Format("0x{0:X2}", value);
					if (value is Int16)
						return string.Format("0x{0:X4}", value);
					if (value is Int32)
						return string.Format("0x{0:X8}", value);
					if (value is Int64)
						return string.Format("0x{0:X8}", value);
					return string.Format("0x{0:X8}", value);
				}
				return value.ToString();
			}
			catch (Exception ex)
			{
				// Formatting errors, such as a hex format applied to a non-integral value, are
				// logged and shown as a dash.
				LogManager.GlobalLogger.LogException(string.Format("EcTypeConverter.ConvertValueToString({0})", value),
													 ex);
				return "-";
			}
		}

		/// <summary>Converts a numeric value to string</summary>
		/// <param name="value">The numeric value</param>
		/// <param name="bitLength">The bit length</param>
		/// <returns></returns>
		public static string ConvertNumericValueToString(object value, uint bitLength)
		{
			// Guard: returns null when Assert returns true for a null value.
			if (
				InternalError.Assert(value != null,
											 "EcTypeConverter.ConvertNumericValueToString: value is null!"))
				return null;
			// Byte arrays have no numeric form and show as a dash.
			if (value is byte[])
				return "-";
			var decValue = ConvertValueToString(value, bitLength, false);
			var hexValue = ConvertValueToString(value, bitLength, true);
			// Combines decimal and hex, so a UInt16 of 300 with bitLength 16 gives "300 (0x012C)".
			return string.Format("{0} ({1})", decValue, hexValue);
		}

		/// <summary>Generates a type string using the bit length of the CoE OD entry</summary>
		/// <param name="c">the bit length</param>
		/// <returns>the type as string</returns>
		public static string GenerateTypeByLength(uint c)
		{
			if (
				InternalError.Assert(c > 0,
											 "EcTypeConverter.GenerateTypeByLength: bit length > 0!"))
				return "UNKNOWN";
			// Whole-byte lengths map to unsigned type names; other multiples of 8 become byte
			// arrays, so 80 gives "ARRAY [0..9] OF BYTE".
			if (c%8 == 0)
			{
				if (c == 8)
					return "USINT";
				if (c == 16)
					return "UINT";
				if (c == 24)
					return "UINT24";
				if (c == 32)
					return "UDINT";

				if (c == 40)
				{
					return "UINT40";
				}
				if (c == 48)
					return "UINT48";

				if (c == 56)
				{
					return "UINT56";
				}

				if (c == 64)
					return "ULINT";
				var size = c/8;
				return "ARRAY [0.." + (size - 1) + "] OF BYTE";
			}
			// Lengths that are not whole bytes get a BITn name only past this guard on c <= 16, so
			// 12 gives "BIT12".
			if (
				InternalError.Assert(c <= 16,
											 "EcTypeConverter.GenerateTypeByLength: bit length > 16!"))
				return "UNKNOWN";
			return string.Format("BIT{0}", c);
		}

		/// <summary>Creates a hash on the passed string</summary>
		/// <param name="data">the data to create the hash</param>
		/// <returns></returns>
		public static string GenerateHash(string data)
		{
			return EcHash.Compute(data);
		}

		/// <summary>
		/// Shared list held by a readonly reference, whose order is relied on: index 0 must be True
		/// and index 1 False to match ConvertOdEntryValue and UpdateEnumValue, while
		/// ConvertOdEntryToStringForInitCmds matches by Value. ConvertEnumConstants hands out
		/// copies.
		/// </summary>
		public static readonly List<EcEniOdEnumConstant> BoolConstants = new List<EcEniOdEnumConstant>
																			{
																				new EcEniOdEnumConstant
																					{Name = "True", Value = 1},
																				new EcEniOdEnumConstant
																					{Name = "False", Value = 0}
																			};


		#endregion
	}
}
