namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PelreLin.DranoVel.Common.Utility;

    /// <summary>
    /// The EtherCAT project moved by the ECAT upload/download requests: the folder its files are
    /// written to (proj.ecatproj, eni.lzma) and the master's sync cycle time.
    /// </summary>
    public class ECATProject
    {
        public string GenerateFileDirectory { get; set; }
        public ushort SyncCycleTime { get; set; }
    }

    /// <summary>
    /// Register kinds of the EtherCAT master's online status; the monitor names a register by the
    /// kind followed by its address (Bit12).
    /// </summary>
    public enum Adapter
    {
        Bit,
        Word,
    }

    /// <summary>
    /// One status register of the EtherCAT master and the value last read from it (null when none).
    /// </summary>
    public class OnlineResultItem
    {
        public OnlineResultItem(Adapter adapter, int address)
        {
            Adapter = adapter;
            Address = address;
        }

        public Adapter Adapter { get; }
        public int Address { get; }
        public string Result { get; private set; }

        public string RegisterName => Adapter.ToString() + Address.ToString();

        public void SetResult(string value) => Result = value;

        public void ResetResult() => Result = null;
    }

    /// <summary>
    /// The EtherCAT master's online status: ENI status, initial success/fail flags, the failing
    /// station and its error code, and one bit per slave station (1-24). The device's register map is
    /// not in the tree: the addresses below only keep the registers apart.
    /// </summary>
    public class OnlineResult
    {
        public const int AS_FECAT_ENI_STATUS = 0;
        public const int AS_FECAT_INITIAL_SUCCESS_FLAG = 1;
        public const int AS_FECAT_INITIAL_FAIL_FLAG = 2;
        public const int STATION_1_8_START = 8;
        public const int STATION_9_16_START = 16;
        public const int STATION_17_24_START = 24;
        public const int ERROR_STATION_ID = 32;
        public const int ERROR_CODE = 33;

        public OnlineResult()
        {
            foreach (var address in new[] { AS_FECAT_ENI_STATUS, AS_FECAT_INITIAL_SUCCESS_FLAG, AS_FECAT_INITIAL_FAIL_FLAG })
                OnlineResults.Add(new OnlineResultItem(Adapter.Bit, address));
            for (int i = 0; i < 8; i++)
            {
                OnlineResults.Add(new OnlineResultItem(Adapter.Bit, STATION_1_8_START + i));
                OnlineResults.Add(new OnlineResultItem(Adapter.Bit, STATION_9_16_START + i));
                OnlineResults.Add(new OnlineResultItem(Adapter.Bit, STATION_17_24_START + i));
            }
            OnlineResults.Add(new OnlineResultItem(Adapter.Word, ERROR_STATION_ID));
            OnlineResults.Add(new OnlineResultItem(Adapter.Word, ERROR_CODE));
        }

        public List<OnlineResultItem> OnlineResults { get; } = new List<OnlineResultItem>();
        public DateTime Time { get; set; }
        public MyResult<bool> OnlineCompareResult { get; set; }

        public List<string> GetRegisterList() => OnlineResults.Select(x => x.RegisterName).ToList();
    }
}
