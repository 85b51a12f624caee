// Stand-in for DevExpress XtraEditors.Repository: the settings of a zoom track bar.
namespace DevExpress.XtraEditors.Repository
{
    public enum SmallChangeUseMode
    {
        ArrowKeys,
        ArrowKeysAndMouse
    }

    public class RepositoryItemZoomTrackBar : RepositoryItem
    {
        public int Minimum { get; set; }

        public int Maximum { get; set; } = 10;

        public int SmallChange { get; set; } = 1;

        public int LargeChange { get; set; } = 5;

        public SmallChangeUseMode SmallChangeUseMode { get; set; }
    }
}
