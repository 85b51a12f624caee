namespace SolsaVel.Define
{
    /// <summary>
    /// A physical port of a function card slot.
    /// </summary>
    public class PortBase
    {
    }
}
