// Stand-in for DevExpress Xpf.Editors.Settings: a numeric spin editor from MinValue to MaxValue in steps of Increment.
namespace DevExpress.Xpf.Editors.Settings
{
    public class SpinEditSettings : BaseEditSettings
    {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public decimal Increment { get; set; } = 1;
    }
}
