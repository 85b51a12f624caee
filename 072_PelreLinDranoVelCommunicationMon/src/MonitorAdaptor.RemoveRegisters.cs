using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    public partial class MonitorAdaptor
    {
        /// <summary>
        /// Stops monitoring the registers (a view going offline, e.g. the PLC device's EtherCAT
        /// view, 123) and forgets what was last read of them.
        /// </summary>
        public void RemoveRegistersFromResgiterList(IEnumerable<string> registers)
        {
            if (registers == null)
                return;
            lock (registerLock)
            {
                foreach (var register in registers)
                {
                    monitoredRegisters.Remove(register);
                    registerRecordList.TryRemove(register, out _);
                }
            }
        }
    }
}
