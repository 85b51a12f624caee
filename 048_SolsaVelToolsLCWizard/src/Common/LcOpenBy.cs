/*
 * Four members, numbered 0 to 3 implicitly by declaration order.
 */
namespace SolsaVel.Tools.LCWizard.Common
{
    internal enum LcOpenBy
    {
        HwConfig4_CPU,
        HwConfig3,
        EipRtuConfig,
        HwConfig4_AsEipRtu
    }
}
