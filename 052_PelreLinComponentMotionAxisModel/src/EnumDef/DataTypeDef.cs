/*
 * Data type codes passed to the identifier suggestion and validation delegates.
 */
namespace PelreLin.Component.Motion.Axis.Model.EnumDef
{
    public enum DataTypeDef : int
    {
        DT_Int32 = 3,
        WRITE_EXT = 4
    }
}
