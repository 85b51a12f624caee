/*
 * Exposes one read-only flag, IsASDASoftAlive, for callers to poll.
 */
namespace PelreLin.DranoVel.Product.Function.ASDASoft
{
    public interface IASDASoft
    {
        bool IsASDASoftAlive { get; }
    }
}
