using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// Members read by 119's NetworkTreeNodeManager: the end-of-I/O-scan refresh of an open table's
    /// I/O values (Event_HWIOScanStatus_Changed) and the EIP producing/consuming ID check
    /// (IsUploadProducingAndConsumingDataAreSame).
    /// </summary>
    public partial class DataExchangeTableViewModel
    {
        /// <summary>The master node the table belongs to.</summary>
        public NetworkNodeInfo NetworkNodeInfo => DataExNetworkInfo?.Master;

        /// <summary>
        /// True while the table's document panel is open; the panel's ContentId is the key
        /// (master ID, master port, fieldbus type) under which 119 docks it.
        /// </summary>
        public bool IsShow => DataExNetworkInfo?.Master != null
            && UIFrameworkManager.LayoutManager.CheckDocumentPanelIsExist((DataExNetworkInfo.Master.DeviceId, DataExNetworkInfo.MasterPortId, DataExNetworkInfo.FieldbusType));

        /// <summary>The tab pages of the table, each with its variable unit.</summary>
        public List<DataExchangeTabItem> TabItems { get; } = new List<DataExchangeTabItem>();

        /// <summary>Monitored I/O data keyed "DeviceName_Offset", e.g. "D1_4".</summary>
        public Dictionary<string, IOModelViewData> DicIOModelViewData { get; } = new Dictionary<string, IOModelViewData>();

        /// <summary>Producing and consuming rows of the table.</summary>
        public List<DataExchangeDataProfile> productingTableList = new List<DataExchangeDataProfile>();
        public List<DataExchangeDataProfile> consumingTableList = new List<DataExchangeDataProfile>();

        /// <summary>A grid listing the producing rows, then the consuming rows.</summary>
        public DataGrid GetDataGrid() => new DataGrid { ItemsSource = productingTableList.Concat(consumingTableList).ToList() };
    }

    public class DataExchangeTabItem
    {
        public VariableUnitViewModel VariableUnitViewModel { get; set; } = new VariableUnitViewModel();
    }

    public class VariableUnitViewModel
    {
        public List<VariableTableRowViewModel> VariableTable { get; } = new List<VariableTableRowViewModel>();
    }

    public class VariableTableRowViewModel
    {
        public VariableTableRow VariableTableRow { get; set; } = new VariableTableRow();
    }

    public class VariableTableRow
    {
        public string DeviceName { get; set; }

        public IOFields IOFields { get; set; } = new IOFields();
    }

    /// <summary>I/O offset of a row and the value shown for it.</summary>
    public class IOFields : NotifyPropertyChanged
    {
        public double Offset { get; set; }

        private string value;
        public string Value { get => value; set => Set(ref this.value, value); }
    }

    /// <summary>One monitored I/O value as the decimal text read from the device.</summary>
    public class IOModelViewData
    {
        public string IOViewData { get; set; }
    }

    /// <summary>One data-exchange row: its protocol (a FieldbusType value) and its connections' IDs.</summary>
    public class DataExchangeDataProfile
    {
        public int ProtocolType { get; set; }

        public DataExchangeCommInfo[] CommInfo { get; set; }
    }

    public class DataExchangeCommInfo
    {
        public int ProducingID { get; set; }

        public int ConsumingID { get; set; }
    }

    public enum EnmBinHexType { Bin, Hex }

    public static class BinOrHexStringConvert
    {
        /// <summary>
        /// Writes a decimal value text in binary or hexadecimal, e.g. "10" gives "1010" (Bin) or "A"
        /// (Hex). Text that is not a whole number is returned as it is.
        /// </summary>
        public static string ConvertStringDecValueToCurrentLanguage(string decValue, EnmBinHexType type)
        {
            if (!long.TryParse(decValue, out long value))
                return decValue;
            return type == EnmBinHexType.Bin ? System.Convert.ToString(value, 2) : value.ToString("X");
        }
    }
}
