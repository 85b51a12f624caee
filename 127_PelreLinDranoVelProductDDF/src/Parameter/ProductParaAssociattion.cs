/*
 * Defines two int enums numbered from zero: comparison conditions such as between or equal-to, and
 * the control actions refresh, disable, enable, hide and show.
 */
namespace PelreLin.DranoVel.Product.DDF.Parameter
{
    public enum AssociationCondition : int
    {
        Between = 0,
        NotBetween,
        EqualTo,
        NotEqualTo,
        LargerThan,
        SmallThan,
        LargerThanOrEqualTo,
        SmallThanOrEqualTo
    }

    public enum AssociationControl : int
    {
        Refresh = 0,
        Disable,
        Enable,
        Hide,
        Show,
    }
}
