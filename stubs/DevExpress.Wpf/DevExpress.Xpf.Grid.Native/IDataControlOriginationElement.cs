// Stand-in for DevExpress Xpf.Grid.Native: the element a detail data control was cloned from.
namespace DevExpress.Xpf.Grid.Native
{
    public interface IDataControlOriginationElement
    {
    }
}
