using SolsaVel.Define.Enum;

namespace Obledex.Diagram.AS.DeviceView
{
    /// <summary>
    /// Function cards the AS data-exchange download asks about, compared as numbers with
    /// FunctionCardSlotType. FEN02 is the AS-FEN02 slot type; the other cards have no slot type in
    /// the device model yet, so their codes (after the slot types' range) match no fitted slot.
    /// </summary>
    public enum FunctionCardList
    {
        FEN02 = FunctionCardSlotType.AS_FEN02,
        FEN02_E = 2000300,
        MC200 = 2000301,
        MC220 = 2000302,
        MC240 = 2000303,
    }
}
