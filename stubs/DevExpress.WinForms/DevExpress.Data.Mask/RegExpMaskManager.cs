// Stand-in for DevExpress Data.Mask: the kind of mask that takes input matching a regular expression; named in mask settings only.
namespace DevExpress.Data.Mask
{
    public class RegExpMaskManager
    {
    }
}
