/*
 * Works out which registers to read when monitoring, stores the replies and formats them for
 * display, and splits strings into register writes. GetWordRegister turns each key of
 * registerRecordList into an entry in communicationRegisterWordList and resolves it to a hex
 * register address. The ShowBitRegisterData and ShowWordRegisterData callbacks write the returned
 * bytes back into the RecordByte stored under the same key. GetRegisterValue reads those records
 * and formats them. WriteRegValueAdaptorCorner works the other way: it splits a string into
 * two-byte writes to consecutive register offsets, the same offsets that the read side builds from
 * ".n" key suffixes.
 */
using System;
using Addressing = PelreLin.DranoVel.Programming.Address.Addressing;
using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;
using System.Text;
using CommunicationRegisterInfo = PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo;

namespace PelreLin.DranoVel.Quamevik.Function.Communication.Monitor
{
    public class MonitorAdaptorCorner : MonitorAdaptor
    {
        /// <summary>
        /// Bit registers use the base class collection with no change.
        /// </summary>
        protected override void GetBitRegister()
        {
            base.GetBitRegister();
        }

        protected override void GetWordRegister()
        {
            // The loop runs over a new dictionary built from registerRecordList, so records added
            // or replaced by the Show callbacks during the loop do not affect it.
            foreach (var item in new ConcurrentDictionary<string, RecordByte>(registerRecordList))
            {
                int extensionLength = 0;
                string varAddress = item.Key;
                // A key such as "X.4" splits into base address "X" and extension length 4;
                // int.Parse throws if the text after the last dot is not a number.
                if (item.Key.Contains("."))
                {
                    String[] strArray = item.Key.Split('.');
                    extensionLength = int.Parse(strArray.Last());
                    varAddress = strArray.First();
                }
                Addressing currAddressing;
                if (AddressManager.ValidateAddressFormat(varAddress, out currAddressing))
                {
                    // Only word, byte, D, L, ASCII and StringEx size units produce a read entry;
                    // keys with any other unit are skipped.
                    if (currAddressing.SizeUnit == PelreLin.DIAStudio.Programming.Address.SizeUnit.W
                        || currAddressing.SizeUnit == PelreLin.DIAStudio.Programming.Address.SizeUnit.B
                        || currAddressing.SizeUnit == PelreLin.DIAStudio.Programming.Address.SizeUnit.D
                        || currAddressing.SizeUnit == PelreLin.DIAStudio.Programming.Address.SizeUnit.L
                        || (currAddressing.SizeUnit == PelreLin.DIAStudio.Programming.Address.SizeUnit.ASCII && varAddress.IndexOf(".") == -1)
                        || (currAddressing.SizeUnit == PelreLin.DIAStudio.Programming.Address.SizeUnit.StringEx && varAddress.IndexOf(".") == -1))
                    {
                        CommunicationRegisterInfo registerInfo = new CommunicationRegisterInfo();
                        var iecRegister = GetIecAddressToAhAddressEvent(varAddress);
                        var varValue = AddressManager.TryGetDataTypeFromAddressEvent(varAddress);
                        if (extensionLength > 0)
                        {
                            // With LengthNumber 100 and extension 4, this builds
                            // "%"+Location+"104", and that register's resolved address replaces
                            // the base one.
                            string extensionAddress = "%" + currAddressing.Location + (currAddressing.LengthNumber + extensionLength);
                            iecRegister = GetIecAddressToAhAddressEvent(extensionAddress);
                        }
                        // A resolved address that is null, empty or still contains "%" gets no
                        // address; it is added with only the base address as its name.
                        if (iecRegister != null && iecRegister != string.Empty && !iecRegister.Contains("%"))
                        {
                            // The full key, including any ".n" suffix, is used as the name so the
                            // reply can be matched back to its registerRecordList entry.
                            registerInfo.RegisterName = item.Key;
                            // The resolved address is parsed as hexadecimal; non-hex text makes
                            // Convert throw.
                            registerInfo.RegisterAddress = Convert.ToUInt32(iecRegister, 16);
                            if (varValue is StringType)
                            {
                                // Values of string type are read two bytes per register, whatever
                                // the size unit.
                                registerInfo.SetValueByteLength(2);
                            }
                            else
                            {
                                registerInfo.SetValueByteLength(GetByteSize(currAddressing.SizeUnit));
                            }
                        }
                        else
                            registerInfo.RegisterName = varAddress;
                        communicationRegisterWordList.Add(registerInfo);
                    }
                    
                }
                

            }
        }

        /// <summary>
        /// A status equal to default(ResultStatus) is counted as an error through
        /// CheckShowRegisterDataErrorCount; any other status stores each returned bit.
        /// </summary>
        protected virtual void ShowBitRegisterData(Dictionary<string, BitRegisterEntry> bitRegisterDictionary,
            ResultStatus arg2)
        {
            if (arg2 != default(ResultStatus))
            {
                foreach (var item in bitRegisterDictionary.ToDictionary(item => item.Key))
                {
                    BitRegisterEntry data;
                    if (bitRegisterDictionary.TryGetValue(item.Key, out data))
                    {
                        byte[] _byte = new byte[BitConverter.GetBytes(data.getBoolValue()).Length];
                        // BitConverter.GetBytes(bool) gives one byte: 1 for true, 0 for false.
                        _byte = BitConverter.GetBytes(data.getBoolValue());

                        // Only keys that are already in registerRecordList are updated; a null
                        // record there is replaced by a new RecordByte before the bit is set.
                        if (registerRecordList.ContainsKey(item.Key))
                        {
                            RecordByte record = registerRecordList[item.Key];
                            if (record == null)
                            {
                                record = new RecordByte();
                            }
                            record.SetBit(_byte);
                            registerRecordList[item.Key] = record;
                        }
                    }
                }
            }
            else
            {
                CheckShowRegisterDataErrorCount(arg2);
            }
        }

        /// <summary>
        /// Like ShowBitRegisterData, a default status goes to error counting and any other status
        /// stores each word, but only under keys already in registerRecordList.
        /// </summary>
        protected override void ShowWordRegisterData(Dictionary<string, WordRegisterEntry> wordRegisterDictionary,
            ResultStatus arg2)
        {
            if (arg2 != default(ResultStatus))
            {
                foreach (var item in wordRegisterDictionary.ToDictionary(item => item.Key))
                {
                    WordRegisterEntry data;
                    if (wordRegisterDictionary.TryGetValue(item.Key, out data))
                    {
                        byte[] _byte = new byte[data.RawData.Length];
                        // RawData is used on little-endian hosts and ReverseRawData otherwise, so
                        // the stored byte order does not depend on the platform.
                        if (System.BitConverter.IsLittleEndian)
                            _byte = data.RawData;
                        else
                        {
                            _byte = data.ReverseRawData;
                        }

                        if (registerRecordList.ContainsKey(item.Key))
                        {
                            Addressing registerAddress;
                            // The return value is ignored; the null check further down covers an
                            // address that was not set.
                            AddressManager.ValidateAddressFormat(item.Key, out registerAddress);
                            RecordByte record = registerRecordList[item.Key];
                            if (record == null)
                            {
                                record = new RecordByte();
                            }

                            if (item.Key.StartsWith("HC"))
                            {
                                // Keys starting with "HC" always store the reversed bytes,
                                // whatever the host's byte order.
                                record.SetWord(data.ReverseRawData);
                            }
                            else if (registerAddress != null && registerAddress.SizeUnit == SizeUnit.B)
                            {
                                // Byte-sized addresses are stored through SetByte with their size
                                // unit; all other registers are stored as words.
                                record.SetByte(_byte, registerAddress.SizeUnit);
                            }
                            else
                            {
                                record.SetWord(_byte);
                            }

                            registerRecordList[item.Key] = record;
                        }
                    }
                }
            }
            else
            {
                CheckShowRegisterDataErrorCount(arg2);
            }
        }

        /// <summary>
        /// This method have modified to fit the Corner's requirements
        /// </summary>
        public override string GetRegisterValue(string register, DisplayFormat format, DisplayBit size,
            int floatingCount, int stringTypeLength, bool isIecDecimalPlace = false)
        {
            // Strings are built from several two-byte records; every other request formats the
            // single record stored under the register name.
            if (format == DisplayFormat.String && stringTypeLength > 0)
            {
                var wordBytes = Enumerable.Repeat((byte)0, stringTypeLength).ToArray();

                Addressing currAddressing = null;
                string currRegister = null;
                // This is the register count rounded up: for a length of 5, 5/2 gives 2, and the
                // odd remainder raises it to 3.
                int regIndex = (stringTypeLength / 2);

                if (stringTypeLength % 2 > 0)
                {
                    regIndex++;
                }

                // A null AddressManager or an invalid address skips the string path and returns an
                // empty string at the end.
                if (AddressManager?.ValidateAddressFormat(register, out currAddressing) ?? false)
                {
                    for (int i = 0; i < regIndex; i++)
                    {
                        // For i = 0, 1, 2 this gives keys ending ".0", ".2" and ".4". These match
                        // the ".n" keys that GetWordRegister resolves to offset registers.
                        currRegister = "%" + currAddressing.Location +
                                       (int.Parse(currAddressing.Length).ToString()) + "."
                                       + (2 * i).ToString();

                        if (registerRecordList.ContainsKey(currRegister))
                        {
                            var data = registerRecordList[currRegister];
                            if (data != null)
                            {
                                if (size == DisplayBit.BYTE)
                                {
                                    var buffer = data.GetByteByDisplayBit(size);

                                    // On the last register of an odd length, only the first byte
                                    // is kept, so wordBytes never overruns.
                                    if (((2 * i)) < stringTypeLength)
                                    {
                                        wordBytes[(2 * i)] = buffer[0];
                                    }

                                    if (((2 * i) + 1) < stringTypeLength)
                                    {
                                        wordBytes[(2 * i) + 1] = buffer[1];
                                    }

                                }
                                else
                                {
                                    // Any missing or null record, or any size other than BYTE,
                                    // stops the whole read with an empty string.
                                    return string.Empty;
                                }
                            }
                            else
                            {
                                return string.Empty;
                            }
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }

                    // The last byte is left out of the decoded text. A length of 1 gives a single
                    // space, and a length of 6 decodes 5 bytes.
                    int stringSize = stringTypeLength - 1;
                    var actualValue = string.Empty;
                    if (stringSize > -1)
                    {
                        if (stringSize == 0)
                        {
                            actualValue = " ";
                        }
                        else
                        {
                            byte[] normalizedBytes;
                            Conversion.TryNormalizeASCIIString(wordBytes, out normalizedBytes);

                            // The bytes are decoded with the system default ANSI code page. That
                            // is the same encoding WriteRegValueAdaptorCorner uses to produce
                            // them.
                            actualValue = Encoding.Default.GetString(normalizedBytes, 0, stringSize);
                        }
                    }

                    return actualValue;
                }
            }
            else
            {
                if (registerRecordList.ContainsKey(register))
                {
                    var data = registerRecordList[register];
                    if (data != null)
                    {
                        var buffer = data.GetByteByDisplayBit(size);

                        if (buffer != null && buffer.Length > 0)
                        {
                            // Non-string values are formatted only when the record returns a
                            // non-empty buffer for the requested size; otherwise the result is an
                            // empty string.
                            return FormatConvert(buffer, size, format, floatingCount);
                        }
                    }
                }
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Builds string writes as two-byte register values, using its own copies of the adaptor and
    /// address manager that are also passed to the base class.
    /// </summary>
    public class WriteRegValueAdaptorCorner : WriteRegValueAdaptor
    {
        private MonitorAdaptor monitorAdaptor;
        private AddressManager addressManager;

        public WriteRegValueAdaptorCorner(MonitorAdaptor monitorAdaptor,
            AddressManager addressManager) : base(monitorAdaptor, addressManager)
        {
            this.monitorAdaptor = monitorAdaptor;
            this.addressManager = addressManager;
        }

        protected override bool TryGetStringTypeRegisterInfos(string register, string currValue,
            DisplayFormat format, DisplayBit type, int stringLength,
            ref List<CommunicationRegisterInfo> registerDataInfoList)
        {
            // NUL characters are removed before the byte count, so padding already in the text
            // does not count toward the length.
            currValue = currValue.Replace("\0", string.Empty);
            int inputValueLength = Encoding.Default.GetByteCount(currValue);
            // The list is cleared first, so any false result leaves it empty unless a later
            // register fails validation.
            registerDataInfoList.Clear();

            // The text must be strictly shorter than stringLength: a length of 6 allows at most 5
            // bytes, which keeps at least one zero byte at the end.
            if (type == DisplayBit.BYTE && format == DisplayFormat.String && stringLength > 0 &&
                (inputValueLength) < stringLength)
            {
                byte[] stringZeroFilledBytes = Enumerable.Repeat((byte)0, stringLength).ToArray();
                byte[] inputBytes = Encoding.Default.GetBytes(currValue);

                Addressing currAddressing;
                string currRegister = register;
                CommunicationRegisterInfo currCommRegisterInfo;
                int regIndex = (stringLength / 2);

                if (stringLength % 2 > 0)
                {
                    regIndex++;
                }

                int currByteIndex = 0;


                if (addressManager.ValidateAddressFormat(register, out currAddressing))
                {
                    // The input is copied into a zero-filled buffer, so bytes after the text stay
                    // 0.
                    Buffer.BlockCopy(inputBytes, 0, stringZeroFilledBytes, 0, inputValueLength);

                    for (int i = 0; i < regIndex; i++)
                    {
                        currByteIndex = (2 * i);

                        var wordBytes = Enumerable.Repeat((byte) 0, 2).ToArray();

                        // Words at or past the end of the input stay {0, 0}, and on an odd input
                        // length the second byte of the last word is also 0.
                        if (currByteIndex < inputValueLength)
                        {
                            wordBytes[0] = stringZeroFilledBytes[currByteIndex];

                            if ((currByteIndex + 1) < inputValueLength)
                            {
                                wordBytes[1] = stringZeroFilledBytes[currByteIndex + 1];
                            }
                        }

                        // With Length 100, registers 100, 102, 104 and so on are addressed, one
                        // per two-byte word.
                        currRegister = "%" + currAddressing.Location +
                                       ((int.Parse(currAddressing.Length) + (2 * i)).ToString()); // StringEx to StringEx[n]

                        // If any register is not a valid tag address, the method returns false,
                        // and the words added before it remain in the list.
                        if (addressManager.IsValidVarAddressInTag(currRegister, false))
                        {
                            if (i != 0)
                            {
                                currRegister = monitorAdaptor.GetIecAddressToAhAddressEvent(currRegister); // StringEx to StringEx[n]
                            }
                            else // StringEx
                            {
                                currRegister = monitorAdaptor.GetIecAddressToAhAddressEvent(currRegister);
                            }

                            currCommRegisterInfo = new CommunicationRegisterInfo()
                            {
                                RegisterName = currRegister
                            };

                            // Each entry carries exactly two bytes, one register word.
                            currCommRegisterInfo.setRegisterValueHex(wordBytes, 2);
                            registerDataInfoList.Add(currCommRegisterInfo);
                        }
                        else
                        {
                            return false;
                        }


                    }

                    return true;
                }
            }

            return false;
        }
    }
}
