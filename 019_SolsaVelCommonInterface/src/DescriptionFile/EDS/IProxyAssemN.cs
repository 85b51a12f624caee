namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// The Keyword is specified in Assembly
    ///   i :  Proxy:  : 比 IAssemN 多出 IsModuleDescriptor, IsModuleMemberList
    /// </summary>
    public interface IProxyAssemN : IAssemNBase
    {
        /// <summary>
        /// Each IsModule flag is true when that field's value comes from the module rather than
        /// being fixed.
        /// </summary>
        bool IsModuleDescriptor { get; }

        bool IsModuleMemberList { get; }
    }
}
