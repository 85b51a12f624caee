// Stand-in for DevExpress Data: the data controller of bound grids; the stand-in grids check no threads, so the switch only records the choice.
namespace DevExpress.Data
{
    public static class CurrencyDataController
    {
        public static bool DisableThreadingProblemsDetection { get; set; }
    }
}
