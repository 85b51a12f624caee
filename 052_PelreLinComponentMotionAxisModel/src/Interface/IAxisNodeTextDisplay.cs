/*
 * Exposes the text shown for an axis node.
 */
using SolsaVel.Common.Utility;

namespace PelreLin.Component.Motion.Axis.Model.Interface
{
    public interface IAxisNodeTextDisplay
    {
        ReferenceString NodeText { get; }
    }
}
