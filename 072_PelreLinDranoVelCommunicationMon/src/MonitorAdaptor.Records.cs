using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// The raw bytes last read of each monitored register, for adaptors that decode them
    /// themselves (the motion controller's, 117), and the controller's CPU state.
    /// </summary>
    public partial class MonitorAdaptor
    {
        /// <summary>Failed monitor reads in a row after which the communication counts as lost.</summary>
        private const int MaxShowRegisterDataErrorCount = 3;

        private int showRegisterDataErrorCount;

        private CPUStatus cpuStatus;

        /// <summary>The bytes last read of each monitored register (null until read).</summary>
        protected ConcurrentDictionary<string, RecordByte> registerRecordList = new ConcurrentDictionary<string, RecordByte>();

        /// <summary>The word registers to read, as the adaptor built them from the record list.</summary>
        protected List<RegisterDataInfo> communicationRegisterWordList = new List<RegisterDataInfo>();

        public CPUStatus CpuStatus { get => cpuStatus; set => SetStatus(ref cpuStatus, value, nameof(CpuStatus)); }

        /// <summary>Builds the bit registers to read; the base reads bits with the words.</summary>
        protected virtual void GetBitRegister()
        {
        }

        /// <summary>Builds communicationRegisterWordList from the monitored registers.</summary>
        protected virtual void GetWordRegister()
        {
            communicationRegisterWordList.Clear();
            foreach (var register in registerRecordList.Keys)
            {
                communicationRegisterWordList.Add(new RegisterDataInfo { RegisterName = GetIecAddressToAhAddressEvent(register) ?? register });
            }
        }

        /// <summary>Keeps the bytes of each word read; a failed read goes to the error count.</summary>
        protected virtual void ShowWordRegisterData(Dictionary<string, WordRegisterEntry> wordRegisterDictionary, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                showRegisterDataErrorCount = 0;
                foreach (var item in wordRegisterDictionary)
                {
                    if (registerRecordList.ContainsKey(item.Key))
                    {
                        var record = registerRecordList[item.Key] ?? new RecordByte();
                        record.SetWord(item.Value.RawData);
                        registerRecordList[item.Key] = record;
                    }
                }
            }
            else
            {
                CheckShowRegisterDataErrorCount(status);
            }
        }

        /// <summary>
        /// Counts a failed read; after MaxShowRegisterDataErrorCount in a row CommErrorEvent is raised
        /// and the count starts over.
        /// </summary>
        protected void CheckShowRegisterDataErrorCount(ResultStatus status)
        {
            if (++showRegisterDataErrorCount >= MaxShowRegisterDataErrorCount)
            {
                showRegisterDataErrorCount = 0;
                CommErrorEvent?.Invoke(VerifyCommgrResultType.Others);
            }
        }

        /// <summary>Bytes of one value of the unit: 1 for a bit or byte, 2 for a word, 4, 8, 16.</summary>
        protected int GetByteSize(SizeUnit sizeUnit)
        {
            switch (sizeUnit)
            {
                case SizeUnit.X:
                case SizeUnit.B:
                    return 1;
                case SizeUnit.D:
                    return 4;
                case SizeUnit.L:
                    return 8;
                case SizeUnit.Q:
                    return 16;
                default:
                    return 2;
            }
        }

        /// <summary>The value of the bytes (little endian, of the display size) in the display format.</summary>
        protected string FormatConvert(byte[] buffer, DisplayBit size, DisplayFormat format, int floatCount)
        {
            var bytes = new byte[8];
            Array.Copy(buffer, bytes, Math.Min(buffer.Length, 8));
            string value;
            switch (size)
            {
                case DisplayBit.BOOL:
                    value = (bytes[0] != 0).ToString();
                    break;
                case DisplayBit.BYTE:
                    value = bytes[0].ToString();
                    break;
                case DisplayBit.DWORD:
                    value = BitConverter.ToInt32(bytes, 0).ToString();
                    break;
                case DisplayBit.LWORD:
                    value = BitConverter.ToInt64(bytes, 0).ToString();
                    break;
                default:
                    value = BitConverter.ToInt16(bytes, 0).ToString();
                    break;
            }
            string displayString = value;
            return Utilities.TryGetDisplayString(value, format, size, floatCount, ref displayString) ? displayString : value;
        }
    }

    /// <summary>The bytes last read of one register.</summary>
    public class RecordByte
    {
        private byte[] data = new byte[0];

        public void SetBit(byte[] value) => data = value;

        public void SetWord(byte[] value) => data = value;

        /// <summary>A byte register keeps only the bytes of its unit.</summary>
        public void SetByte(byte[] value, SizeUnit sizeUnit)
        {
            data = new byte[Math.Min(value.Length, sizeUnit == SizeUnit.B ? 1 : value.Length)];
            Array.Copy(value, data, data.Length);
        }

        /// <summary>The bytes read, padded with zeros to at least the display size.</summary>
        public byte[] GetByteByDisplayBit(DisplayBit size)
        {
            int length = size == DisplayBit.DWORD ? 4 : size == DisplayBit.LWORD ? 8 : size == DisplayBit.BOOL ? 1 : 2;
            var bytes = new byte[Math.Max(length, data.Length)];
            Array.Copy(data, bytes, data.Length);
            return bytes;
        }
    }
}
