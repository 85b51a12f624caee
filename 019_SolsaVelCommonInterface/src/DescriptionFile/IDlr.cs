/*
 * Exposes one text field, RingSupervisorCapabl, for DLR data.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IDlr
    {
        string RingSupervisorCapabl { get; }

    }
}
