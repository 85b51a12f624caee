/*
 * Four port descriptions, lettered A to D.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IInfoPort
    {
        IInfoPortItem PortA { get; }

        IInfoPortItem PortB { get; }

        IInfoPortItem PortC { get; }

        IInfoPortItem PortD { get; }
    }
}
