using System.Collections.Generic;
using PelreLin.DranoVel.Communication.CommProcessMgr;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// The manager's monitor round: each round it asks for the registers to read (word, bit, force
    /// table); the adaptor answers with the registers the editors sent, the manager reads them and
    /// raises its monitor results, which the adaptor keeps and hands to its observers.
    /// </summary>
    public partial class MonitorAdaptor
    {
        /// <summary>The bit registers to read, as GetBitRegister builds them (none in the base: bits are read with the words).</summary>
        protected List<RegisterDataInfo> communicationRegisterBitList = new List<RegisterDataInfo>();

        private void AttachMonitorScan(CommProcessManager manager)
        {
            manager.OnFinishWordMonitorRegisterEvent += WordMonitorFinished;
            manager.OnScanVisibleWordRegisterEvent += ScanVisibleWordRegister;
            manager.OnScanVisibleBitRegisterEvent += ScanVisibleBitRegister;
            manager.OnScanForceRegisterTableEvent += ScanForceRegisterTable;
        }

        private void DetachMonitorScan(CommProcessManager manager)
        {
            manager.OnFinishWordMonitorRegisterEvent -= WordMonitorFinished;
            manager.OnScanVisibleWordRegisterEvent -= ScanVisibleWordRegister;
            manager.OnScanVisibleBitRegisterEvent -= ScanVisibleBitRegister;
            manager.OnScanForceRegisterTableEvent -= ScanForceRegisterTable;
        }

        private void ScanVisibleWordRegister()
        {
            communicationRegisterWordList.Clear();
            GetWordRegister();
            monitorResultSource?.ExeReadWordValue(new List<RegisterDataInfo>(communicationRegisterWordList));
        }

        private void ScanVisibleBitRegister()
        {
            communicationRegisterBitList.Clear();
            GetBitRegister();
            monitorResultSource?.ExeReadBitValue(new List<RegisterDataInfo>(communicationRegisterBitList));
        }

        private void ScanForceRegisterTable()
        {
            monitorResultSource?.ExeReadForceCoilTable();
        }
    }
}
