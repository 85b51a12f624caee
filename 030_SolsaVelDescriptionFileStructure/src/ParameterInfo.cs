/*
 * Describes one device parameter: its id; its type, size, field, range and default as text; its
 * help link, address and attributes; its unit and name in three languages; and its combo, bit and
 * check sub-definitions. Name and UnitName each return one language chosen by the current UI
 * culture.
 */
namespace SolsaVel.DescriptionFile.Structure
{
    using System.Collections.Generic;
    using System.Globalization;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Language;

    public sealed class ParameterInfo : IParameterInfo
    {
        /// <summary>
        /// Sets every text member except CmdAttr and ParamAttr to an empty string, so those two
        /// stay null. CheckPar is null, and the combo and bit lists start empty.
        /// </summary>
        public ParameterInfo()
        {
            this.Id = 0;
            this.Type = string.Empty;
            this.Size = string.Empty;
            this.Field = string.Empty;
            this.Max = string.Empty;
            this.Min = string.Empty;
            this.Default = string.Empty;
            this.HlpLink = string.Empty;
            this.Address = string.Empty;
            this.FieldAttr = string.Empty;
            this.UnitNameENG = string.Empty;
            this.UnitNameCHT = string.Empty;
            this.UnitNameCHS = string.Empty;
            this.NameENG = string.Empty;
            this.NameCHT = string.Empty;
            this.NameCHS = string.Empty;
            this.ComboParList = new List<IComboPar>();
            this.CheckPar = null;
            this.BitParList = new List<IBitPar>();
            // ParamId copies Id while Id is still 0; assigning Id later leaves ParamId at 0 unless
            // BitComboPar is replaced or changed separately.
            this.BitComboPar = new BitComboPar() { ParamId = this.Id };
            this.RangeMax = string.Empty;
        }

        public ushort Id { get; set; }

        /// <summary>
        /// "zh-TW" gives NameCHT, "zh-CN" gives NameCHS and any other culture gives NameENG.
        /// Because of the constructor defaults, a parameter that was never named reads as an empty
        /// string, not null.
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

        public string Type { get; set; }

        public string Size { get; set; }

        public string Field { get; set; }

        public string Max { get; set; }

        public string Min { get; set; }

        public string Default { get; set; }

        public string HlpLink { get; set; }

        public string Address { get; set; }

        public string CmdAttr { get; set; }

        public string FieldAttr { get; set; }

        /// <summary>
        /// Uses the same culture choice as Name, so under "zh-CN" it returns UnitNameCHS even when
        /// that is empty and UnitNameENG is filled.
        /// </summary>
        public string UnitName
        {
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.UnitNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.UnitNameCHS;
                }
                else
                {
                    return this.UnitNameENG;
                }
            }
        }

        public string UnitNameENG { get; set; }

        public string UnitNameCHT { get; set; }

        public string UnitNameCHS { get; set; }

        public string NameENG { get; set; }

        public string NameCHT { get; set; }

        public string NameCHS { get; set; }

        public List<IComboPar> ComboParList { get; set; }

        public IBitComboPar BitComboPar { get; set; }

        public ICheckPar CheckPar { get; set; }

        public List<IBitPar> BitParList { get; set; }

        public string RangeMax { get; set; }

        // Members of the interface that the file does not set.
        public string ParamAttr { get; set; }
    }
}
