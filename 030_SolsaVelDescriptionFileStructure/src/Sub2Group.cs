/*
 * A third-level parameter group with an id, attribute text, parameter number text and names in
 * three languages; unlike the higher levels, it has no sub-group list.
 */
namespace SolsaVel.DescriptionFile.Structure
{
    using System.Globalization;
    using SolsaVel.Common.Interface.DescriptionFile;

    internal sealed class Sub2Group : ISub2Group
    {
        internal Sub2Group()
        {

        }

        public ushort Id { get; set; }

        /// <summary>
        /// Returns NameCHT for "zh-TW", NameCHS for "zh-CN" and NameENG for every other culture,
        /// such as "en-GB" or "fr-FR".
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
    }
}
