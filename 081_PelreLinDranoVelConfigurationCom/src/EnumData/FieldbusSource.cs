/*
 * Codes a fieldbus source. The default value 0 is MODULE_EMBEDDED, and NULL is 3.
 */
namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    public enum FieldbusSource
    {
        MODULE_EMBEDDED = 0,

        FUNCTION_CARD_SLOT1 = 1,

        FUNCTION_CARD_SLOT2 = 2,

        NULL = 3
    }
}
