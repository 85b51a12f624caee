/*
 * Manages the exchange between the load-cell wizard's parameter items and one module over
 * ILCCommunication. It reads and writes the module's settings block and issues monitor,
 * user-command and connection requests. The constructor gathers the non-null items of all
 * parameter dictionaries into one list sorted by the number after the '-' in each Id, and that
 * order is the byte layout of the settings block: Upload slices the received bytes into parameters
 * in that order, and DownloadPreProcess packs them back the same way. Each request is an
 * ASLCCommDataInfo built from the module's serial number, BID and SID, the serial-number and
 * firmware-version addresses, and one address range from ASCRMappingInfo. Dispose releases the
 * communication object, after which the request methods have none to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.Product.DescriptionFile;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.UIFramework;
using System.Collections;

namespace PelreLin.DranoVel.LCWizard
{
    public class ASLCCommunicationManager : ILCCommunicationManager, IDisposable
    {
        #region Field

        /// <summary>
        /// Source of the register ranges used below; each request takes StartAddress and DataLength
        /// from one of its entries.
        /// </summary>
        private ASCRMappingInfo crMappingInfo;
        private uint crSerialNumAddr;
        private uint crFWVerAddr;
        private ILCWizardResource lcResource;
        /// <summary>
        /// Copied from LCModuleInfo.SerialNumber with a ushort cast, so only its low 16 bits reach
        /// each request.
        /// </summary>
        private ushort serialNumber;
        private object moduleId;
        private ILCCommunication lcCommunication;
        /// <summary>
        /// Holds all non-null parameter items, including sub-field items whose Id contains '.', in
        /// CompareByParamID order. Upload and DownloadPreProcess skip the '.' items when walking
        /// bytes, so only top-level items take space in the settings block.
        /// </summary>
        private List<ILCParameterItem> sortedAllParameterList;

        #endregion Field

        #region Properties

        public ICRMappingInfo CRMappingInfo => this.crMappingInfo;

        #endregion Properties

        #region Constructor

        public ASLCCommunicationManager(ILCWizardResource lcResource)
        {
            this.crMappingInfo = new ASCRMappingInfo();

            // Both addresses go into every request built in this class, alongside the module
            // identity.
            this.crSerialNumAddr = (uint)this.crMappingInfo.CR_ADDR_MODULE_SERIAL_NUMBER.StartAddress;
            this.crFWVerAddr = (uint)this.crMappingInfo.CR_ADDR_MODULE_FIRMWARE_VERSION.StartAddress;

            this.lcResource = lcResource;
            this.serialNumber = (ushort)this.lcResource.LCModuleInfo.SerialNumber;
            this.moduleId = this.lcResource.LCModuleInfo.ModuleID;

            this.lcCommunication = lcResource.LCCommunication;

            this.sortedAllParameterList = new List<ILCParameterItem>();

            // Count() on a null-conditional result makes this false when AllLCParameterDicts is
            // null, so the list stays empty and Upload and DownloadPreProcess then handle no
            // parameters.
            if (this.lcResource.AllLCParameterDicts?.Count() > 0)
            {
                foreach (var item in this.lcResource.AllLCParameterDicts)
                {
                    var tmpDictParamList = item.Value;
                    if (tmpDictParamList != null && tmpDictParamList.Count() > 0)
                    {
                        foreach (var tmpParam in tmpDictParamList)
                        {
                            if (tmpParam != null)
                            {
                                this.sortedAllParameterList.Add(tmpParam);
                            }
                        }
                    }
                }
                if (this.sortedAllParameterList.Count() > 0)
                {
                    // E.g. Ids "P-10", "P-2" and "P-2.1" parse to 10, 2 and 2.1 and sort as P-2,
                    // P-2.1, P-10, whereas a plain string sort would put P-10 first.
                    this.sortedAllParameterList.Sort(CompareByParamID);
                }
            }
        }

        #endregion

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Only an LCCommunication instance is disposed; any other ILCCommunication implementation
        /// is just dropped. The disposing argument does not change what runs, and repeat calls do
        /// nothing once disposedValue is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.lcCommunication != null)
                {
                    var tmpLCComm = this.lcCommunication as LCCommunication;
                    tmpLCComm?.Dispose();
                    this.lcCommunication = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Module Interface

        /// <summary>
        /// Reads the whole settings block and decodes it into the parameter items. Returns the
        /// module call's result, while isControllerMatched is read from the request object after
        /// the call.
        /// </summary>
        public bool Upload(out bool isControllerMatched, out string commMsg)
        {
            var ret = false;
            commMsg = string.Empty;
            isControllerMatched = false;
            try
            {
                byte[] resultByteData = null;
                var fetchedDataStartAddr = crMappingInfo.CR_ADDR_MODULE_ALL_SETTING.StartAddress;
                var fetchedDataLength = crMappingInfo.CR_ADDR_MODULE_ALL_SETTING.DataLength;
                var commDataInfo = new ASLCCommDataInfo(this.serialNumber, this.crSerialNumAddr, this.crFWVerAddr, this.moduleId, this.lcResource.LCModuleInfo.BID, this.lcResource.LCModuleInfo.SID, fetchedDataStartAddr, fetchedDataLength);

                ret = this.lcCommunication.ModuleMethod_Upload(commDataInfo, out resultByteData, out commMsg);
                isControllerMatched = commDataInfo.IsControllerMatched;

                if (commDataInfo.IsSucsessful)
                {
                    // On success the localized text is appended directly after any message from
                    // the module call, whereas Download replaces the message.
                    commMsg += UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_SUCCESS");
                }
                else
                {
                    if (!String.IsNullOrEmpty(commMsg))
                    {
                        commMsg += "\n";
                    }
                    commMsg += UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE");
                }

                // Set parameter value after upload success
                if (ret && resultByteData != null)
                {
                    if (this.sortedAllParameterList?.Count() > 0)
                    {
                        // sPos is the read cursor into resultByteData, and each top-level item
                        // moves it by its type's width, so item order must match the module's
                        // layout. If the block is shorter than the items need, Array.Copy throws
                        // and the catch below ends decoding, leaving earlier items updated and ret
                        // unchanged.
                        var sPos = 0;
                        foreach (LCParameterItem paramItem in this.sortedAllParameterList)
                        {
                            if (paramItem != null && !paramItem.Id.Contains("."))
                            {
                                // Types other than the five listed keep a width of 0: they consume
                                // no bytes, and the value switch below leaves them untouched.
                                var tmpDataLength = 0;
                                switch (paramItem.ParameterType)
                                {
                                    case ParameterType.Short:
                                    case ParameterType.UShort:
                                        tmpDataLength = 2;
                                        break;
                                    case ParameterType.Int:
                                    case ParameterType.UInt:
                                    case ParameterType.Float:
                                        tmpDataLength = 4;
                                        break;
                                }
                                byte[] tmpFecthedByteData = new byte[tmpDataLength];
                                Array.Copy(resultByteData, sPos, tmpFecthedByteData, 0, tmpDataLength);
                                sPos += tmpDataLength;

                                #region Swap bytes
                                // On a little-endian host the whole value is reversed, because the
                                // module sends big-endian, and Int and UInt then exchange their two
                                // 16-bit words as Download does. UPointPosition instead reverses each
                                // 2-byte word in place and keeps the word order, e.g. 12 34 56 78
                                // becomes 34 12 78 56 rather than 78 56 34 12. This per-word swap
                                // also runs on a big-endian host.
                                if (BitConverter.IsLittleEndian && paramItem.FieldType != FieldType.UPointPosition) // SwapBytes
                                {
                                    // E.g. a UShort arriving as 12 34 becomes 34 12, which
                                    // ToUInt16 reads as 0x1234 = 4660.
                                    Array.Reverse(tmpFecthedByteData); // Original processing
                                    if (paramItem.ParameterType == ParameterType.Int || paramItem.ParameterType == ParameterType.UInt)
                                    {
                                        // E.g. Int bytes 56 78 12 34 reverse to 34 12 78 56 and
                                        // become 78 56 34 12 after the word exchange, read as
                                        // 0x12345678; this undoes GetParameterByteArrayValue.
                                        tmpFecthedByteData = tmpFecthedByteData.Skip(2).Concat(tmpFecthedByteData.Take(2)).ToArray();
                                    }
                                }
                                else if (paramItem.FieldType == FieldType.UPointPosition)
                                {
                                    Array.Reverse(tmpFecthedByteData, 0, 2);
                                    Array.Reverse(tmpFecthedByteData, 2, 2);
                                }
                                #endregion

                                // Values are assigned on the WPF application's dispatcher thread.
                                // Invoke is synchronous, so each item is set before the loop reads
                                // the next slice. If no Application is running, Current is null
                                // and the resulting exception ends decoding through the catch.
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    switch (paramItem.ParameterType)
                                    {
                                        case ParameterType.Short:
                                            paramItem.BufferValue = (double)BitConverter.ToInt16(tmpFecthedByteData, 0);
                                            break;
                                        case ParameterType.UShort:
                                            paramItem.BufferValue = (double)BitConverter.ToUInt16(tmpFecthedByteData, 0);
                                            break;
                                        case ParameterType.Int:
                                            paramItem.BufferValue = (double)BitConverter.ToInt32(tmpFecthedByteData, 0);
                                            break;
                                        case ParameterType.UInt:
                                            paramItem.BufferValue = (double)BitConverter.ToUInt32(tmpFecthedByteData, 0);
                                            break;
                                        case ParameterType.Float:
                                            // Float values are stored as text through
                                            // BufferValueText rather than BufferValue, formatted
                                            // by the current culture.
                                            paramItem.BufferValueText = BitConverter.ToSingle(tmpFecthedByteData, 0).ToString();
                                            break;
                                    }

                                    // A BitField item's value is split among sub-items with Ids
                                    // parent.0, parent.1 and so on, filled in order until an Id is
                                    // missing. Each sub-item takes Size bits, lowest first, from
                                    // the swapped bytes.
                                    if (paramItem.FieldType == FieldType.BitField)
                                    {

                                        var bit = 0;
                                        var parameterFieldPos = 0;

                                        var subParam = this.sortedAllParameterList.FirstOrDefault(x => x.Id == paramItem.Id + "." + bit) as LCParameterItem;

                                        while (subParam != null)
                                        {
                                            // BitArray numbers bits from the least significant bit
                                            // of byte 0, so for a UShort 0x1234 (bytes 34 12) a
                                            // first sub-field of Size 4 gets 4, the second gets 3
                                            // and the third gets 2.
                                            BitArray arrBit = new BitArray(tmpFecthedByteData);
                                            BitArray arrResult = new BitArray(tmpFecthedByteData.Length * 8);


                                            // arrResult has as many bits as the value (16 or 32),
                                            // so a sub-field Size must not exceed that count.
                                            for (int i = 0; i < subParam.Size; i++)
                                            {
                                                arrResult[i] = arrBit[i + parameterFieldPos];
                                            }

                                            byte[] bytes = new byte[tmpFecthedByteData.Length];
                                            arrResult.CopyTo(bytes, 0);

                                            // ToChar reads the first two bytes as a 16-bit value,
                                            // and the byte cast keeps its low 8 bits, so a
                                            // sub-field wider than 8 bits loses its upper bits.
                                            subParam.BufferValue = (byte)BitConverter.ToChar(bytes, 0);

                                            parameterFieldPos += subParam.Size;
                                            bit++;
                                            // The lookup scans the whole list for each bit index
                                            // and stops at the first gap in the numbering.
                                            subParam = this.sortedAllParameterList.FirstOrDefault(x => x.Id == paramItem.Id + "." + bit) as LCParameterItem;

                                        }

                                    }
                                }));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return ret;
        }

        /// <summary>
        /// Packs all top-level parameter values with DownloadPreProcess and writes them to the
        /// settings block. On success commMsg is replaced by the localized text, dropping any
        /// message from the module call. With no parameters DownloadPreProcess returns null,
        /// reading IsControllerMatched then throws, and the catch returns whatever ret the module
        /// call produced.
        /// </summary>
        public bool Download(out bool isControllerMatched, out string commMsg)
        {
            var ret = false;
            commMsg = string.Empty;
            isControllerMatched = false;
            try
            {
                var commDataInfo = this.DownloadPreProcess();

                ret = this.lcCommunication.ModuleMethod_Download(commDataInfo, out commMsg);
                isControllerMatched = commDataInfo.IsControllerMatched;

                if (commDataInfo.IsSucsessful)
                {
                    commMsg = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_SUCCESS");
                }
                else
                {
                    if (!String.IsNullOrEmpty(commMsg))
                    {
                        commMsg += "\n";
                    }
                    commMsg += UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                }

            }
            catch (Exception ex)
            {
            }

            return ret;
        }

        /// <summary>
        /// Reads four monitor ranges in one call, in the order weigh, tare, status, dot, and the
        /// communication layer receives them in that list order. isControllerMatched reflects only
        /// the first request.
        /// </summary>
        public bool OnlineMonitor(bool isOnline, out bool isControllerMatched, out string commMsg)
        {
            var ret = false;
            commMsg = string.Empty;
            isControllerMatched = false;
            try
            {
                var monitorCommDataList = new List<ILCCommDataInfo>();
                List<byte[]> resultRowDataList = null;

                // Weigh(Actual data(Net data, 4bytes))
                var startAddr = this.crMappingInfo.CR_ADDR_MODULE_MONITOR_WEIGH.StartAddress;
                var dataLengh = this.crMappingInfo.CR_ADDR_MODULE_MONITOR_WEIGH.DataLength;

                var commDataInfo1 = new ASLCCommDataInfo(this.serialNumber, this.crSerialNumAddr, this.crFWVerAddr, this.moduleId,
                    this.lcResource.LCModuleInfo.BID, this.lcResource.LCModuleInfo.SID, startAddr, dataLengh);
                monitorCommDataList.Add(commDataInfo1);

                // Tare(Tare data, 4bytes)
                startAddr = this.crMappingInfo.CR_ADDR_MODULE_MONITOR_TARE.StartAddress;
                dataLengh = this.crMappingInfo.CR_ADDR_MODULE_MONITOR_TARE.DataLength;

                var commDataInfo2 = new ASLCCommDataInfo(this.serialNumber, this.crSerialNumAddr, this.crFWVerAddr,
                    this.moduleId, this.lcResource.LCModuleInfo.BID, this.lcResource.LCModuleInfo.SID, startAddr, dataLengh);
                monitorCommDataList.Add(commDataInfo2);

                // Status(Status data, 2bytes)
                startAddr = this.crMappingInfo.CR_ADDR_MODULE_MONITOR_STATUS.StartAddress;
                dataLengh = this.crMappingInfo.CR_ADDR_MODULE_MONITOR_STATUS.DataLength;

                var commDataInfo3 = new ASLCCommDataInfo(this.serialNumber, this.crSerialNumAddr, this.crFWVerAddr,
                    this.moduleId, this.lcResource.LCModuleInfo.BID, this.lcResource.LCModuleInfo.SID, startAddr, dataLengh);
                monitorCommDataList.Add(commDataInfo3);

                // Dot position(Decimal point position, 2bytes)
                startAddr = this.crMappingInfo.CR_ADDR_MODULE_MONITOR_DOT.StartAddress;
                dataLengh = this.crMappingInfo.CR_ADDR_MODULE_MONITOR_DOT.DataLength;

                var commDataInfo4 = new ASLCCommDataInfo(this.serialNumber, this.crSerialNumAddr, this.crFWVerAddr,
                    this.moduleId, this.lcResource.LCModuleInfo.BID, this.lcResource.LCModuleInfo.SID, startAddr, dataLengh);
                monitorCommDataList.Add(commDataInfo4);

                ret = this.lcCommunication.ModuleMethod_OnlineMonitor(isOnline, monitorCommDataList, out resultRowDataList, out commMsg);
                isControllerMatched = monitorCommDataList.FirstOrDefault().IsControllerMatched;

                return ret;

            }
            catch (Exception ex)
            {
                return ret;
            }
        }

        /// <summary>
        /// Writes one 16-bit command to the user-command address, high byte first through
        /// GetUserCommandByteArrayValue. Any message from the call is discarded, and an exception
        /// yields false.
        /// </summary>
        public bool UserCommand(short cmdValue)
        {
            var ret = false;
            string commMsg = string.Empty;

            try
            {
                ASLCCommDataInfo commDataInfo = null;
                var startAddr = crMappingInfo.CR_ADDR_MODULE_USER_COMMAND.StartAddress;
                var dataLengh = crMappingInfo.CR_ADDR_MODULE_USER_COMMAND.DataLength;

                commDataInfo = new ASLCCommDataInfo(this.serialNumber, this.crSerialNumAddr, this.crFWVerAddr, this.moduleId,
                    this.lcResource.LCModuleInfo.BID, this.lcResource.LCModuleInfo.SID, startAddr, dataLengh);

                commDataInfo.DownloadRowData = GetUserCommandByteArrayValue(cmdValue);


                ret = this.lcCommunication.ModuleMethod_UserCommand(commDataInfo, out commMsg);
            }
            catch (Exception ex)
            {
            }

            return ret;
        }

        /// <summary>
        /// Sends a request with start address and length 0 that carries only the module identity.
        /// It has no try/catch, so exceptions reach the caller, including the one raised when it is
        /// used after Dispose.
        /// </summary>
        public bool CheckConnectionStatus(out string commMsg)
        {
            commMsg = string.Empty;
            var commDataInfo = new ASLCCommDataInfo(this.serialNumber, this.crSerialNumAddr, this.crFWVerAddr, this.moduleId,
                    this.lcResource.LCModuleInfo.BID, this.lcResource.LCModuleInfo.SID, 0, 0);

            return this.lcCommunication.ModuleMethod_CheckConnectionStatus(commDataInfo, out commMsg);
        }

        #endregion Interface

        #region Download - Data Preprocess

        /// <summary>
        /// Serializes each top-level parameter in sorted order into a scratch buffer, then trims
        /// the buffer to the bytes written. The result targets the settings block, carries the CPU
        /// blocker flag address paired with 0, and is stored as the communication's
        /// CurrentLCCommDataInfo; with no parameters both are null.
        /// </summary>
        public ILCCommDataInfo DownloadPreProcess()
        {
            ASLCCommDataInfo result = null;

            if (this.sortedAllParameterList?.Count() > 0)
            {
                // Writing past these 65535 bytes throws IndexOutOfRangeException, so the packed
                // parameters must fit within that size.
                byte[] sourceBuffer = new byte[65535];
                int bufferIndex = 0;

                foreach (LCParameterItem paramItem in this.sortedAllParameterList)
                {
                    if (paramItem != null && !paramItem.Id.Contains("."))
                    {
                        var tmpByteArrayValue = GetParameterByteArrayValue(paramItem);

                        foreach (var byteValue in tmpByteArrayValue)
                        {
                            sourceBuffer[bufferIndex++] = (byte)byteValue;
                        }
                    }
                }

                // E.g. three UShort items and one Int give a bufferIndex of 10, so rowData holds
                // exactly those 10 bytes.
                byte[] rowData = new byte[bufferIndex];
                for (int i = 0; i < rowData.Length; i++)
                {
                    rowData[i] = sourceBuffer[i];
                }

                var startAddr = this.crMappingInfo.CR_ADDR_MODULE_ALL_SETTING.StartAddress;
                var dataLength = this.crMappingInfo.CR_ADDR_MODULE_ALL_SETTING.DataLength;

                result = new ASLCCommDataInfo(this.serialNumber, this.crSerialNumAddr, this.crFWVerAddr, this.moduleId,
                    this.lcResource.LCModuleInfo.BID, this.lcResource.LCModuleInfo.SID, startAddr, dataLength);
                result.BlockerFlagInfo = new KeyValuePair<ushort, int>((ushort)this.crMappingInfo.CR_ADDR_MODULE_CPU_BLOCKER_FLAG.StartAddress, 0);
                result.DownloadRowData = rowData;

            }

            this.lcCommunication.CurrentLCCommDataInfo = result;

            return result;
        }

        #endregion Download - Data Preprocess

        #region Private Method

        /// <summary>
        /// Orders items by the number parsed from the text after the first '-' in Id. An Id with no
        /// '-', or with a suffix that float.TryParse rejects, counts as 0. Null items sort before
        /// non-null ones.
        /// </summary>
        private int CompareByParamID(ILCParameterItem x, ILCParameterItem y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    // If x is null and y is null, they're equal.
                    return 0;
                }

                // If x is null and y is not null, y.
                // is greater.
                return -1;
            }

            // If x is not null...
            if (y == null)
            // ...and y is null, x is greater.
            {
                return 1;
            }

            var xHexId = x.Id.Contains("-") ? x.Id.Substring(x.Id.IndexOf('-') + 1, x.Id.Length - x.Id.IndexOf('-') - 1) : null;
            float.TryParse(xHexId, out float xDecId);

            var yHexId = y.Id.Contains("-") ? y.Id.Substring(y.Id.IndexOf('-') + 1, y.Id.Length - y.Id.IndexOf('-') - 1) : null;
            float.TryParse(yHexId, out float yDecId);

            return xDecId.CompareTo(yDecId);
        }

        /// <summary>
        /// Encodes BufferValue as the module's wire bytes for the item's type, and the casts from
        /// double truncate toward zero. Types outside the switch yield Size zero bytes from the
        /// initial array.
        /// </summary>
        private byte[] GetParameterByteArrayValue(LCParameterItem targetParameter)
        {
            byte[] result = null;

            if (targetParameter != null)
            {
                result = new byte[targetParameter.Size];

                switch (targetParameter.ParameterType)
                {
                    case ParameterType.Short:
                        result = BitConverter.GetBytes((short)targetParameter.BufferValue);
                        break;
                    case ParameterType.UShort:
                        result = BitConverter.GetBytes((ushort)targetParameter.BufferValue);
                        break;
                    case ParameterType.Int:
                        result = BitConverter.GetBytes((int)targetParameter.BufferValue);
                        break;
                    case ParameterType.UInt:
                        result = BitConverter.GetBytes((uint)targetParameter.BufferValue);
                        break;
                    case ParameterType.Float:
                        result = BitConverter.GetBytes((float)targetParameter.BufferValue);
                        break;
                }

                // Swap Byte Order
                if (BitConverter.IsLittleEndian)
                {
                    // E.g. Int 0x12345678 gives 78 56 34 12 from GetBytes, 12 34 56 78 after
                    // Reverse and 56 78 12 34 after the word exchange below, so the low word goes
                    // first with each word high byte first. Short, UShort and Float are only
                    // reversed.
                    Array.Reverse(result);

                    if (targetParameter.ParameterType == ParameterType.UInt || targetParameter.ParameterType == ParameterType.Int)
                    {
                        var change0 = result.Skip(0).Take(2).ToArray();
                        var change1 = result.Skip(2).Take(2).ToArray();

                        Array.Copy(change0, 0, result, 2, 2);
                        Array.Copy(change1, 0, result, 0, 2);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Decodes the bytes in host order straight into BufferValue, with no byte or word swap,
        /// unlike the decoding in Upload.
        /// </summary>
        private double SetParameterByteArrayValue(LCParameterItem targetParameter, byte[] targetByteArrayData)
        {
            double ret = 0;

            if (targetParameter != null && targetByteArrayData != null && targetByteArrayData.Length > 0)
            {
                switch (targetParameter.ParameterType)
                {
                    case ParameterType.Short:
                        targetParameter.BufferValue = BitConverter.ToInt16(targetByteArrayData, 0);
                        break;
                    case ParameterType.UShort:
                        targetParameter.BufferValue = BitConverter.ToUInt16(targetByteArrayData, 0);
                        break;
                    case ParameterType.Int:
                        targetParameter.BufferValue = BitConverter.ToInt32(targetByteArrayData, 0);
                        break;
                    case ParameterType.UInt:
                        targetParameter.BufferValue = BitConverter.ToUInt32(targetByteArrayData, 0);
                        break;
                    case ParameterType.Float:
                        targetParameter.BufferValue = (float)BitConverter.ToDouble(targetByteArrayData, 0);
                        break;
                }
            }

            return ret;
        }

        private void UpdateMonitorItems()
        {

        }

        /// <summary>
        /// E.g. 0x0102 gives 02 01 from GetBytes on a little-endian host and 01 02 after the
        /// reverse, so the high byte goes first.
        /// </summary>
        private byte[] GetUserCommandByteArrayValue(short crValue)
        {
            byte[] result = new byte[2];
            result = BitConverter.GetBytes(crValue);
            // Swap Byte Order
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(result);
            }

            return result;
        }

        #endregion
    }
}
