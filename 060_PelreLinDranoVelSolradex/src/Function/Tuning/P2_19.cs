/*
 * On/off choice with Disable as 0 and Enable as 1.
 */
namespace PelreLin.DranoVel.Solradex.Function.Tuning
{
    public enum P2_19 : short
    {
        Disable,

        Enable,
    }
}
