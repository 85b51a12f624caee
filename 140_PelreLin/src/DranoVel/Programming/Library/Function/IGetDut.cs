/*
 * Lets an implementer hand out a DataType through one read-only property.
 */
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.Library.Function
{
    public interface IGetDut
    {
        DataType GetDut { get; }
    }
}
