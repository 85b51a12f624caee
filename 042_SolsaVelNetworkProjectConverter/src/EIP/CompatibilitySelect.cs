/*
 * Three compatibility compare modes; Commpatiable is the default value.
 */
namespace SolsaVel.Network.ProjectConverter.EIP
{
    #region INIT STRUCT
    internal enum CompatibilitySelect //兼容性比對(cp選單)
    {
        Commpatiable,
        ExcatMatch,
        ForceWrite
    }    
    #endregion
}
