/*
 * Holds the catalog data of one product: vendor, class, series, type and code, function types,
 * names in three languages, size, icons, current consumption, rack and parameter limits, and
 * hardware descriptions. ProdDescrName and ProdBriefName pick a translation by the current UI
 * culture. Only code in the same assembly can replace the two lists.
 */
namespace SolsaVel.DescriptionFile.Structure
{
    using System.Collections.Generic;
    using System.Globalization;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Define.Enum;
    using SolsaVel.ProjectFile.V0008;

    internal sealed class ProductInformation : IProductInformation
    {
        /// <summary>
        /// Both lists start empty, so they are not null unless code in the assembly replaces them
        /// with null.
        /// </summary>
        public ProductInformation()
        {
            this.ProdFuncNameList = new List<DetailModuleType>();
            this.HWDescrList = new List<IProductHWDescr>();
        }

        public string VendorCode { get; set; }

        public string ProdClass { get; set; }

        public RoughProductSeries ProdSeries { get; set; }

        public string ProdType { get; set; }

        public string ProdCode { get; set; }

        /// <summary>
        /// A single function type kept apart from ProdFuncNameList; nothing here keeps the two in
        /// step.
        /// </summary>
        public DetailModuleType ProdFuncName { get; set; }

        /// <summary>
        /// Read-only outside the assembly, where callers see the list only as an IReadOnlyList and
        /// cannot swap it.
        /// </summary>
        public IReadOnlyList<DetailModuleType> ProdFuncNameList { get; internal set; }

        /// <summary>
        /// Compares the UI culture name exactly: "zh-TW" returns the CHT text, "zh-CN" returns the
        /// CHS text, and anything else, such as "en-US" or "zh-SG", returns the ENG text. A
        /// translation that was never set returns null, with no fallback to another language.
        /// </summary>
        public string ProdDescrName
        {
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.ProdDescrNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.ProdDescrNameCHS;
                }
                else
                {
                    return this.ProdDescrNameENG;
                }
            }
        }


        /// <summary>
        /// 取得或設定ProdDescrName 英文版本
        /// </summary>
        public string ProdDescrNameENG { get; set; }

        /// <summary>
        /// 取得或設定ProdDescrName 繁體中文版本
        /// </summary>
        public string ProdDescrNameCHT { get; set; }

        /// <summary>
        /// 取得或設定ProdDescrName 簡體中文版本
        /// </summary>
        public string ProdDescrNameCHS { get; set; }

        /// <summary>
        /// Chooses among the three brief names with the same culture test as ProdDescrName, so both
        /// names always come from the same language.
        /// </summary>
        public string ProdBriefName
        {
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.ProdBriefNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.ProdBriefNameCHS;
                }
                else
                {
                    return this.ProdBriefNameENG;
                }
            }
        }

        /// <summary>
        /// 取得或設定ProdBriefName 英文版本
        /// </summary>
        public string ProdBriefNameENG { get; set; }

        /// <summary>
        /// 取得或設定ProdBriefName 繁體中文版本
        /// </summary>
        public string ProdBriefNameCHT { get; set; }

        /// <summary>
        /// 取得或設定ProdBriefName 簡體中文版本
        /// </summary>
        public string ProdBriefNameCHS { get; set; }


        /// <summary>
        /// Sizes, consumption values and limits are kept as raw strings; nothing here parses them
        /// or checks their range.
        /// </summary>
        public string ProdWidth { get; set; }

        public string ProdNetIcon { get; set; }

        public string ProdSimIcon { get; set; }

        public string CurrentConsumption { get; set; }

        public string ExtCurrentConsumption { get; set; }

        public string MaxRack { get; set; }


        public string MaxParamToD { get; set; }

        /// <summary>
        /// Also empty at construction, and settable only from within the assembly.
        /// </summary>
        public IReadOnlyList<IProductHWDescr> HWDescrList { get; internal set; }

        // Members of the interface that the file does not set.
        public long ASReadBeginAddr { get; set; }

        public long ASWriteBeginAddr { get; set; }

        public string CheckUnit { get; set; }

        /// <summary>
        /// Like the two address members, these length members stay 0 until they are assigned.
        /// </summary>
        public long DEReadLen { get; set; }

        public long DEReadLenMax { get; set; }

        public long DEReadLenMin { get; set; }

        public long DEWriteLen { get; set; }

        public long DEWriteLenMax { get; set; }

        public long DEWriteLenMin { get; set; }

        public string ExtCard { get; set; }

        public string ExtModLink { get; set; }

        public string FieldDevice { get; set; }

        public string HighSpeedMod { get; set; }

        public string HighSpeedModQuan { get; set; }

        public string IOPoint { get; set; }

        public string InDataDescQuan { get; set; }

        public string InstMainRack { get; set; }

        public string LSlotQuan { get; set; }

        public string LatAddrPath { get; set; }

        public string LocationType { get; set; }

        public string MaxParamLength { get; set; }

        public string NodeType { get; set; }

        public string OutDataDescQuan { get; set; }

        public string ProdAxisNum { get; set; }

        public string ProdClassName { get; set; }

        public string ProdGroup { get; set; }

        public string ProdHeight { get; set; }

        public string ProdIcon { get; set; }

        public string ProdLength { get; set; }

        public string ProdParamBak { get; set; }

        public string ProdProgAble { get; set; }

        public string ProdSpecName { get; set; }

        public string ProdWeight { get; set; }

        public string ProdaliasLen { get; set; }

        public string RSlotQuan { get; set; }

        public string RackType { get; set; }

        public string Relay { get; set; }

        public string SetupPos { get; set; }

        public DataType SupportInReg { get; set; }

        public DataType SupportOutReg { get; set; }

        public string TaskTypePath { get; set; }

        public string Transistor { get; set; }

        public string VarAddrPath { get; set; }
    }
}
