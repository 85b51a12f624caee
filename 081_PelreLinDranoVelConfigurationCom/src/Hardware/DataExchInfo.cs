/*
 * Plain settings for one card's data exchange: a card number plus three regions, each given as a
 * begin-address string and a bit length, with no checks or logic.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class DataExchInfo : IDataExchInfo
    {

        public int CardNo { get; set; }

        public string DataExchExecuteStateBeginAddress { get; set; }

        public int DataExchExecuteStateBitLength { get; set; }

        public string ExecuteControlModeBeginAddress { get; set; }

        public int ExecuteControlModeBitLength { get; set; }

        public string DataExchTriggedTriggerBeginAddress { get; set; }

        public int DataExchTriggedTriggerBitLength { get; set; }
    }
}
