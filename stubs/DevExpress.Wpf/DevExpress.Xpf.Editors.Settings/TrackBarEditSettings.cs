// Stand-in for DevExpress Xpf.Editors.Settings: a track bar from Minimum to Maximum.
namespace DevExpress.Xpf.Editors.Settings
{
    public class TrackBarEditSettings : BaseEditSettings
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double SmallStep { get; set; } = 1;
        public double LargeStep { get; set; } = 1;
    }
}
