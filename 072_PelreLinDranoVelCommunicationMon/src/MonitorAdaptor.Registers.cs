using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Utility.Conversion;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// The registers the editors show: they send the list of what is visible, the communication
    /// manager's monitor results are kept, and the editors read them back in their display format.
    /// </summary>
    public partial class MonitorAdaptor
    {
        private readonly object registerLock = new object();
        private List<string> monitoredRegisters = new List<string>();
        private readonly Dictionary<string, WordRegisterEntry> wordValues = new Dictionary<string, WordRegisterEntry>();
        private readonly Dictionary<string, bool> bitValues = new Dictionary<string, bool>();
        private Dictionary<string, bool> forceTable = new Dictionary<string, bool>();
        private CommProcessManager monitorResultSource;

        /// <summary>The registers last sent by the editors.</summary>
        public IEnumerable<string> MonitoredRegisters
        {
            get { lock (registerLock) { return monitoredRegisters.ToList(); } }
        }

        /// <summary>Replaces the registers to monitor with the ones the editor shows now.</summary>
        public void SendResgiterList(IEnumerable<string> registers)
        {
            lock (registerLock)
            {
                monitoredRegisters = registers?.Distinct().ToList() ?? new List<string>();
                foreach (var register in monitoredRegisters)
                {
                    registerRecordList.TryAdd(register, null);
                }
            }
        }

        /// <summary>The registers forced on (true) or off (false), as last read from the device.</summary>
        public Dictionary<string, bool> GetForceTable()
        {
            lock (registerLock) { return new Dictionary<string, bool>(forceTable); }
        }

        public string GetRegisterValue(string register, DisplayFormat format, DisplayBit displayBit, int floatCount, bool isIecDecimalPlace)
        {
            return GetRegisterValue(register, format, displayBit, floatCount, 0, isIecDecimalPlace);
        }

        /// <summary>
        /// The last value read of the register in the given format: "True"/"False" for a bit, the
        /// text of a word (stringLength characters for ASCII); empty when nothing was read yet.
        /// </summary>
        public virtual string GetRegisterValue(string register, DisplayFormat format, DisplayBit displayBit, int floatCount, int stringLength, bool isIecDecimalPlace)
        {
            if (string.IsNullOrEmpty(register))
            {
                return string.Empty;
            }

            WordRegisterEntry word;
            lock (registerLock)
            {
                if (bitValues.TryGetValue(register, out bool bit))
                {
                    return bit.ToString();
                }
                if (!wordValues.TryGetValue(register, out word))
                {
                    return string.Empty;
                }
            }

            string value = displayBit == DisplayBit.DWORD || displayBit == DisplayBit.LWORD
                ? word.getDIntValueNoSwapWord().ToString()
                : word.getIntValue().ToString();
            if (format == DisplayFormat.ASCII && stringLength > 0)
            {
                return value;
            }

            string displayString = value;
            return Utilities.TryGetDisplayString(value, format, displayBit, floatCount, ref displayString, isIecDecimalPlace) ? displayString : value;
        }

        /// <summary>Keeps the results of the manager's monitor reads and force table.</summary>
        private void AttachMonitorResults(CommProcessManager manager)
        {
            if (monitorResultSource != null)
            {
                monitorResultSource.OnFinishWordMonitorRegisterListEvent -= WordMonitorFinished;
                monitorResultSource.OnFinishBitMonitorRegisterEvent -= BitMonitorFinished;
                monitorResultSource.OnFinishForceTableEvent -= ForceTableFinished;
                DetachMonitorScan(monitorResultSource);
            }
            monitorResultSource = manager;
            if (manager != null)
            {
                manager.OnFinishWordMonitorRegisterListEvent += WordMonitorFinished;
                manager.OnFinishBitMonitorRegisterEvent += BitMonitorFinished;
                manager.OnFinishForceTableEvent += ForceTableFinished;
                AttachMonitorScan(manager);
            }
        }

        private void WordMonitorFinished(Dictionary<string, WordRegisterEntry> values, ResultStatus status)
        {
            if (values == null)
            {
                return;
            }
            lock (registerLock)
            {
                foreach (var pair in values)
                {
                    wordValues[pair.Key] = pair.Value;
                }
            }
            ShowWordRegisterData(values, status);
            NotifyObservers();
        }

        private void BitMonitorFinished(Dictionary<string, BitRegisterEntry> values, ResultStatus status)
        {
            if (values == null)
            {
                return;
            }
            lock (registerLock)
            {
                foreach (var pair in values)
                {
                    bitValues[pair.Key] = pair.Value.Value;
                }
            }
            NotifyObservers();
        }

        private void ForceTableFinished(Dictionary<string, bool> table)
        {
            lock (registerLock)
            {
                forceTable = table != null ? new Dictionary<string, bool>(table) : new Dictionary<string, bool>();
            }
            forceTableReadEvent.Set();
        }

        /// <summary>Set each time a force table is read from the device (used by the PLC device, 123).</summary>
        private readonly System.Threading.ManualResetEvent forceTableReadEvent = new System.Threading.ManualResetEvent(false);

        /// <summary>Arms the wait below: a later force-table read signals it.</summary>
        public void ResetFinishForceTableEvent()
        {
            forceTableReadEvent.Reset();
        }

        /// <summary>
        /// Waits until the force table was read since ResetFinishForceTableEvent, at most
        /// timeoutMilliseconds; false when no read came in that time.
        /// </summary>
        public bool WaitForResetFinishForceTabeleEvent(int timeoutMilliseconds = 3000)
        {
            return forceTableReadEvent.WaitOne(timeoutMilliseconds);
        }
    }
}
