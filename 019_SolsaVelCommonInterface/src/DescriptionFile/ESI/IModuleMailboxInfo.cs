/*
 * Gives access to the module mailbox's CoE settings.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IModuleMailboxInfo
    {
        IModuleCoeInfo Coe { get; }
    }
}
