// Stand-in for DevExpress Utils: a three-state switch whose Default defers to the owner.
namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }
}
