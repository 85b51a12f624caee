// Stand-in for an AS controller whose modules' CRs the AS communication manager (065) reads and writes in
// the layout of its own requests (IOModuleDataReadRequest / IOModuleDataWriteRequest, packed by 069's
// ToByteArray in the machine's order: low byte first): 4254 reads (BID, SID one byte each, area (2),
// address (4), word count (2)), answered as 065's FromToResponse reads it: BID, SID, the word count (low
// byte first) and the words (high byte first); 4253 writes (the same fields, then the words). The words are
// the station's ModuleWords (bid, sid, area, address). Other requests go to the AS controller stand-in.
using System;
using System.Collections.Generic;

namespace DeviceSim
{
    public class AsModuleCrController : AsPlcController
    {
        public AsModuleCrController(int port = 0, byte unitId = 0) : base(port, unitId)
        {
        }

        protected override byte[] Answer(byte[] body)
        {
            if (body.Length < 15 || body[1] != 0x42 || (body[2] != 0x53 && body[2] != 0x54))
                return base.Answer(body);
            int bid = body[5], sid = body[6], area = BitConverter.ToUInt16(body, 7);
            int address = BitConverter.ToInt32(body, 9), count = BitConverter.ToUInt16(body, 13);
            var data = new List<byte>();
            lock (ModuleWords)
            {
                if (body[2] == 0x53)
                {
                    for (int i = 0; i < count && 16 + 2 * i < body.Length; i++)
                        ModuleWords[Tuple.Create(bid, sid, area, address + i)] = (ushort)(body[15 + 2 * i] << 8 | body[16 + 2 * i]);
                }
                else
                {
                    data.AddRange(new[] { (byte)bid, (byte)sid, (byte)count, (byte)(count >> 8) });
                    for (int i = 0; i < count; i++)
                    {
                        ModuleWords.TryGetValue(Tuple.Create(bid, sid, area, address + i), out ushort word);
                        data.Add((byte)(word >> 8));
                        data.Add((byte)word);
                    }
                }
            }
            var reply = new List<byte> { UnitId, 0x42, body[2], (byte)(data.Count >> 8), (byte)data.Count };
            reply.AddRange(data);
            return reply.ToArray();
        }
    }
}
