using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Network.EtherCAT.DistributedClock;
using SolsaVel.Network.EtherCAT.Pdo;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherCAT.Eni
{
    /// <summary>
    /// The size of the cyclic process-data frames the master sends for the network (ETG 1000.6
    /// data-link lengths): each slave's process data (the larger of its inputs and outputs), then
    /// the DC time, mailbox-state and AL-status datagrams; with protocol headers, Ethernet and
    /// EtherCAT headers are counted and frames are padded to the 1536-byte frame buffer.
    /// </summary>
    internal class Datagram
    {
        private const uint EthernetHdrBytelen = 14;
        private const uint EthernetFramebufBytelen = 1536;
        private const uint EcatHdrBytelen = 2;
        private const uint EcatDgramHdrBytelen = 10;
        private const uint EcatWkcBytelen = 2;
        private const uint EcatMtuBytelen = 1500 - EcatHdrBytelen;
        private const uint DcRecvtimeBytelen = 4;
        private const uint AlstatusBytelen = 2;

        private readonly Network _network;
        private readonly List<NodeInfo_ECAT_DeviceBase> _slaves;
        private readonly bool _allocateWithHeaders;
        private readonly uint _dcSystemTimeBytelen;
        private uint _datagramBits;
        private uint _frameBitLen;

        public Datagram(Network network, bool layoutEWithProtocolHeaders, bool systemTime64Bit = false)
        {
            _network = network;
            _slaves = network.GetAllSlaveConnectedToSpecificPort(network.MasterNode.PortB);
            _allocateWithHeaders = layoutEWithProtocolHeaders;
            _dcSystemTimeBytelen = systemTime64Bit ? 8u : 4u;

            FrameNew();
            AllocateProcessData();
            if (_allocateWithHeaders)
            {
                AllocateDcTime();
                AllocateMboxState();
                AllocateAlStatus();
            }
            else
            {
                AllocateAlStatus();
                AllocateDcTime();
                AllocateMboxState();
            }
            if (_allocateWithHeaders)
            {
                Bytes = AlignUp(Bytes, EthernetFramebufBytelen);
            }
        }

        public uint Bytes { get => _datagramBits / 8; private set => _datagramBits = value * 8; }

        /// <summary>Only the AS-series EtherCAT master limits the process data to one frame buffer.</summary>
        public bool ExceedUpperLimit => _network is Network_ASFECAT && Bytes > EthernetFramebufBytelen;

        private static uint ByteAlignUp(uint value) => (value + 7) & ~7u;

        private static uint AlignUp(uint value, uint alignment) => value % alignment == 0 ? value : value + alignment - value % alignment;

        private static uint PdoBits(IEnumerable<PdoInfo> pdos) =>
            (uint)pdos.Where(x => x.IsAssigned).SelectMany(x => x.PdoEntries).Where(x => x.ModifySymbol != Pdo.ModifySymbol.Remove).Sum(x => x.BitLen);

        private bool IsFrameFull(uint payloadBitlen, bool newFrame)
        {
            payloadBitlen = ByteAlignUp(payloadBitlen);
            var need = newFrame ? (EcatHdrBytelen + EcatDgramHdrBytelen) * 8 + payloadBitlen + EcatWkcBytelen * 8 : payloadBitlen + EcatWkcBytelen * 8;
            return (ulong)ByteAlignUp(_frameBitLen) + need > (ulong)EcatMtuBytelen * 8;
        }

        private void FrameNew()
        {
            _frameBitLen = 0;
            _datagramBits = ByteAlignUp(_datagramBits);
            if (_allocateWithHeaders)
            {
                _datagramBits = AlignUp(_datagramBits, EthernetFramebufBytelen * 8);
                _datagramBits += (EthernetHdrBytelen + EcatHdrBytelen) * 8;
            }
        }

        /// <summary>The slaves' process data, in logical datagrams that start a new frame when one is full.</summary>
        private void AllocateProcessData()
        {
            var frameNew = true;
            uint groupLen = 0;
            foreach (var slave in _slaves)
            {
                var ioLength = Math.Max(PdoBits(slave.PdoMapping.RxPdos), PdoBits(slave.PdoMapping.TxPdos));
                groupLen += ioLength;
                if (IsFrameFull(ioLength, frameNew))
                {
                    FrameNew();
                    frameNew = true;
                }
                if (frameNew && _allocateWithHeaders)
                {
                    _datagramBits = ByteAlignUp(_datagramBits) + EcatDgramHdrBytelen * 8;
                    _frameBitLen += EcatDgramHdrBytelen * 8;
                }
                frameNew = false;
                _datagramBits += ioLength;
                _frameBitLen += ioLength;
            }
            if (_slaves.Any() && groupLen != _datagramBits && _allocateWithHeaders)
            {
                _datagramBits += EcatWkcBytelen * 8;
                _frameBitLen += EcatWkcBytelen * 8;
            }
        }

        private void AllocateAlStatus()
        {
            if (IsFrameFull(AlstatusBytelen * 8, true))
            {
                FrameNew();
            }
            AllocateAndTerminateDgram(AlstatusBytelen);
        }

        /// <summary>System time (and receive time) when a slave runs an operation mode with DC enabled.</summary>
        private void AllocateDcTime()
        {
            if (!_slaves.Any(IsDcEnabled))
            {
                return;
            }
            var payloadLen = _dcSystemTimeBytelen + DcRecvtimeBytelen;
            if (_network.MasterNode.DcMode == MasterDcMode.BusShift || _network.MasterNode.DcMode == MasterDcMode.ExternalSync)
            {
                payloadLen += _dcSystemTimeBytelen;
            }
            if (IsFrameFull(payloadLen * 8, true))
            {
                FrameNew();
            }
            AllocateAndTerminateDgram(payloadLen);
        }

        /// <summary>One bit per mailbox-state FMMU, word aligned.</summary>
        private void AllocateMboxState()
        {
            var bits = (uint)_slaves.Sum(x => x.DeviceInfo.FmmuList.Count(f => f.Type == FmmuType.MBoxState));
            if (bits == 0)
            {
                return;
            }
            if (IsFrameFull(AlstatusBytelen * 8, true))
            {
                FrameNew();
            }
            AllocateAndTerminateDgram(((bits + 15) & ~15u) / 8);
        }

        /// <summary>AssignActivate: low byte the cyclic unit and latches, high byte the SYNC unit.</summary>
        private static bool IsDcEnabled(NodeInfo_ECAT_DeviceBase slave)
        {
            var opMode = slave.DeviceInfo.Dc?.OpModeList.FirstOrDefault(x => x.Name == slave.DistributedClock.OpMode);
            if (opMode == null)
            {
                return false;
            }
            var latch = (byte)opMode.AssignActivate;
            var syncControl = (byte)(opMode.AssignActivate >> 8);
            return (syncControl & 0x01) != 0 || (latch & 0x31) != 0;
        }

        private void AllocateAndTerminateDgram(uint payloadBytelen)
        {
            if (_allocateWithHeaders)
            {
                _datagramBits = ByteAlignUp(_datagramBits) + EcatDgramHdrBytelen * 8;
                _frameBitLen += EcatDgramHdrBytelen * 8;
            }
            _datagramBits = ByteAlignUp(_datagramBits + payloadBytelen * 8);
            _frameBitLen = ByteAlignUp(_frameBitLen + payloadBytelen * 8);
            if (_allocateWithHeaders)
            {
                _datagramBits += EcatWkcBytelen * 8;
                _frameBitLen += EcatWkcBytelen * 8;
            }
        }
    }
}
