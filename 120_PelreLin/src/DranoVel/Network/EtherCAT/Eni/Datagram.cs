using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Network.EtherCAT.Eni
{
    public class Datagram
    {
        private static bool AddDcCommandsBeforeProcessDataCommands = false;

        private readonly Network _network;

        private readonly bool _allocateWithHeaders;

        /// <summary>
        /// Counts the number of mailbox state fields in the frame
        /// </summary>
        private readonly uint _mboxStateBitlen;

        /// <summary>
        /// Size of datagram (bit)
        /// </summary>
        private uint _datagramBits;

        /// <summary>
        /// Size of the current frame (bit)
        /// </summary>
        private uint _frameBitLen;

        /// <summary>
        /// The slave that is the first one optimized for Dc clock synchronization. Can be null.
        /// </summary>
        private readonly NodeInfo_ECAT_DeviceBase _firstDcEnabledSlave;

        /// <summary>
        /// The slaves
        /// </summary>
        private List<NodeInfo_ECAT_DeviceBase> _moduleInfoList;



        /// <summary>
        /// Initializes a new instance of the <see cref="Datagram"/> class.
        /// </summary>
        /// <param name="network">The scanned network</param>
        /// <param name="layoutEWithProtocolHeaders">
        /// If true: Consider protocol overhead, so that the datagrams fit into Ethernet frames.
        /// Else:   Layout the data as such that only datagram boundaries are observed, ignoring
        ///         Ethernet and EtherCAT headers.
        /// </param>
        /// <param name="systemTime64Bit">if set to <c>true</c> [system time64 bit].</param>
        public Datagram(Network network, bool layoutEWithProtocolHeaders, bool systemTime64Bit = false)
            : this(network, network.GetAllSlaveConnectedToSpecificPort(network.MasterNode.PortB, 0), layoutEWithProtocolHeaders, systemTime64Bit)
        {
        }

        private readonly uint _dcSystemTimeBytelen = 4;


        public Datagram(Network network, List<NodeInfo_ECAT_DeviceBase> moduleInfoList, bool layoutEWithProtocolHeaders, bool systemTime64Bit = false)
        {

            _network = network;
            _moduleInfoList = moduleInfoList;
            _allocateWithHeaders = layoutEWithProtocolHeaders;
            _dcSystemTimeBytelen = systemTime64Bit ? 8u : 4;
            _firstDcEnabledSlave = GetFirstDcEnabledSlave(_moduleInfoList);
            _mboxStateBitlen = GetMboxStateBitCnt();

            FrameNew();
            AllocateBefore();
            AllocateAutoGroups();
            AllocateAfter();
            AllocateTraceData();

            if (_allocateWithHeaders)
            {
                // Make the datagram length multiple of 1536 bytes from the Ethernet perspective
                // Align for DC so the counters won't jitter
                Bytes = Align.AlignUp(Bytes, EcPdiDefaults.EthernetFramebufBytelen);
            }
        }

        public uint Bytes { get => _datagramBits / 8; private set => _datagramBits = value * 8; }

        public bool ExceedUpperLimit
        {
            get
            {
                if (!(_network is Network_ASFECAT)) return false;

                return Bytes > EcPdiDefaults.EthernetFramebufBytelen;
            }
        }

        public MyResult IsUnderUpperLimit()
        {
            if (_network is Network_LimitedMaster)
            {
                if (Bytes > EcPdiDefaults.EthernetFramebufBytelen)
                {
                    return MyResult.Failure(string.Format(UIFrameworkManager.LanguageManager.GetString("ECAT_ERR_DATAGRAM_EXCEED_LIMIT"), EcPdiDefaults.EthernetFramebufBytelen, Bytes));
                }
            }

            return MyResult.OK();
        }

        #region Funciton

        /// <summary>
        /// Gets the first DC slave.
        /// </summary>
        /// <returns>First slave optimized for DC synchronization. Null if none found.</returns>
        public NodeInfo_ECAT_DeviceBase GetFirstDcEnabledSlave(List<NodeInfo_ECAT_DeviceBase> moduleInfoList)
        {
            foreach (var slave in moduleInfoList)
            {
                var dcInfo = slave.DeviceInfo.Dc;
                if (dcInfo != null && dcInfo.OpModeList.Count > 0)
                {
                    var selectedOpMode = slave.DistributedClock.OpMode;

                    var findOpMode = dcInfo.OpModeList.FirstOrDefault(x => x.Name.Equals(selectedOpMode.ToString()));

                    if (findOpMode != null)
                    {
                        var opMode = new OpMode(findOpMode.AssignActivate);
                        if (opMode.DcEnabled)
                        {
                            return slave;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the number of FMMUs that are used to represent mailbox states in the slave collection.
        /// </summary>
        /// <returns>Number of mailbox state FMMUs</returns>
        internal uint GetMboxStateBitCnt()
        {
            uint bits = 0;
            foreach (var slave in _moduleInfoList)
            {
                foreach (var fmmu in slave.DeviceInfo.FmmuList)
                {
                    if (fmmu.Type == FmmuType.MBoxState)
                    {
                        bits++;
                    }
                }
            }

            return bits;
        }

        /// <summary>Calculates the total IO payload length off all slaves in the collection</summary>
        /// <returns>Sum of IO length</returns>
        internal uint AllocatePdoLength()
        {

            uint length = 0;

            foreach (var item in _moduleInfoList)
            {
                uint ioSputouBitlen = 0, ioSpuin = 0;

                foreach (var pdo in item.PdoMapping.RxPdos.Where(x => x.IsAssigned).ToList())
                {
                    foreach (var pdoEntry in pdo.PdoEntries.Where(x => x.ModifySymbol != PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.Remove).ToList())
                    {

                        ioSputouBitlen += (uint)pdoEntry.BitLen;
                    }
                }
                foreach (var pdo in item.PdoMapping.TxPdos.Where(x => x.IsAssigned).ToList())
                {
                    foreach (var pdoEntry in pdo.PdoEntries.Where(x => x.ModifySymbol != PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.Remove).ToList())
                    {
                        ioSpuin += (uint)pdoEntry.BitLen;
                    }
                }
                length += Math.Max(ioSpuin, ioSputouBitlen);
            }
            return length;
        }

        /// <summary>Checks if a frame can take more payload of a given size</summary>
        /// <param name="payloadBitlen">Length of the payload in bits</param>
        /// <param name="newFrame">True, if a new datagram will be allocated</param>
        /// <returns>True, if the frame is full</returns>
        internal bool IsFrameFull(uint payloadBitlen, bool newFrame)
        {
            //Align payload to byte
            payloadBitlen = Align.ByteAlignUp(payloadBitlen);

            var isFull = Align.ByteAlignUp(_frameBitLen) +
                        (newFrame
                            ? (EcPdiDefaults.EcatHdrBytelen + EcPdiDefaults.EcatDgramHdrBytelen) * 8 + payloadBitlen + EcPdiDefaults.EcatWkcBytelen * 8
                            : payloadBitlen + EcPdiDefaults.EcatWkcBytelen * 8)
                        > (ulong)EcPdiDefaults.EcatMtuBytelen * 8;

            return isFull;
        }

        /// <summary>
        /// Finish the current frame by starting a new one
        /// </summary>
        internal void FrameNew()
        {
            _frameBitLen = 0;
            _datagramBits = Align.ByteAlignUp(_datagramBits);
            
            if (_allocateWithHeaders)
            {
                _datagramBits = Align.AlignUp(_datagramBits, EcPdiDefaults.EthernetFramebufBytelen * 8);
                _datagramBits += (EcPdiDefaults.EthernetHdrBytelen + EcPdiDefaults.EcatHdrBytelen) * 8;
            }
        }


        /// <summary>
        /// 為IO位置，讀出向全分配為固定大小
        /// </summary>
        internal void AllocateAutoGroups()
        {
            uint GetBitLen(PelreLin.DranoVel.Network.EtherCAT.Pdo.IPdoMapping ioMapping)
            {
                uint TxSum = 0, RxSum = 0;

                foreach (var pdo in ioMapping.RxPdos.Where(x => x.IsAssigned).ToList())
                {
                    foreach (var pdoEntry in pdo.PdoEntries.Where(x => x.ModifySymbol != PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.Remove).ToList())
                    {

                        RxSum += (uint)pdoEntry.BitLen;
                    }
                }
                foreach (var pdo in ioMapping.TxPdos.Where(x => x.IsAssigned).ToList())
                {
                    foreach (var pdoEntry in pdo.PdoEntries.Where(x => x.ModifySymbol != PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.Remove).ToList())
                    {
                        TxSum += (uint)pdoEntry.BitLen;
                    }
                }
                return Math.Max(TxSum, RxSum);
            }

            uint NewLogicalDgram(uint suPair, bool appendWkc)
            {
                _datagramBits = Align.ByteAlignUp(_datagramBits);

                var dgramHeaderLen = (uint)EcPdiDefaults.EcatDgramHdrBytelen * 8;

                if (appendWkc)
                {
                    dgramHeaderLen += EcPdiDefaults.EcatWkcBytelen * 8;
                }

                if (_allocateWithHeaders)
                {
                    return dgramHeaderLen;
                }
                else
                {
                    return 0;
                }
            }

            if (_moduleInfoList.Count == 0)
            {
                return;
            }

            bool wasFrameFull = false;
            bool frameNew = true;       // First datagram always causes a new frame
            uint? dgramHead = null;
            bool prevDgramSlaveChainDc = true;
            
            uint groupLen = 0;
            foreach (var slaveInfo in _moduleInfoList)
            {
                var ioLength = GetBitLen(slaveInfo.PdoMapping);
                groupLen += ioLength;
                if (IsFrameFull(ioLength, frameNew))
                {
                    FrameNew();
                    wasFrameFull = true;
                    frameNew = true;
                }

                if (prevDgramSlaveChainDc)
                {
                    if (frameNew)
                    {
                        dgramHead = NewLogicalDgram(groupLen, !wasFrameFull && dgramHead.HasValue);
                        _datagramBits += dgramHead.Value;
                        _frameBitLen += dgramHead.Value;
                    }
                }

                wasFrameFull = false;
                frameNew = false;

                _datagramBits += ioLength;
                _frameBitLen += ioLength;
            }

            if (groupLen != _datagramBits)
            {
                if (_allocateWithHeaders)
                {
                    _datagramBits += EcPdiDefaults.EcatWkcBytelen * 8;
                    _frameBitLen += EcPdiDefaults.EcatWkcBytelen * 8;
                }
            }
        }


        /// <summary>
        /// Prepends extra datagrams for rest master in _network
        /// </summary>
        private void AllocateBefore()
        {
            if (!_allocateWithHeaders)
            {
                return;
            }
        }

        /// <summary>
        /// Appends _network-specific commands to the datagram
        /// </summary>
        private void AllocateAfter()
        {
            if (_allocateWithHeaders)
            {
                if(!AddDcCommandsBeforeProcessDataCommands)
                {
                    AllocateDcTime();
                    AllocateMboxState();
                }
                AllocateDcTimeDiff();
                AllocateAlStatus();
            }
            else
            {
                AllocateAlStatus();
                AllocateDcTimeDiff();
                AllocateDcTime();
                AllocateMboxState();
            }
        }

        /// <summary>
        /// Allocates status word datagrams
        /// </summary>
        private void AllocateAlStatus()
        {
            if (IsFrameFull(EcPdiDefaults.AlstatusBytelen * 8, true))
            {
                FrameNew();
            }

#if(!Virtual_Network)
            {
                AllocateAndTerminateDgram(EcPdiDefaults.AlstatusBytelen);
            }
#endif

        }

        private void AllocateDcTimeDiff()
        {
            bool useSTimeDiff = false;

            //No time diff datagram => Nothing to do
            if (_firstDcEnabledSlave == null || !useSTimeDiff)
            {
                return;
            }
#if(!Virtual_Network)
            AllocateAndTerminateDgram(EcPdiDefaults.DcSystemtimeDiffBytelen);
#endif
        }
        private void AllocateDcTime()
        {
            //No receive time datagram => Nothing to do
            if (_firstDcEnabledSlave == null)
            {
                return;
            }

            uint payloadLen = _dcSystemTimeBytelen;

            payloadLen += EcPdiDefaults.DcRecvtimeBytelen;

            if (_network.MasterNode.DcMode == PelreLin.DranoVel.Network.EtherCAT.DistributedClock.MasterDcMode.BusShift || _network.MasterNode.DcMode == PelreLin.DranoVel.Network.EtherCAT.DistributedClock.MasterDcMode.ExternalSync)
            {
                payloadLen += _dcSystemTimeBytelen;
            }

            if (IsFrameFull(payloadLen * 8, true))
            {
                FrameNew();
            }
#if(!Virtual_Network)
            AllocateAndTerminateDgram(payloadLen);
#endif
        }

        /// <summary>
        /// Allocate mailbox state datagrams
        /// </summary>
        private void AllocateMboxState()
        {
            //there are no mailbox state fmmus => Nothing to do
            if (_mboxStateBitlen <= 0)
            {
                return;
            }

            var len = (true ? Align.WordAlignUp(_mboxStateBitlen) : Align.ByteAlignUp(_mboxStateBitlen)) / 8;

            if (IsFrameFull(EcPdiDefaults.AlstatusBytelen * 8, true))
            {
                FrameNew();
            }

#if(!Virtual_Network)
            AllocateAndTerminateDgram(len);
#endif
        }

        private void AllocateTraceData()
        {
        }

        #endregion

        #region Utility
        /// <summary>
        /// Allocates a datagram and appends it to the current last datagram of a frame.
        /// If needed, a new frame will be created.
        /// </summary>
        /// <param name="payloadBytelen">Payload length (in bytes)</param>
        /// <returns>First useful bit position</returns>
        private uint AllocateAndTerminateDgram(uint payloadBytelen)
        {
            if (_allocateWithHeaders)
            {
                _datagramBits = Align.ByteAlignUp(_datagramBits);
                _datagramBits += EcPdiDefaults.EcatDgramHdrBytelen * 8;
                _frameBitLen += EcPdiDefaults.EcatDgramHdrBytelen * 8;
            }

            var dataPosition = _datagramBits;

            _datagramBits = Align.ByteAlignUp(_datagramBits + payloadBytelen * 8);
            _frameBitLen = Align.ByteAlignUp(_frameBitLen + payloadBytelen * 8);

            if (_allocateWithHeaders)
            {
                _datagramBits += EcPdiDefaults.EcatWkcBytelen * 8;
                _frameBitLen += EcPdiDefaults.EcatWkcBytelen * 8;
            }

            return dataPosition;
        }

        #endregion

        #region Internal Class

        /// <summary>Helper functions for better code readability</summary>
        internal static class Align
        {
            /// <summary>Align value to word boundary</summary>
            /// <param name="value"/>
            /// <returns>Aligned value</returns>
            public static uint WordAlignUp(uint value)
            {
                return MaskAlignUp(value, 15);
            }

            /// <summary>Align value to byte boundary</summary>
            /// <param name="value"/>
            /// <returns>Aligned value</returns>
            public static uint ByteAlignUp(uint value)
            {
                return MaskAlignUp(value, 7);
            }

            /// <summary>Align value to a given mask</summary>
            /// <param name="value"/>
            /// <param name="mask"/>
            /// <returns>Aligned value</returns>
            public static uint MaskAlignUp(uint value, uint mask)
            {
                return ((value) + mask) & ~mask;
            }

            /// <summary>An approach of alignment that is independent of the mask</summary>
            /// <param name="value"/>
            /// <param name="alignment"/>
            /// <returns>Aligned value</returns>
            public static uint AlignUp(uint value, uint alignment)
            {
                if (alignment == 0)
                {
                    return value;
                }
                var reminder = value % alignment;
                if (reminder != 0)
                {
                    value += (alignment - reminder);
                }
                return value;
            }
        }

        /// <summary>Data link constants as defined in ETG 1000.6</summary>
        internal class EcPdiDefaults
        {
            public EcPdiDefaults() { }
            /// <summary>Ethernet frame header length</summary>
            public const uint EthernetHdrBytelen = 14;
            /// <summary>Ethernet VLAN fram header length</summary>
            public const uint EthernetVlanHdrBytelen = 4;
            /// <summary>Ethernet frame buffer length</summary>
            public const uint EthernetFramebufBytelen = 1536;
            /// <summary>Minimum Ethernet packet size, incl. the checksum</summary>
            public const uint MinEthernetPacketSize = 64;
            /// <summary>Maximum Ethernet communication payload length</summary>
            public const uint EthernetMtuBytelen = 1500;
            /// <summary>EtherCAT frame header length</summary>
            public const uint EcatHdrBytelen = 2;
            /// <summary>EtherCAT datagram header length</summary>
            public const uint EcatDgramHdrBytelen = 10;
            /// <summary>EtherCAT WorkingCounter length</summary>
            public const uint EcatWkcBytelen = 2;
            /// <summary>Maximum EtherCAT PDU length, i.e. EtherCAT frame payload</summary>
            public const uint EcatMtuBytelen = EthernetMtuBytelen - EcatHdrBytelen;
            /// <summary>Base process data object address for automatically allocated IO data</summary>
            public const uint PdAutoLogicalByteaddr = 0x80000000;
            /// <summary>Base process data object address for pinned allocated IO data</summary>
            public const uint PdPinnedLogicalByteaddr = 0x40000000;
            /// <summary>Base process data object address if all mailbox-state-FMMUs share a single byte.</summary>
            public const uint PdMboxstateLogicalByteaddr = 0x09000000;
            /// <summary>Receive time</summary>
            public const uint DcRecvtimeBytelen = 4;
            /// <summary>System time difference length</summary>
            public const uint DcSystemtimeDiffBytelen = 4;
            /// <summary>ALSTATUS datagram length</summary>
            public const uint AlstatusBytelen = 2;
            /// <summary>Byte alignment of a logical datagram</summary>
            public const uint LaddrDgramAlignment = 2048u;
            /// <summary>Bitmask of the logical datagram alignment</summary>
            public const uint LaddrDgramAlignmentBitmask = 16383u;
            /// <summary>Byte alignment of a logical frame</summary>
            public const uint LaddrFrameAlignment = 0x100000;
            /// <summary>Bitmask of the logical frame alignment</summary>
            public const uint LaddrFrameAlignmentBitmask = 8388607u;
            /// <summary>Theoretical minimum Ethernet frame size including header and data integrity field</summary>
            public const uint EthernetFrameMinimumSize = 84u;
        }

        internal class OpMode
        {
            public static OpMode SelectMode;

            //Support mode : Free Run、SM Synchronous、DC Synchronous
            private byte _regLatch;
            private byte _regSyncControl;

            public OpMode(ulong assignActivate)
            {
                //Cyclic Unit Mode
                _regLatch = (byte)assignActivate;

                //Sync out unit Mode
                _regSyncControl = (byte)(assignActivate >> 8);
            }

            /// <summary>
            /// Enables the SYNC Unit
            /// </summary>
            public bool SyncOutEnabled
            {
                get
                {
                    return ((_regSyncControl & 0x01) != 0);
                }
                set
                {
                    if (value)
                    {
                        _regSyncControl |= 0x01;
                    }
                    else
                    {
                        _regSyncControl &= unchecked((byte)~0x01);
                    }
                }
            }

            /// <summary>
            /// Gets a value indicating whether the SYNC0 interrupt is enabled.
            /// </summary>
            public bool Sync0Enabled
            {
                get
                {
                    return ((_regSyncControl & 0x02) != 0);
                }
                set
                {
                    if (value)
                    {
                        _regSyncControl |= 0x02;
                    }
                    else
                    {
                        _regSyncControl &= unchecked((byte)~0x02);
                    }
                }
            }

            /// <summary>
            /// Gets a value indicating whether the SYNC1 interrupt is enabled.
            /// </summary>
            public bool Sync1Enabled
            {
                get
                {
                    return ((_regSyncControl & 0x04) != 0);
                }
                set
                {
                    if (value)
                    {
                        _regSyncControl |= 0x04;
                    }
                    else
                    {
                        _regSyncControl &= unchecked((byte)~0x04);
                    }
                }
            }

            /// <summary>
            /// Enables the cyclic unit
            /// </summary>
            public bool CyclicUnitEnabled
            {
                get
                {
                    return ((_regLatch & 0x01) != 0);
                }
                set
                {
                    if (value)
                    {
                        _regLatch |= 0x01;
                    }
                    else
                    {
                        _regLatch &= unchecked((byte)~0x01);
                    }
                }
            }

            /// <summary>
            /// Enables the latch 0
            /// </summary>
            public bool Latch0Enabled
            {
                get
                {
                    return ((_regLatch & 0x10) != 0);
                }
                set
                {
                    if (value)
                    {
                        _regLatch |= 0x10;
                    }
                    else
                    {
                        _regLatch &= unchecked((byte)~0x10);
                    }
                }
            }

            /// <summary>
            /// Enables the latch 1
            /// </summary>
            public bool Latch1Enabled
            {
                get
                {
                    return ((_regLatch & 0x20) != 0);
                }
                set
                {
                    if (value)
                    {
                        _regLatch |= 0x20;
                    }
                    else
                    {
                        _regLatch &= unchecked((byte)~0x20);
                    }
                }
            }

            public bool DcEnabled
            {
                get
                {
                    return SyncOutEnabled || CyclicUnitEnabled || Latch0Enabled || Latch1Enabled;
                }

            }
        }
    }
    #endregion
}
