/*
 * Three operation modes numbered from zero: register, tag and arbitrary-input tag.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public enum OperationModeEnum
    {
        REGISTER_MODE = 0,
        TAG_MODE,
        ARBITRARY_INPUT_TAGMODE
    }

}
