// Stand-in for DevExpress Xpf.Core: the data of grid records being dragged.
namespace DevExpress.Xpf.Core
{
    public class RecordDragDropData
    {
        public RecordDragDropData(object[] records)
        {
            Records = records;
        }

        public object[] Records { get; }
    }
}
