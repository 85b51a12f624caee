/*
 * A second-level parameter group with an id, attribute text, parameter number text, names in three
 * languages and its own sub-groups; Name follows the current UI language.
 */
namespace SolsaVel.DescriptionFile.Structure
{
    using System.Collections.Generic;
    using System.Globalization;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Language;

    internal sealed class Sub1Group : ISub1Group
    {
        /// <summary>
        /// Only code in the same assembly can create it; Sub2GroupList starts empty.
        /// </summary>
        internal Sub1Group()
        {
            this.Sub2GroupList = new List<ISub2Group>();
        }

        public ushort Id { get; set; }

        /// <summary>
        /// "zh-TW" gives NameCHT, "zh-CN" gives NameCHS, and any other culture gives NameENG, which
        /// is null if it was never set.
        /// </summary>
        public string Name
        {
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.NameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.NameCHS;
                }
                else
                {
                    return this.NameENG;
                }
            }
        }

        public string GroupAttr { get; set; }

        public string ParamNo { get; set; }

        public string NameENG { get; set; }

        public string NameCHT { get; set; }

        public string NameCHS { get; set; }

        public List<ISub2Group> Sub2GroupList { get; set; }
    }
}
