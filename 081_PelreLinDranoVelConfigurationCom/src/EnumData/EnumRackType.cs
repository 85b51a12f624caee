/*
 * Lists rack kinds numbered implicitly from VIRTUAL_MAIN at 0 to Root at 6. Declaration order
 * fixes each value.
 */
namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// 機構種類
    /// </summary>
    public enum EnumRackType
    {
        VIRTUAL_MAIN,

        VIRTUAL_REMOTE,

        MAIN_BACKPLANE,

        EXTEN_BACKPLANE,

        REDUNDANT_MAIN_BACKPLANE,

        REDUNDANT_EXTEN_BACKPLANE,

        Root,
    }
}
