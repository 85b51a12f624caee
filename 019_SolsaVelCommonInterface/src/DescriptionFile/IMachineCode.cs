/*
 * Groups the code strings for the CPU, module, power supply, main rack and extension rack.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IMachineCode
    {
        string CpuCode { get; }

        string ModuleCode { get; }

        string PowerCode { get; }
        string MainRackCode { get; }

        string ExtensionRackCode { get; }



    }
}
