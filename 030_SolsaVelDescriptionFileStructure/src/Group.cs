/*
 * A top-level parameter group with an id, attribute text, parameter number text, names in three
 * languages and its sub-groups; Name follows the current UI language.
 */
namespace SolsaVel.DescriptionFile.Structure
{
    using System.Collections.Generic;
    using System.Globalization;
    using SolsaVel.Common.Interface.DescriptionFile;

    internal sealed class Group : IGroup
    {
        /// <summary>
        /// Only code in the same assembly can create a Group; Sub1GroupList starts empty.
        /// </summary>
        internal Group()
        {
            this.Sub1GroupList = new List<ISub1Group>();
        }

        public ushort Id { get; set; }

        /// <summary>
        /// An exact match on "zh-TW" gives NameCHT and on "zh-CN" gives NameCHS; every other
        /// culture gets NameENG.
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

        public List<ISub1Group> Sub1GroupList { get; set; }

        // Members of the interface that the file does not set.
        public string AdvParamNo { get; set; }

        public string HidParamNo { get; set; }
    }
}
