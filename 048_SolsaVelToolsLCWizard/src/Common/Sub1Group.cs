namespace SolsaVel.Tools.LCWizard.Common
{
    using System.Collections.Generic;
    using SolsaVel.Common.Interface.DescriptionFile;

    /// <summary>
    /// The "GROUP  Group1" item in Ddf file
    /// </summary>
    internal class Sub1Group : ISub1Group, IGroupBase
    {
        /// <summary>
        /// Gets or sets group ID
        /// </summary>
        public ushort Id { get; set; }

        /// <summary>
        /// Gets or sets group Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets GROUP_ATTR in group
        /// <value>H0000: normal group; H0001:Astep1; H0002:Astep2; H0004:simple group</value>
        /// </summary>
        public string GroupAttr { get; set; }

        /// <summary>
        /// Gets or sets paramNo in group
        /// </summary>
        public string ParamNo { get; set; }

        /// <summary>
        /// Gets Group's child node list <see cref="ISub2Group"/>
        /// </summary>
        public List<ISub2Group> Sub2GroupList { get; set; }
    }
}
