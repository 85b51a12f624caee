/*
 * Names the parameter kinds in an EDS file. Each of members 0 to 5 carries a PrimaryKeyword
 * attribute with its section keyword text.
 */
using static SolsaVel.Common.Utility.Extension.EnumExtension;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public enum ParamType : int
    {
        /// <summary>
        /// The keyword text is "Param" with no number. The N in the member name stands for the
        /// entry index.
        /// </summary>
        [PrimaryKeyword("Param")]
        ParamN = 0,

        [PrimaryKeyword("ProxyParam")]
        ProxyParamN = 1,

        [PrimaryKeyword("ProxiedParam")]
        ProxiedParamN = 2,

        [PrimaryKeyword("ConstructedParam")]
        ConstructedParamN = 3,

        [PrimaryKeyword("ProxyConstructedParam")]
        ProxyConstructedParamN = 4,

        [PrimaryKeyword("ProxiedConstructedParam")]
        ProxiedConstructedParamN = 5,
        // Kinds that the EDS parser adds.
        DeviceParam = 100,
        /// <summary>
        /// Like DeviceParam, ParamRef and Selector carry no PrimaryKeyword attribute.
        /// </summary>
        ParamRef = 101,
        Selector = 102,
    }
}
