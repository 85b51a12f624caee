/*
 * Converts between a stored integer value and its text in a chosen display format at 16-bit or
 * 32-bit width. The formats are signed or unsigned decimal, binary, hex, float bits and ASCII
 * bytes. Convert reads values[0] as the raw value, values[1] as the format and values[2] as the
 * width, and stores the format and width in fields. ConvertBack reads those fields, so it relies
 * on an earlier Convert on the same instance, or on a subclass that sets them. ConvertBack returns
 * a decimal string in slot 0 and Binding.DoNothing in the other two slots, so the format and width
 * sources are never written back.
 */
using PelreLin.DranoVel.Programming.Address.Edit;
using PelreLin.DIAStudio.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class DisplayFormatConverter : IMultiValueConverter
    {
        #region [ Converter methods ]

        public object Convert(object[] values, Type targetType, object parameter,
                              CultureInfo culture)
        {
            string displayValue = string.Empty;
            // The "Unused" marker is returned unchanged before any parsing.
            if (values[0].ToString() == "Unused")
            {
                displayValue = "Unused";
                return displayValue;
            }

            // Without a usable value, format and width, the result is the empty string.
            if (values[1] != null && values[1] != System.Windows.DependencyProperty.UnsetValue &&
                values[2] != System.Windows.DependencyProperty.UnsetValue)
            {
                if (values[2] != null && values[0] != System.Windows.DependencyProperty.UnsetValue && values[0] != null)
                {
                    currentFormat = (EditDisplayFormat)values[1];
                    currentBit = (EditDisplayBit)values[2];

                    //  Data process
                    ushort tempUshort = 0;
                    uint tempUint = 0;
                    int tempInt = 0;
                    long tempLong = 0;

                    // The value is clamped to the signed range of the width, and the clamped text
                    // is written back into values[0], so SignedDecimal shows the clamped number.
                    // Example: 40000 at 16 bits becomes 32767. Text that is not a number makes
                    // long.Parse throw.
                    if (currentBit == EditDisplayBit.Bit16)
                    {
                        if (long.Parse(values[0].ToString()) > short.MaxValue)
                        {
                            values[0] = short.MaxValue.ToString();
                        }
                        else if (long.Parse(values[0].ToString()) < short.MinValue)
                        {
                            values[0] = short.MinValue.ToString();
                        }

                        // The cast reads the signed value as unsigned. Example: -1 becomes 65535,
                        // so binary and hex show 16 bits with no sign extension.
                        tempUshort = (ushort)short.Parse(values[0].ToString());
                        tempInt = int.Parse(tempUshort.ToString());
                    }
                    else
                    {
                        if (long.Parse(values[0].ToString()) > int.MaxValue)
                        {
                            values[0] = int.MaxValue.ToString();
                        }
                        else if (long.Parse(values[0].ToString()) < int.MinValue)
                        {
                            values[0] = int.MinValue.ToString();
                        }

                        // Same at 32 bits: -1 becomes 4294967295 in both tempUint and tempLong, so
                        // the binary text has 32 ones rather than 64.
                        tempUint = (uint)int.Parse(values[0].ToString());
                        tempLong = long.Parse(tempUint.ToString());
                    }

                    switch (((EditDisplayFormat)values[1]))
                    {
                        case EditDisplayFormat.SignedDecimal:
                            displayValue = values[0].ToString();
                            break;

                        case EditDisplayFormat.UnsignedDecimal:
                            if (currentBit == EditDisplayBit.Bit16)
                            {
                                displayValue = tempUshort.ToString();
                            }
                            else
                            {
                                displayValue = tempUint.ToString();
                            }

                            break;

                        case EditDisplayFormat.Binary:
                            if (currentBit == EditDisplayBit.Bit16)
                            {
                                // No leading zeros are added. Example: 5 gives "101".
                                displayValue = System.Convert.ToString(tempInt, 2);
                            }
                            else
                            {
                                displayValue = System.Convert.ToString(tempLong, 2);
                            }

                            break;

                        case EditDisplayFormat.Hexadecimal:
                            if (currentBit == EditDisplayBit.Bit16)
                            {
                                displayValue = System.Convert.ToString(tempInt, 16);
                            }
                            else
                            {
                                displayValue = System.Convert.ToString(tempLong, 16);
                            }
                            // Example: 255 gives "FF".
                            displayValue = displayValue.ToUpper();
                            break;

                        case EditDisplayFormat.Floating:
                            {
                                // The bytes of the clamped 32-bit integer are read as a float, and
                                // a failed parse gives 0. Example: 1065353216 shows as 1.
                                int.TryParse(values[0].ToString(), out int temp);
                                float floatvalue = BitConverter.ToSingle(BitConverter.GetBytes(temp), 0);
                                displayValue = floatvalue.ToString(Conversion.IecCulture);
                            }
                            break;

                        case EditDisplayFormat.ASCII:
                            {
                                int.TryParse(values[0].ToString(), out int temp);
                                // All four bytes of the integer are taken in the machine's byte
                                // order, even at 16 bits, and zero bytes are then dropped.
                                // Example: 16961 (0x4241) gives "AB".
                                Byte[] decodeValue = BitConverter.GetBytes(temp);
                                displayValue = Encoding.ASCII.GetString(decodeValue);

                                // If 0x00 at end, delete it.
                                displayValue = displayValue.Replace("\0", string.Empty);
                            }
                            break;
                    }
                }
            }

            return displayValue;
        }

        /// <summary>
        /// Turns display text back into a decimal string using currentFormat and currentBit. Any
        /// exception, including one from a null value or from a targetTypes array with fewer than
        /// three slots, makes all three outputs Binding.DoNothing, so the source keeps its value.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                    CultureInfo culture)
        {
            object[] baseValue = new object[targetTypes.Count()];

            try
            {
                if (value.ToString() == "Unused")
                {
                    baseValue[0] = Binding.DoNothing;
                    baseValue[1] = Binding.DoNothing;
                    baseValue[2] = Binding.DoNothing;
                    return baseValue;
                }

                // For empty text, slot 0 stays null and null is returned as the new value.
                if (!string.IsNullOrEmpty(value?.ToString()))
                {
                    // Filter space
                    value = value.ToString().Replace(" ", string.Empty);
                    // Spaces and underscores act as separators. Example: "16#FF_FF" becomes
                    // "16#FFFF".
                    value = value.ToString().Replace("_", string.Empty);
                    //  If value has base (16# or 2#)
                    if (value.ToString().IndexOf("#") != -1)
                    {
                        int baseCutIndex = value.ToString().IndexOf("#");
                        string subBase = value.ToString().Substring(0, baseCutIndex);
                        // The out argument is the field itself, so currentFormat changes for this
                        // call and for later calls. An unknown prefix still sets it to
                        // SignedDecimal and leaves the text, "#" included, untouched.
                        if (TryGetFormatByBase(subBase, out currentFormat))
                        {
                            value = value.ToString().Substring(baseCutIndex + 1, value.ToString().Length - baseCutIndex - 1);
                        }
                    }

                    switch (currentFormat)
                    {
                        case EditDisplayFormat.SignedDecimal:
                            // Signed decimal text is passed on as typed, without being parsed.
                            baseValue[0] = value.ToString();
                            break;

                        case EditDisplayFormat.UnsignedDecimal:
                            baseValue[0] = ConvertToSystem(value.ToString(), 10, currentBit);
                            break;

                        case EditDisplayFormat.Binary:
                            baseValue[0] = ConvertToSystem(value.ToString(), 2, currentBit);
                            break;

                        case EditDisplayFormat.Hexadecimal:
                            baseValue[0] = ConvertToSystem(value.ToString(), 16, currentBit);
                            break;

                        case EditDisplayFormat.Floating:
                            {
                                // The text is parsed with the IEC culture, a failed parse gives 0,
                                // and the float's bit pattern is stored as an integer. Example:
                                // "1" gives 1065353216.
                                float.TryParse(value.ToString(), NumberStyles.Float, Conversion.IecCulture, out float tempfloat);
                                int converValue = BitConverter.ToInt32(BitConverter.GetBytes(tempfloat), 0);
                                baseValue[0] = converValue.ToString();
                            }
                            break;

                        case EditDisplayFormat.ASCII:
                            {
                                Encoding ascii = Encoding.ASCII;
                                Byte[] tempValueByte = ascii.GetBytes(value.ToString());
                                // Characters are packed into 2 or 4 zero-padded bytes. Example:
                                // "AB" at 16 bits gives bytes 41 42, read as 16961. Text longer
                                // than the buffer makes Array.Copy throw, and the catch turns that
                                // into DoNothing.
                                byte[] buff = new byte[currentBit == EditDisplayBit.Bit16 ? 2 : 4];
                                Array.Copy(tempValueByte, 0, buff, 0, tempValueByte.Length);
                                tempValueByte = buff;

                                string tempResult = currentBit == EditDisplayBit.Bit16 ? BitConverter.ToInt16(tempValueByte, 0).ToString() :
                                                                                         BitConverter.ToInt32(tempValueByte, 0).ToString();
                                baseValue[0] = tempResult;
                            }
                            break;
                    }
                }

                baseValue[1] = Binding.DoNothing;
                baseValue[2] = Binding.DoNothing;
                return baseValue;
            }
            catch
            {
                baseValue[0] = Binding.DoNothing;
                baseValue[1] = Binding.DoNothing;
                baseValue[2] = Binding.DoNothing;
                return baseValue;
            }
        }

        /// <summary>
        /// Parses the text as unsigned in the given base at the given width, then casts it to
        /// signed. Example: "FFFF" at 16 bits gives -1 and "8000" gives -32768. Values too large
        /// for the width throw, and ConvertBack catches that.
        /// </summary>
        private string ConvertToSystem(string value, int system, EditDisplayBit bit)
        {
            value = value.Replace(" ", string.Empty);
            if (bit == EditDisplayBit.Bit16)
            {
                return ((short)System.Convert.ToUInt16(value, system)).ToString();
            }
            else
            {
                return ((int)System.Convert.ToUInt32(value, system)).ToString();
            }
        }

        /// <summary>
        /// Recognises only the prefixes "2" and "16"; anything else returns false together with
        /// SignedDecimal.
        /// </summary>
        private bool TryGetFormatByBase(string baseValue, out EditDisplayFormat resultFormat)
        {
            if (baseValue == "2")
            {
                resultFormat = EditDisplayFormat.Binary;
                return true;
            }
            else if (baseValue == "16")
            {
                resultFormat = EditDisplayFormat.Hexadecimal;
                return true;
            }
            else
            {
                resultFormat = EditDisplayFormat.SignedDecimal;
                return false;
            }
        }

        #endregion [ Converter methods ]

        #region [ Fields ]

        /// <summary>
        /// Shared between Convert and ConvertBack on the same instance; it is protected so a
        /// subclass can set it in advance.
        /// </summary>
        protected EditDisplayFormat currentFormat;

        protected EditDisplayBit currentBit;

        #endregion [ Fields ]
    }
}
