using PelreLin.DranoVel.Programming.GraphicLangModel.Inetrface;
using PelreLin.DranoVel.Programming.GraphicLangModel.Modules.LadderPrintNetworkRange;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The network range the print settings dialog edits: all networks, or rungs StartIndex..EndIndex
    /// (1-based, as typed) of the networkCount the program has.
    /// </summary>
    public class LadderPrintNetworkRangeManager : ILadderPrintNetworkRangeManager
    {
        readonly int networkCount;

        public LadderPrintNetworkRangeManager(int networkCount)
        {
            this.networkCount = networkCount;
            RangeType = LadderPrintNetworkRangeType.AllNetwork;
            StartIndex = "1";
            EndIndex = networkCount.ToString();
        }

        public LadderPrintNetworkRangeType RangeType { get; set; }

        public string StartIndex { get; set; }

        public string EndIndex { get; set; }

        /// <summary>All networks are always valid; a range needs 1 &lt;= start &lt;= end &lt;= network count.</summary>
        public bool ValidateNetworkRange()
        {
            if (RangeType == LadderPrintNetworkRangeType.AllNetwork)
                return networkCount > 0;
            int start, end;
            return int.TryParse(StartIndex, out start) && int.TryParse(EndIndex, out end)
                && start >= 1 && start <= end && end <= networkCount;
        }
    }
}
