// Stand-in for DevExpress Xpf.Editors: a number editor that steps its value with the Up and Down keys.
namespace DevExpress.Xpf.Editors
{
    public class SpinEdit : TextEdit
    {
        public SpinEdit()
        {
            MaskType = MaskType.Numeric;
        }

        public bool IsFloatValue { get; set; }
        public decimal? MinValue { get; set; }
        public decimal? MaxValue { get; set; }
    }
}
