/*
 * Four display modes numbered from zero: register, parameter, general and third-party.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public enum DisplayModeEnum
    {
        REGISTER_MODE = 0,
        PARAMETER_MODE,
        GENERAL_MODE,
        THIRD_PARTY_MODE
    }
}
