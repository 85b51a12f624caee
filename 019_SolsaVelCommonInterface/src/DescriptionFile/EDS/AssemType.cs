/*
 * Lists the assembly kinds an EDS entry can name, values 0 to 7; the first six carry a
 * PrimaryKeyword attribute, and the later names reuse those values or add two reference kinds.
 */
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public enum AssemType
    {
        /// <summary>
        /// Several names below share these values, so calling ToString on such a value may give any
        /// of the names.
        /// </summary>
        [EnumExtension.PrimaryKeyword("Assem")] AssemN = 0,
        [EnumExtension.PrimaryKeyword("AssemExa")] AssemExaN = 1,
        [EnumExtension.PrimaryKeyword("ProxyAssem")] ProxyAssemN = 2,
        [EnumExtension.PrimaryKeyword("ProxyAssemExa")] ProxyAssemExaN = 3,
        [EnumExtension.PrimaryKeyword("ProxiedAssem")] ProxiedAssemN = 4,
        [EnumExtension.PrimaryKeyword("ProxiedAssemExa")] ProxiedAssemExaN = 5,
        // Names that the EDS parser uses: the same values, and the kinds it adds.
        Assem = AssemN,
        AssemExa = AssemExaN,
        AssemNExa = AssemExaN,
        Normal = AssemN,
        ProxyAssem = ProxyAssemN,
        ProxyAssemExa = ProxyAssemExaN,
        ProxiedAssem = ProxiedAssemN,
        ProxiedAssemExa = ProxiedAssemExaN,
        /// <summary>
        /// Only these two kinds have neither a PrimaryKeyword attribute nor an alias.
        /// </summary>
        AssemblyRef1 = 6,
        AssemblyRef2 = 7,
    }
}
