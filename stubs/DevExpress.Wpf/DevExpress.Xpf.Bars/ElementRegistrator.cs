// Stand-in for DevExpress Xpf.Bars: the register of named bar elements; the flag turns off its check that names are unique.
namespace DevExpress.Xpf.Bars
{
    public static class ElementRegistrator
    {
        public static bool GlobalSkipUniquenessCheck { get; set; }
    }
}
