/*
 * Turns text values in a chosen display format (signed or unsigned decimal, hex, binary, float,
 * ASCII or bool) into register byte payloads and writes them through the MonitorAdaptor's
 * CommunicationProcessMgr. A single write first checks that the communication manager verifies OK
 * and that the adaptor is online, builds one RegisterDataInfo (or one per two-byte register for a
 * string), sends it, then blocks for up to 300 ms until a completion handler sets the shared
 * finish and success flags. A multi-write splits entries into word and bit batches and sends them
 * without waiting. The _WithPrefix variants first turn a leading 2#, 10# or 16# into Binary,
 * UnsignDecimal or Hexadecimal, and the Validate methods run the same parsing without sending
 * anything.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Programming.Address;
using Addressing = PelreLin.DranoVel.Programming.Address.Addressing;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// Keeps the two completion handlers subscribed only while the adaptor is online, driven by
    /// OnLineStatusChanged, and removes every subscription in Dispose. A write uses instance state
    /// (the batch list, the parse scratch fields and the flags), so its result depends on no other
    /// write running on the same instance at the same time.
    /// </summary>
    public class WriteRegValueAdaptor : IDisposable
    {
        /// <summary>
        /// Eight binary digits fill one byte; TryGetBinaryToByteArray pads and slices the input in
        /// chunks of this size and parses each chunk in base 2.
        /// </summary>
        private const int Binary_Length_In_Byte = 8;
        private const int Binary_Conversion_Base = 2;
        /// <summary>
        /// Two hex digits fill one byte; TryGetHexToByteArray pads and slices the input in pairs
        /// and parses each pair in base 16.
        /// </summary>
        private const int Hex_Length_In_Byte = 2;
        private const int Hex_Conversion_Base = 16;

        /// <summary>
        /// Supplies the online state, the completion events, the address translation callback and
        /// the CommunicationProcessMgr that does the actual sending.
        /// </summary>
        private readonly MonitorAdaptor monitorAdaptor;

        /// <summary>
        /// Validates register names, resolves a start address for string writes and converts octal
        /// X/Y register numbers where needed.
        /// </summary>
        private readonly AddressManager addressManager;

        /// <summary>
        /// Batch reused by every write: it is cleared at the start of each call and also passed by
        /// ref to TryGetStringTypeRegisterInfos, so it holds only the current call's registers.
        /// </summary>
        private List<RegisterDataInfo> registerDataInfoList = new List<RegisterDataInfo>();

        /// <summary>
        /// Out-target of TryGetRegisterDataInfo, reused by single and multi writes; each successful
        /// conversion replaces it with a fresh object.
        /// </summary>
        private RegisterDataInfo registerDataInfo;

        /// <summary>
        /// Scratch out-targets for the TryParse calls in TryGetRegisterDataInfo and
        /// ValidateSetValue; each value is read only right after its own parse.
        /// </summary>
        private short shortTemp;
        private ushort ushortTemp;
        private int intTemp;
        private uint uintTemp;
        private long longTemp;
        private ulong ulongTemp;
        private float floatTemp;
        private double doubleTemp;
        private byte byteTemp;
        private sbyte sbyteTemp;
        private byte[] byteArrayTemp;

        #region -- Daemon --
        /// <summary>
        /// Together with WRITE_CHECK_INTERVAL_IN_MS this gives the wait limit in WritBusy: 12 × 25
        /// = 300 ms; only the product is used, as the SpinUntil timeout.
        /// </summary>
        private const int WRITE_TIMEOUT_IN_INTERVAL_COUNT = 12;
        private const int WRITE_CHECK_INTERVAL_IN_MS = 25;
        #endregion


        #region -- Status --

        /// <summary>
        /// Set to false by WritBusy before it waits and to true by either completion handler; it is
        /// the only condition that ends the wait early.
        /// </summary>
        private bool isWriteFinish = false;
        /// <summary>
        /// Word and bit results are kept apart so a single write reads the flag that matches the
        /// kind of send it made; each is cleared before the wait and set only by its own handler.
        /// </summary>
        private bool isWriteWordSuccess = false;
        private bool isWriteBitSuccess = false;

        /// <summary>
        /// Forwards to the adaptor; the setter assigns only when the value actually differs, so
        /// writing the current state does nothing on the adaptor.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return monitorAdaptor.IsOnline;
            }
            set
            {
                if(monitorAdaptor.IsOnline != value)
                {
                    monitorAdaptor.IsOnline = value;
                }
            }
        }
        #endregion

        #region -- Event --

        /// <summary>
        /// Raised from IsCommgrConnected with the failing verification result whenever a write
        /// finds the communication manager present but not VERIFY_COMM_OK.
        /// </summary>
        public event Action<VerifyCommgrResultType> CommErrorEvent;

        #endregion

        #region -- Constructing --
        /// <summary>
        /// Either argument may be null at construction, but every write path and the address checks
        /// dereference them, so a working instance needs both.
        /// </summary>
        public WriteRegValueAdaptor(MonitorAdaptor monitorAdaptor, AddressManager addressManager)
        {
            this.monitorAdaptor = monitorAdaptor;
            this.addressManager = addressManager;

            // Monitoring online change
            if(monitorAdaptor != null)
            {
                // The handler is called once right away so the completion subscriptions match the
                // current online state, not just later changes.
                monitorAdaptor.OnLineStatusChanged += MonitorAdaptor_OnLineStatusChanged;
                MonitorAdaptor_OnLineStatusChanged();
            }
            
        }
        /// <summary>
        /// Subscribes the word and bit completion handlers when online and removes them when
        /// offline; while offline no completion can reach WritBusy, though writes are refused then
        /// anyway.
        /// </summary>
        private void MonitorAdaptor_OnLineStatusChanged()
        {
            if(monitorAdaptor != null)
            {
                if (IsOnline)
                {
                    monitorAdaptor.OnFinishSetWordValueEvent += OnFinishSetWordValue;
                    monitorAdaptor.OnFinishSetBitValueEvent += OnFinishSetBitValue;
                }
                else
                {
                    monitorAdaptor.OnFinishSetWordValueEvent -= OnFinishSetWordValue;
                    monitorAdaptor.OnFinishSetBitValueEvent -= OnFinishSetBitValue;
                }
            }
        }

        #endregion

        #region -- Public Method --

        /// <summary>
        /// Swaps each adjacent byte pair on a copy of the input, e.g. {1,2,3,4} becomes {2,1,4,3};
        /// the input must have an even length because index + 1 is read for every even index.
        /// </summary>
        private byte[] CommConvertToGeneral(byte[] commArray)
        {
            // Clone keeps the caller's array unchanged.
            var arr = commArray.Clone() as byte[];

            for (var index = 0; index < arr.Count(); index += 2)
            {
                var tempValue = arr[index];

                arr[index] = arr[index + 1];
                arr[index + 1] = tempValue;
            }
            return arr;
        }

        /// <summary>
        /// A null CommunicationProcessMgr gives false without raising anything; a verification
        /// result other than VERIFY_COMM_OK gives false and is reported through CommErrorEvent.
        /// </summary>
        private bool IsCommgrConnected()
        {
            if (monitorAdaptor.CommunicationProcessMgr != null)
            {
                // Called on every write attempt, before the online check, so CommErrorEvent can
                // fire even when the adaptor is offline.
                VerifyCommgrResultType verifyResultType = monitorAdaptor.CommunicationProcessMgr.VerifyCommgrCommunication();
                if (verifyResultType == VerifyCommgrResultType.VERIFY_COMM_OK)
                {
                    return true;
                }
                else
                {
                    CommErrorEvent?.Invoke(verifyResultType);
                }
            }
            return false;

        }

        /// <summary>
        /// 先轉換成每個暫存器的數值格式，再寫入。
        /// 轉換規則： BCD->DEC、OCT->DEC、STRING->ASCII
        /// addr BCD -> addr+1 BCD-> addr+2 BCD
        /// </summary>
        /// <param name="register">暫存器或變數</param>
        /// <param name="currValue">初始化的數值</param>
        /// <param name="format">格式</param>
        /// <param name="type">寫入的大小</param>
        /// <param name="floatingCount">浮點數格式才允許輸入小數點位數</param>
        public bool TrySetRegisterValue_WithPrefix(string register, string currValue, DisplayFormat format, DisplayBit type, int floatingCount = 0, int stringLength = 0, bool isIecDecimalPlace = false)
        {
            // Underscore group separators are removed here only when the incoming format is
            // already Binary or Hexadecimal; currValue must be non-null in that case. A value like
            // "16#FF_FF" with format Decimal keeps its underscore here and loses it in
            // TrySetRegisterValue once its format has become Hexadecimal.
            if (format == DisplayFormat.Binary || format == DisplayFormat.Hexadecimal)
            {
                currValue = currValue.Replace(BitConversion.UNDERDASH_SYMBOL, "");
            }
            // An empty or whitespace name, or one starting with "FR", is refused before any
            // conversion or communication.
            if (string.IsNullOrWhiteSpace(register) || register?.StartsWith("FR") == true)
            {
                return false;
            }

            string newValue;
            DisplayFormat newFormat;

            // The conversion result is ignored: when no prefix matches, newValue and newFormat
            // simply equal the inputs, so the write goes ahead in the original format.
            ConvertToNewFormat(currValue, format, out newValue, out newFormat);
            return TrySetRegisterValue(register, newValue, newFormat, type, floatingCount, stringLength, isIecDecimalPlace);
        }


        /// <summary>
        /// 先轉換成每個暫存器的數值格式，再寫入。
        /// 轉換規則： BCD->DEC、OCT->DEC、STRING->ASCII
        /// addr BCD -> addr+1 BCD-> addr+2 BCD
        /// </summary>
        public bool TrySetRegisterValue_WithPrefix(WriteRegInfo writeInfo, bool isIecDecimalPlace = false)
        {
            // Repeats the name check so the WriteRegInfo fields are not forwarded for a name that
            // would be refused anyway; the string overload then checks again.
            if (string.IsNullOrWhiteSpace(writeInfo.RegisterAddress) || (writeInfo.RegisterAddress?.StartsWith("FR") ?? false))
            {
                return false;
            }

            // Forwards every WriteRegInfo field, including StringLength, so an ASCII WORD entry
            // with a positive length takes the multi-register string path.
            return TrySetRegisterValue_WithPrefix(writeInfo.RegisterAddress, writeInfo.WritetValue, writeInfo.DisplayFormat, writeInfo.DisplayBit, writeInfo.FloatingCount, writeInfo.StringLength, isIecDecimalPlace);
        }

        /// <summary>
        /// 不會轉換成每個暫存器的數值格式，值寫入或輸入多少表示位置。
        /// </summary>
        /// <param name="register">暫存器或變數</param>
        /// <param name="currValue">初始化的數值</param>
        /// <param name="format">格式</param>
        /// <param name="type">寫入的大小</param>
        /// <param name="floatingCount">浮點數格式才允許輸入小數點位數</param>
        public bool TrySetRegisterValue(string register, string currValue, DisplayFormat format, DisplayBit type, int floatingCount = 0, int stringLength = 0, bool isIecDecimalPlace = false)
        {
            // Stays false unless a completion handler reports Success within the wait; a refused
            // name, failed parse, offline state or timeout all end here as false.
            bool result = false;
            if (format == DisplayFormat.Binary || format == DisplayFormat.Hexadecimal)
            {
                currValue = currValue.Replace(BitConversion.UNDERDASH_SYMBOL, "");
            }
            // Both checks must pass before anything is built; nothing is queued to the
            // communication manager otherwise.
            if (IsCommgrConnected() && IsOnline)
            {
                // Clears the previous call's registers so only this write is sent.
                registerDataInfoList.Clear();

                // For string format
                if (format == DisplayFormat.ASCII && type == DisplayBit.WORD && stringLength > 0)
                {
                    // Spreads the string over consecutive registers, two bytes each, and sends
                    // them as one word batch; if any address is invalid nothing is sent.
                    if (TryGetStringTypeRegisterInfos(register, currValue, format, type, stringLength, ref registerDataInfoList))
                    {
                        // The send is followed by a blocking wait of up to 300 ms; the call
                        // returns true only if OnFinishSetWordValue reported Success during that
                        // time.
                        monitorAdaptor.CommunicationProcessMgr.ExeSetWordValue(registerDataInfoList);
                        isWriteWordSuccess = false;
                        WritBusy();
                        if (isWriteWordSuccess)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // Single-value path: one register, its payload built from the value, format
                    // and size; floatingCount is passed on but the conversion does not read it.
                    if (TryGetRegisterDataInfo(register, currValue, format, type, floatingCount, out registerDataInfo, isIecDecimalPlace))
                    {
                        // The name returned by GetIecAddressToAhAddressEvent replaces the register
                        // name only when it is non-null and non-empty; otherwise the converted
                        // name is kept.
                        var ahAddress = monitorAdaptor.GetIecAddressToAhAddressEvent(registerDataInfo.RegisterName);
                        registerDataInfo.RegisterName = ahAddress != null && ahAddress != string.Empty ? ahAddress : registerDataInfo.RegisterName;
                        registerDataInfoList.Add(registerDataInfo);
                        // BOOL values go out as a bit write and wait on the bit flag; every other
                        // size goes out as a word write and waits on the word flag.
                        if (type == DisplayBit.BOOL)
                        {
                            monitorAdaptor.CommunicationProcessMgr.ExeSetBitValue(registerDataInfoList);
                            isWriteBitSuccess = false;
                            WritBusy();
                            if (isWriteBitSuccess)
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            monitorAdaptor.CommunicationProcessMgr.ExeSetWordValue(registerDataInfoList);
                            isWriteWordSuccess = false;
                            WritBusy();
                            if (isWriteWordSuccess)
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds one RegisterDataInfo per two-byte register starting at the given address; the
        /// string's Encoding.Default bytes are cut to stringLength and the rest is filled with
        /// zeros. Example: "ABC" with stringLength 5 gives 3 registers holding {'A','B'}, {'C',0}
        /// and {0,0}.
        /// </summary>
        protected virtual bool TryGetStringTypeRegisterInfos(string register, string currValue, DisplayFormat format, DisplayBit type, int stringLength, ref List<RegisterDataInfo> registerDataInfoList)
        {
            // A byte count, not a character count, so characters that encode to several bytes use
            // more of stringLength.
            int orgStringByteCount = Encoding.Default.GetByteCount(currValue); // 字串原本長度
            registerDataInfoList.Clear();
            // Returns false with an empty list for any other size or format, or a non-positive
            // length.
            if (type == DisplayBit.WORD && format == DisplayFormat.ASCII && stringLength > 0)
            {
                // Longer input is cut so that only stringLength bytes are written.
                if (orgStringByteCount > stringLength)
                {
                    orgStringByteCount = stringLength;
                }

                // Zero-filled buffer of exactly stringLength bytes; the copy below never writes
                // past it because the byte count has just been capped.
                byte[] maxSetArray = Enumerable.Repeat<byte>(0, stringLength).ToArray();
                byte[] orgStringArray = Encoding.Default.GetBytes(currValue);

                Addressing startAddr;
                string writeAddr = register;
                RegisterDataInfo tempRegisterInfo;


                // 2 bytes = 1 reg  ==>  Total writing reg number = stringLength/2 + addible
                // ex: Dx0 - Dx9 , stringLength = 10 --> 10/2 + 10%2>0 (bool value 1 is true, then +1) = 5 reg (Dx0 - Dx4)
                int addRegNum = stringLength / 2;
                // An odd length needs one more register for its last byte, e.g. stringLength 5
                // gives 5 / 2 = 2, plus 1, so 3 registers.
                if (stringLength % 2 > 0)
                {
                    addRegNum++;
                }
                int setArrayAddIndex = 0;

                // The start address must parse; its Location and Length parts are reused below to
                // form each following register name.
                if (addressManager.ValidateAddressFormat(register, out startAddr))   // Get start reg address 
                {
                    Buffer.BlockCopy(orgStringArray, 0, maxSetArray, 0, orgStringByteCount);  // Add 0 to extending to the max length of string

                    // 2 bytes = 1 reg
                    for (int i = 0; i < addRegNum; i++)
                    {
                        setArrayAddIndex = 2 * i;   // 2 byte for a reg
                        byte[] byteArray2Reg = Enumerable.Repeat<byte>(0, 2).ToArray();
                        // Bytes past the string's own length stay zero, so trailing registers are
                        // cleared rather than left with old contents.
                        if (setArrayAddIndex < orgStringByteCount)
                        {
                            byteArray2Reg[0] = maxSetArray[setArrayAddIndex];
                            if ((setArrayAddIndex + 1) < orgStringByteCount)
                            {
                                byteArray2Reg[1] = maxSetArray[setArrayAddIndex + 1];
                            }
                        }

                        // Register name for step i: startAddr.Length parsed as an integer, plus i,
                        // appended to startAddr.Location; a Length that is not an integer throws
                        // here.
                        writeAddr = startAddr.Location + ((int.Parse(startAddr.Length) + i).ToString());

                        // One invalid register name makes the whole string write fail; entries
                        // already added stay in the list, but the caller sends only on true.
                        if (addressManager.IsValidVarAddressInTag(writeAddr, false, false))
                        {
                            tempRegisterInfo = new RegisterDataInfo()
                            {
                                RegisterName = writeAddr
                            };

                            tempRegisterInfo.setRegisterValueHex(byteArray2Reg, 2);
                            registerDataInfoList.Add(tempRegisterInfo);
                        }
                        else
                        {
                            // Stops at the first invalid register, so no partial string is
                            // reported as success.
                            return false;
                        }

                    }
                    return true;

                }
            }
            return false;
        }

        /// <summary>
        /// Blocks the calling thread until a completion handler sets isWriteFinish or 300 ms pass;
        /// a timeout leaves the success flag false, so the caller reports failure even if the
        /// device finishes later.
        /// </summary>
        private void WritBusy()
        {
            // Busy to waitting write result
            isWriteFinish = false;
            // SpinUntil returns as soon as the condition is true, so a fast completion does not
            // use the full timeout.
            SpinWait.SpinUntil(() => isWriteFinish, WRITE_CHECK_INTERVAL_IN_MS * WRITE_TIMEOUT_IN_INTERVAL_COUNT);
        }


        /// <summary>
        /// 轉換成每個暫存器的數值格式
        /// </summary>
        public bool TryMultiSetRegisterValue_WithPrefix(IEnumerable<WriteRegInfo> writeRegList, bool isIecDecimalPlace = false)
        {
            string newValue;
            DisplayFormat newFormat;

            // The converted value and format are written back into each WriteRegInfo, so the
            // caller's own objects are changed by this call.
            var list = writeRegList;
            foreach (var rInfo in list)
            {
                // Entries without a 2#, 10# or 16# prefix, and all ASCII entries, keep their
                // original value and format.
                if (ConvertToNewFormat(rInfo.WritetValue, rInfo.DisplayFormat, out newValue, out newFormat))
                {
                    rInfo.WritetValue = newValue;
                    rInfo.DisplayFormat = newFormat;

                }
            }
            return TryMultiSetRegisterValue(list, isIecDecimalPlace);
        }

        /// <summary>
        /// 該数组中數組的值 皆會各自寫入對應格式和對應位元
        /// </summary>
        public bool TryMultiSetRegisterValue(IEnumerable<WriteRegInfo> writeRegList, bool isIecDecimalPlace = false)
        {
            // True means at least one batch was handed to the communication manager; it does not
            // wait for the completion events.
            bool result = false;
            if (IsCommgrConnected() && IsOnline)
            {
                // Bits and words use separate send calls, so entries are sorted into two batches.
                List<RegisterDataInfo> tempBitList = new List<RegisterDataInfo>();
                registerDataInfoList.Clear();
                foreach (var regInfo in writeRegList)
                {
                    // Entries whose value fails to convert are dropped without notice; the other
                    // entries are still sent.
                    if (TryGetRegisterDataInfo(regInfo, out registerDataInfo, isIecDecimalPlace))
                    {
                        if (regInfo.DisplayBit != DisplayBit.BOOL)
                        {
                            registerDataInfoList.Add(registerDataInfo);
                        }
                        else
                        {
                            tempBitList.Add(registerDataInfo);
                        }
                    }
                }
                // Empty batches are not sent, so a list with only bool entries makes a single bit
                // send.
                if (registerDataInfoList.Count > 0)
                {
                    monitorAdaptor.CommunicationProcessMgr.ExeSetWordValue(registerDataInfoList);
                    result = true;
                }

                if (tempBitList.Count > 0)
                {
                    monitorAdaptor.CommunicationProcessMgr.ExeSetBitValue(tempBitList);
                    result = true;
                }
            }

            return result;
        }
        #endregion

        #region -- 格式轉換 --

        /// <summary>
        /// 若數值前帶有2#、10#、16#，則會轉成對應格式的數值
        /// ex: currValue=10#986，oldFormat=DataFormat.Hex，會轉成currValue=986，newFormat=DataFormat.UDec
        /// ex: currValue=10#986，oldFormat=DataFormat.ASCII，不轉換(ASCII不能轉換)。
        /// ex: currValue=2#1010，oldFormat=DataFormat.Dec，會轉成currValue=1010，newFormat=DataFormat.Binary
        /// ex: currValue=16#A5，oldFormat=DataFormat.Dec，會轉成currValue=A5，newFormat=DataFormat.Hex
        /// ex: currValue=A15AF，oldFormat=DataFormat.Hex，不轉換
        /// </summary>
        public static bool ConvertToNewFormat(string oldValue, DisplayFormat oldFormat, out string newValue, out DisplayFormat newFormat)
        {
            // Returns true only when a prefix was found and removed; out values always start as
            // copies of the inputs, so a false result leaves them unchanged.
            bool result = false;
            newValue = oldValue;
            newFormat = oldFormat;

            // ASCII暫時不做轉換
            if (oldFormat == DisplayFormat.ASCII)
            {
                // ASCII values are never rewritten, so text that happens to start with "16#" stays
                // literal.
                return false;
            }

            // Only one prefix is handled and it must be at the very start, e.g. "16#A5" becomes
            // "A5" with Hexadecimal; "A15AF" has no prefix and is left as is.
            if (!string.IsNullOrEmpty(newValue))
            {
                if (newValue.StartsWith("2#"))
                {
                    newValue = newValue.Substring(2);
                    newFormat = DisplayFormat.Binary;
                    result = true;
                }
                else if (newValue.StartsWith("10#"))
                {
                    newValue = newValue.Substring(3);
                    newFormat = DisplayFormat.UnsignDecimal;
                    result = true;
                }
                else if (newValue.StartsWith("16#"))
                {
                    newValue = newValue.Substring(3);
                    newFormat = DisplayFormat.Hexadecimal;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// 按照格式轉換為16進位格式資料，用於下發寫入
        /// </summary>
        /// <param name="writeInfo">寫入的暫存器資訊</param>
        /// <param name="regInfo">下發的數據</param>
        private bool TryGetRegisterDataInfo(WriteRegInfo writeInfo, out RegisterDataInfo regInfo, bool isIecDecimalPlace = false)
        {
            // Unpacks a WriteRegInfo into the full overload; StringLength is not passed, so
            // multi-writes handle ASCII only through the fixed WORD and DWORD cases.
            return TryGetRegisterDataInfo(writeInfo.RegisterAddress, writeInfo.WritetValue, writeInfo.DisplayFormat, writeInfo.DisplayBit, writeInfo.FloatingCount, out regInfo, isIecDecimalPlace);
        }

        /// <summary>
        /// Builds one register payload: the name is validated and adjusted, then the size picks a
        /// byte count (BYTE 1, WORD 2, DWORD 4, LWORD 8) and the format picks the parser. Any size
        /// and format pair without a case, or a failed parse, leaves the result false and info
        /// without a value.
        /// </summary>
        private bool TryGetRegisterDataInfo(string registerName, string setValue, DisplayFormat format, DisplayBit size, int floatingCount, out RegisterDataInfo info, bool isIecDecimalPlace = false)
        {
            bool result = false;

            // A fresh object each call, so a failed conversion never hands back the previous
            // register's value.
            info = new RegisterDataInfo();

            Addressing fullAddress;
            // The culture only affects Float and DoubleFloat parsing; it must match the one used
            // by ValidateSetValue, or a value that passed validation can fail here.
            var culture = isIecDecimalPlace ? PelreLin.DranoVel.Programming.Utility.Conversion.Conversion.IecCulture : CultureInfo.CurrentCulture;
            // A name that fails validation returns false with an empty info.
            if (addressManager.ValidateAddressFormat(registerName, out fullAddress))
            {
                info.RegisterName = registerName;

                // if register name starts with Dx...
                if (registerName.StartsWith(MemoryArea.DX) ||
                    registerName.StartsWith(MemoryArea.DY) ||
                    registerName.StartsWith(MemoryArea.ST))
                {
                    // Drops as many leading characters as MemoryArea.DX is longer than
                    // MemoryArea.D, for names that start with DX, DY or ST.
                    info.RegisterName = registerName.Substring(MemoryArea.DX.Length - MemoryArea.D.Length);    // 將後方 X或Y 進位數取出字串
                }

                // if register=Xn or Yn
                if (info.RegisterName.StartsWith(MemoryArea.X) || info.RegisterName.StartsWith(MemoryArea.Y))
                {
                    // Applied after the previous rewrite, so a name that became X… or Y… there is
                    // also converted.
                    info.RegisterName = addressManager.ConvertRegisterOctToDecimalIfNeed(info.RegisterName);
                }

                string settingVar = setValue;

                // Only the count for the chosen size is set; the others stay 0 and are never used.
                int size1Count = 0, size2Count = 0, size3Count = 0, size4Count = 0;
                switch (size)
                {
                    case DisplayBit.BOOL:
                        // Accepts TRUE or FALSE in any case, or "0" and "1"; anything else, such
                        // as "2" or "yes", leaves the result false.
                        if (settingVar.EqualsIgnoreCase("TRUE") | settingVar.EqualsIgnoreCase("FALSE") | settingVar == "0" | settingVar == "1")
                        {
                            result = true;
                            if (settingVar.EqualsIgnoreCase("TRUE"))
                            {
                                settingVar = "1";
                            }
                            if (settingVar.EqualsIgnoreCase("FALSE"))
                            {
                                settingVar = "0";
                            }
                            // After mapping TRUE to "1" and FALSE to "0", the parse cannot fail,
                            // so the bit goes out as integer 1 or 0.
                            info.setRegisterValueInt(short.Parse(settingVar));
                        }
                        break;
                    case DisplayBit.BYTE:
                        // One-byte register: floating point, ASCII, BCD and OCT are not supported
                        // at this size.
                        size1Count = 1;
                        switch (format)
                        {
                            case DisplayFormat.Float:
                            case DisplayFormat.DoubleFloat:
                            case DisplayFormat.ASCII:
                            case DisplayFormat.BCD:
                            case DisplayFormat.OCT:
                                break;
                            case DisplayFormat.Decimal:
                                // Signed byte range, so "200" fails as Decimal but passes as
                                // UnsignDecimal, which accepts 0 to 255.
                                result = sbyte.TryParse(settingVar, out sbyteTemp);
                                if (result)
                                {
                                    // BitConverter output follows the machine's byte order; the
                                    // hex and binary helpers give least significant byte first,
                                    // the same order BitConverter gives on little-endian machines.
                                    info.setRegisterValueHex(BitConverter.GetBytes(sbyteTemp), size1Count);
                                }
                                break;
                            case DisplayFormat.UnsignDecimal:
                                result = byte.TryParse(settingVar, out byteTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(BitConverter.GetBytes(byteTemp), size1Count);
                                }
                                break;
                            case DisplayFormat.Hexadecimal:
                                result = TryGetHexToByteArray(settingVar, size1Count, out byteArrayTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(byteArrayTemp, size1Count);
                                }
                                break;
                            case DisplayFormat.Binary:
                                result = TryGetBinaryToByteArray_WithUnderdashFormat(settingVar, size1Count, out byteArrayTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(byteArrayTemp, size1Count);
                                }
                                break;
                        }
                        break;
                    case DisplayBit.WORD:
                        // Two-byte register: signed values must lie in -32768 to 32767 and
                        // unsigned values in 0 to 65535; floating point and BCD have no case here.
                        size2Count = 2;
                        switch (format)
                        {
                            case DisplayFormat.Float:
                            case DisplayFormat.DoubleFloat:
                            case DisplayFormat.BCD:
                                break;
                            case DisplayFormat.Decimal:
                                result = short.TryParse(settingVar, out shortTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(BitConverter.GetBytes(shortTemp), size2Count);
                                }
                                break;
                            case DisplayFormat.UnsignDecimal:
                                result = ushort.TryParse(settingVar, out ushortTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(BitConverter.GetBytes(ushortTemp), size2Count);
                                }
                                break;
                            case DisplayFormat.Hexadecimal:
                                result = TryGetHexToByteArray(settingVar, size2Count, out byteArrayTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(byteArrayTemp, size2Count);
                                }
                                break;
                            case DisplayFormat.Binary:
                                result = TryGetBinaryToByteArray_WithUnderdashFormat(settingVar, size2Count, out byteArrayTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(byteArrayTemp, size2Count);
                                }
                                break;
                            case DisplayFormat.ASCII:
                                // Reached only when no positive string length was given; the text
                                // is packed into a 16-bit value by Conversion.TryASCIIToByteArray.
                                result = PelreLin.DranoVel.Programming.Utility.Conversion.Conversion.TryASCIIToByteArray(setValue, PelreLin.DranoVel.Programming.Utility.Conversion.BitSize.Bit16, out byteArrayTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(byteArrayTemp, size2Count);
                                }
                                break;
                        }
                        break;
                    case DisplayBit.DWORD:
                        // Four-byte register; Float and DoubleFloat both parse as a 4-byte float
                        // at this size.
                        size3Count = 4;
                        switch (format)
                        {
                            case DisplayFormat.BCD:
                            case DisplayFormat.OCT:
                                break;
                            case DisplayFormat.Decimal:
                                result = int.TryParse(settingVar, out intTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(BitConverter.GetBytes(intTemp), size3Count);
                                }
                                break;
                            case DisplayFormat.UnsignDecimal:
                                result = uint.TryParse(settingVar, out uintTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(BitConverter.GetBytes(uintTemp), size3Count);
                                }
                                break;
                            case DisplayFormat.Hexadecimal:
                                result = TryGetHexToByteArray(settingVar, size3Count, out byteArrayTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(byteArrayTemp, size3Count);
                                }
                                break;
                            case DisplayFormat.Binary:
                                result = TryGetBinaryToByteArray_WithUnderdashFormat(settingVar, size3Count, out byteArrayTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(byteArrayTemp, size3Count);
                                }
                                break;
                            case DisplayFormat.Float:
                            case DisplayFormat.DoubleFloat:
                                // NumberStyles.Float allows a sign, a decimal point and an
                                // exponent but no thousands separators, and the decimal symbol
                                // comes from the chosen culture.
                                result = float.TryParse(settingVar, NumberStyles.Float, culture, out floatTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(BitConverter.GetBytes(floatTemp), size3Count);
                                }
                                break;
                            case DisplayFormat.ASCII:
                                result = PelreLin.DranoVel.Programming.Utility.Conversion.Conversion.TryASCIIToByteArray(settingVar, PelreLin.DranoVel.Programming.Utility.Conversion.BitSize.Bit32, out byteArrayTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(byteArrayTemp, size3Count);
                                }
                                break;
                        }
                        break;
                    case DisplayBit.LWORD:
                        // Eight-byte register; the hex and binary cases pass the literal 8, which
                        // equals size4Count.
                        size4Count = 8;
                        switch (format)
                        {
                            case DisplayFormat.ASCII:
                            case DisplayFormat.BCD:
                            case DisplayFormat.OCT:
                                break;
                            case DisplayFormat.Decimal:
                                result = long.TryParse(settingVar, out longTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(BitConverter.GetBytes(longTemp), size4Count);
                                }
                                break;
                            case DisplayFormat.UnsignDecimal:
                                result = ulong.TryParse(settingVar, out ulongTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(BitConverter.GetBytes(ulongTemp), size4Count);
                                }
                                break;
                            case DisplayFormat.Hexadecimal:
                                result = TryGetHexToByteArray(settingVar, 8, out byteArrayTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(byteArrayTemp, size4Count);
                                }
                                break;
                            case DisplayFormat.Binary:
                                result = TryGetBinaryToByteArray_WithUnderdashFormat(settingVar, 8, out byteArrayTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(byteArrayTemp, size4Count);
                                }
                                break;
                            case DisplayFormat.Float:
                            case DisplayFormat.DoubleFloat:
                                // At this size both float formats parse as an 8-byte double, so
                                // the register carries full double precision.
                                result = double.TryParse(settingVar, NumberStyles.Float, culture, out doubleTemp);
                                if (result)
                                {
                                    info.setRegisterValueHex(BitConverter.GetBytes(doubleTemp), size4Count);
                                }
                                break;
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// 驗證設定值是否符合格式要求
        /// </summary>
        /// <param name="setValue">設定值</param>
        /// <param name="format">數值格式</param>
        /// <param name="size">暫存器大小</param>
        /// <param name="isIecDecimalPlace">必須是和成功寫入的culture一致</param>
        public bool ValidateSetValue_WithPrefix(string setValue, DisplayFormat format, DisplayBit size, bool isIecDecimalPlace = false)
        {
            // setValue must be non-null; underscores are always removed here, whatever the format,
            // unlike the write path.
            var tempValue = setValue;
            tempValue = tempValue.Replace(BitConversion.UNDERDASH_SYMBOL, "");

            var tempFormat = format;
            // Unlike ConvertToNewFormat this also strips a prefix when format is ASCII, e.g.
            // "16#41" with ASCII is validated as hex "41".
            if (!string.IsNullOrEmpty(tempValue))
            {
                if (tempValue.StartsWith("2#"))
                {
                    tempValue = tempValue.Substring(2);
                    tempFormat = DisplayFormat.Binary;
                }
                else if (tempValue.StartsWith("10#"))
                {
                    tempValue = tempValue.Substring(3);
                    tempFormat = DisplayFormat.UnsignDecimal;
                }
                else if (tempValue.StartsWith("16#"))
                {
                    tempValue = tempValue.Substring(3);
                    tempFormat = DisplayFormat.Hexadecimal;
                }
            }
            // Validation alone sends nothing, so it can run while offline.
            return ValidateSetValue(tempValue, tempFormat, size, isIecDecimalPlace);
        }

        /// <summary>
        /// 驗證設定值是否符合格式要求
        /// </summary>
        /// <param name="setValue">設定值</param>
        /// <param name="format">數值格式</param>
        /// <param name="size">暫存器大小</param>
        /// <param name="isIecDecimalPlace">必須是和成功寫入的culture一致</param>
        public bool ValidateSetValue(string setValue, DisplayFormat format, DisplayBit size, bool isIecDecimalPlace = false)
        {
            // Runs the same parsers as TryGetRegisterDataInfo without building a payload; it has
            // no WORD ASCII case, and the final ASCII rule decides that case instead.
            bool result = false;
            int size1Count = 0, size2Count = 0, size3Count = 0, size4Count = 0;

            // Upper-casing lets BOOL accept "true" or "False" and makes hex digits uniform; ASCII
            // text keeps its case because the text itself is the value.
            string value = format != DisplayFormat.ASCII ? setValue.ToUpper() : setValue;
            switch (size)
            {
                case DisplayBit.BOOL:
                    // Non-short-circuit | evaluates all four comparisons; the outcome equals using
                    // ||.
                    if (value == "TRUE" | value == "FALSE" | value == "0" | value == "1")
                    {
                        result = true;
                    }
                    break;
                case DisplayBit.BYTE:
                    size1Count = 1;
                    switch (format)
                    {
                        case DisplayFormat.Float:
                        case DisplayFormat.DoubleFloat:
                        case DisplayFormat.ASCII:
                        case DisplayFormat.BCD:
                        case DisplayFormat.OCT:
                            break;
                        case DisplayFormat.Decimal:
                            // Parse results land in the shared scratch fields only to reuse
                            // out-targets; validation reads nothing back from them.
                            result = sbyte.TryParse(value, out sbyteTemp);
                            break;
                        case DisplayFormat.UnsignDecimal:
                            result = byte.TryParse(value, out byteTemp);
                            break;
                        case DisplayFormat.Hexadecimal:
                            result = TryGetHexToByteArray(value, size1Count, out byteArrayTemp);
                            break;
                        case DisplayFormat.Binary:
                            result = TryGetBinaryToByteArray_WithUnderdashFormat(value, size1Count, out byteArrayTemp);
                            break;
                    }
                    break;
                case DisplayBit.WORD:
                    size2Count = 2;
                    switch (format)
                    {
                        case DisplayFormat.Float:
                        case DisplayFormat.DoubleFloat:
                        case DisplayFormat.BCD:
                            break;
                        case DisplayFormat.Decimal:
                            result = short.TryParse(value, out shortTemp);
                            break;
                        case DisplayFormat.UnsignDecimal:
                            result = ushort.TryParse(value, out ushortTemp);
                            break;
                        case DisplayFormat.Hexadecimal:
                            result = TryGetHexToByteArray(value, size2Count, out byteArrayTemp);
                            break;
                        case DisplayFormat.Binary:
                            result = TryGetBinaryToByteArray_WithUnderdashFormat(value, size2Count, out byteArrayTemp);
                            break;
                    }
                    break;
                case DisplayBit.DWORD:
                    size3Count = 4;
                    switch (format)
                    {
                        case DisplayFormat.ASCII:
                        case DisplayFormat.BCD:
                        case DisplayFormat.OCT:
                            break;
                        case DisplayFormat.Decimal:
                            result = int.TryParse(value, out intTemp);
                            break;
                        case DisplayFormat.UnsignDecimal:
                            result = uint.TryParse(value, out uintTemp);
                            break;
                        case DisplayFormat.Hexadecimal:
                            result = TryGetHexToByteArray(value, size3Count, out byteArrayTemp);
                            break;
                        case DisplayFormat.Binary:
                            result = TryGetBinaryToByteArray_WithUnderdashFormat(value, size3Count, out byteArrayTemp);
                            break;
                        case DisplayFormat.Float:
                        case DisplayFormat.DoubleFloat:
                            // Uses the same culture choice as the write path so a value like "1,5"
                            // is judged the same way in both.
                            var culture = isIecDecimalPlace ? PelreLin.DranoVel.Programming.Utility.Conversion.Conversion.IecCulture : CultureInfo.CurrentCulture;
                            result = float.TryParse(value, NumberStyles.Float, culture, out floatTemp);
                            break;
                    }
                    break;
                case DisplayBit.LWORD:
                    size4Count = 8;
                    switch (format)
                    {
                        case DisplayFormat.ASCII:
                        case DisplayFormat.BCD:
                        case DisplayFormat.OCT:
                            break;
                        case DisplayFormat.Decimal:
                            result = long.TryParse(value, out longTemp);
                            break;
                        case DisplayFormat.UnsignDecimal:
                            result = ulong.TryParse(value, out ulongTemp);
                            break;
                        case DisplayFormat.Hexadecimal:
                            result = TryGetHexToByteArray(value, size4Count, out byteArrayTemp);
                            break;
                        case DisplayFormat.Binary:
                            result = TryGetBinaryToByteArray_WithUnderdashFormat(value, size4Count, out byteArrayTemp);
                            break;
                        case DisplayFormat.Float:
                        case DisplayFormat.DoubleFloat:
                            var culture = isIecDecimalPlace ? PelreLin.DranoVel.Programming.Utility.Conversion.Conversion.IecCulture : CultureInfo.CurrentCulture;
                            result = double.TryParse(value, NumberStyles.Float, culture, out doubleTemp);
                            break;
                    }
                    break;
            }
            // Any ASCII value is accepted for every size, even where the size switch left the
            // result false.
            if (format == DisplayFormat.ASCII)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 二進制字串轉Byte Array
        /// </summary>
        public bool TryGetBinaryToByteArray_WithUnderdashFormat(string binaryString, int size, out byte[] byteArray)
        {
            // Null or empty input, or input that TryGetBinaryExcludeUnderDash rejects, returns
            // false with a null array.
            bool result = false;
            byteArray = null;

            string excludeUnderDashBinaryString;
            // Underscores are removed first, so grouped input like "1010_0101" reaches the
            // converter as "10100101".
            if (!string.IsNullOrEmpty(binaryString) && PelreLin.DranoVel.Programming.Utility.Conversion.Conversion.TryGetBinaryExcludeUnderDash(binaryString, out excludeUnderDashBinaryString))
            {
                if (TryGetBinaryToByteArray(excludeUnderDashBinaryString, size, out byteArray))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 二進制字串轉Byte Array
        /// </summary>
        public bool TryGetBinaryToByteArray(string binaryString, int byteSize, out byte[] byteArray)
        {
            // Output is byteSize bytes, least significant byte first; input that needs more bytes
            // than byteSize fails with a null array.
            bool result = false;  // 是否驗證正確
            byteArray = null;
            List<string> binaryList = new List<string>();

            if (!string.IsNullOrEmpty(binaryString))
            {
                // An invalid binary string returns false before any padding or slicing.
                if (!PelreLin.DranoVel.Programming.Utility.Conversion.Conversion.IsVaildBinaryString(binaryString))
                {
                    return false;
                }
                // Number of whole bytes the digits need, e.g. 9 digits need ceil(9 / 8) = 2 bytes.
                Int16 restBitNums = (Convert.ToInt16(Math.Ceiling(Convert.ToDouble(binaryString.Length) / Binary_Length_In_Byte))); // 應該將數字補齊8位數，缺少的位數
                // Left-padding with zeros keeps the numeric value and makes the length a multiple
                // of 8, e.g. "100000010" becomes "0000000100000010".
                string wholeBinaryString = binaryString.PadLeft(restBitNums * Binary_Length_In_Byte, '0');

                // For a 1-byte register a 9-digit value needs 2 bytes and is refused here.
                if (restBitNums <= byteSize)
                {
                    // Bytes beyond those the digits fill stay zero, so a short value is
                    // zero-extended to the register size.
                    byteArray = InitialByteArray(byteSize, 0);
                    for (int i = 0; i < wholeBinaryString.Length; i += Binary_Length_In_Byte)
                    {
                        binaryList.Add(wholeBinaryString.Substring(i, Binary_Length_In_Byte));
                    }

                    for (int i = 0; i < restBitNums; i++)
                    {
                        // The first chunk is the most significant, so it goes to the highest
                        // index: "0000000100000010" with byteSize 2 gives {0x02, 0x01}.
                        byteArray[restBitNums - 1 - i] = Convert.ToByte(binaryList[i], Binary_Conversion_Base);
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 16進位字串轉Byte Array
        /// </summary>
        public bool TryGetHexToByteArray(string hexString, int byteSize, out byte[] byteArray)
        {
            // Same layout as the binary converter: byteSize bytes, least significant first, and
            // false with a null array when the digits need more bytes than byteSize.
            bool result = false;  // 是否驗證正確
            byteArray = null;
            List<string> hexList = new List<string>();

            if (!string.IsNullOrEmpty(hexString))
            {
                if (!PelreLin.DranoVel.Programming.Utility.Conversion.Conversion.IsVaildHexString(hexString))
                {
                    return false;
                }
                // Whole bytes needed, e.g. "1A2" has 3 digits and needs ceil(3 / 2) = 2 bytes.
                Int16 restHexNums = (Convert.ToInt16(Math.Ceiling(Convert.ToDouble(hexString.Length) / Hex_Length_In_Byte))); // 應該將數字補齊2位數，缺少的位數
                string wholeHexString = hexString.PadLeft(restHexNums * Hex_Length_In_Byte, '0');

                // For a WORD, "12345" needs 3 bytes and is refused, while "1A2" fits.
                if (restHexNums <= byteSize)
                {
                    byteArray = InitialByteArray(byteSize, 0);
                    for (int i = 0; i < wholeHexString.Length; i += 2)
                    {
                        hexList.Add(wholeHexString.Substring(i, 2));
                    }

                    // "01A2" splits into "01" and "A2", which become byteArray[1] = 0x01 and
                    // byteArray[0] = 0xA2.
                    for (int i = 0; i < restHexNums; i++)
                    {
                        byteArray[restHexNums - 1 - i] = Convert.ToByte(hexList[i], Hex_Conversion_Base);
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 建立byte陣列，並初始化值為0
        /// </summary>
        /// <param name="byteSize">n個byte()</param>
        private byte[] InitialByteArray(int byteSize, byte initValue)
        {
            // A new byte array is already all zeros, so the loop matters only for a non-zero
            // initValue; every caller here passes 0.
            byte[] result = new byte[byteSize];
            for (int i = 0; i < byteSize; i++)
            {
                result[i] = initValue;
            }

            return result;
        }
        #endregion

        #region -- 事件相關 --

        #region 單個數值寫入完成事件

        /// <summary>
        /// WORD 型暫存器數值寫入完成
        /// </summary>
        private void OnFinishSetWordValue(string errorMsg, ResultStatus status)
        {
            // Any status other than Success counts as failure; errorMsg is not kept or passed on.
            if(status == ResultStatus.Success)
            {
                isWriteWordSuccess = true;
            }
            else
            {
                isWriteWordSuccess = false;
            }
            // Set last so the flag read by WritBusy's caller is already final when the wait ends;
            // isWriteFinish is shared with OnFinishSetBitValue, so WritBusy stops at the first
            // completion of either kind.
            isWriteFinish = true;
        }

        /// <summary>
        /// BIT型暫存器數值寫入完成
        /// </summary>
        private void OnFinishSetBitValue(string errorMsg, ResultStatus status)
        {
            if(status == ResultStatus.Success)
            {
                isWriteBitSuccess = true;
            }
            else
            {
                isWriteBitSuccess = false;
            }
            // Same order as the word handler: the success flag is written before the wait is
            // released.
            isWriteFinish = true;
        }
        #endregion
        #endregion

        #region - IDisposable -

        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if(monitorAdaptor != null)
                    {
                        // All three handlers are removed whatever the online state; removing a
                        // handler that is not subscribed leaves the event unchanged.
                        monitorAdaptor.OnLineStatusChanged -= MonitorAdaptor_OnLineStatusChanged;
                        monitorAdaptor.OnFinishSetWordValueEvent -= OnFinishSetWordValue;
                        monitorAdaptor.OnFinishSetBitValueEvent -= OnFinishSetBitValue;
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Disposing only detaches the event handlers; the adaptor and address manager are not
        /// disposed by this class.
        /// </summary>
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
        }
        #endregion
    }
}
