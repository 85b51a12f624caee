using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Modbus;

namespace PelreLin.DranoVel.Modbus
{
    /// <summary>
    /// One port of a Modbus data exchange table item, as the table is cleared port by port (used by 119):
    /// CombinePortNumber is the port's bit of the item's port number, null when the item has no port.
    /// </summary>
    public class ModbusBinaryPort
    {
        public int? CombinePortNumber { get; set; }
        public int RackNo { get; set; }
        public int SlotNo { get; set; }
        public bool IsCPUorNIO { get; set; }
    }
}

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public static class ModbusBase
    {
        /// <summary>
        /// Splits the master port number of a Modbus table item into its binary port bits, one port each:
        /// 3 gives the ports 1 and 2; an item without a port gives one port without a number.
        /// </summary>
        public static ModbusBinaryPort[] CalculationModbusBinaryPortNumber(DataExTableInfo item)
        {
            int portNumber = item.DataExInfo?.MasterPortNumber ?? 0;
            var bits = Enumerable.Range(0, 31).Select(i => 1 << i).Where(bit => (portNumber & bit) != 0).Select(bit => (int?)bit).ToList();
            if (bits.Count == 0)
            {
                bits.Add(null);
            }
            return bits.Select(bit => new ModbusBinaryPort { CombinePortNumber = bit, RackNo = item.RackNo, SlotNo = item.SlotNo, IsCPUorNIO = item.IsCPUorNIO }).ToArray();
        }
    }

    /// <summary>
    /// Base of the process managers of PLC devices that can clear their data exchange tables (used by 119);
    /// like the other commands of CommProcessManager, a manager that cannot answers false.
    /// </summary>
    public abstract class PLCDeviceCommunicationProcessManagerBase : CommProcessManager
    {
        public virtual bool ExeClearDataExchangeTable_CanOpenModbusItem() { return false; }
        public virtual bool ExeClearDataExchangeTable_NIO01CanOpenItem() { return false; }
    }
}
