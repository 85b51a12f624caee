/*
 * Kinds of data a channel can carry: Xy or Xyz.
 */
namespace PelreLin.DranoVel.SignalIO
{
    public enum ChannelDataType
    {
        Xy,
        Xyz
    }
}
