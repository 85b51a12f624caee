namespace SolsaVel.DescriptionFile.Structure
{
    using System.Collections.Generic;
    using System.Globalization;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Define.Enum;
    using SolsaVel.ProjectFile.V0008;

    /// <summary>
    /// Product data read from a description file; both lists start empty.
    /// </summary>
    internal sealed class ProductInformation : IProductInformation
    {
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

        public DetailModuleType ProdFuncName { get; set; }

        /// <summary>
        /// The internal setter means only this assembly can replace the list; outside code sees it
        /// read-only.
        /// </summary>
        public IReadOnlyList<DetailModuleType> ProdFuncNameList { get; internal set; }

        /// <summary>
        /// Matching is exact: "zh-TW" gives CHT and "zh-CN" gives CHS; other cultures get ENG. An
        /// unset translation returns null rather than the English text.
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
        /// Uses the same culture rule as ProdDescrName.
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
        /// Width, icons, current consumption, rack count and ToD limit are kept as raw strings and
        /// are not converted to numbers here.
        /// </summary>
        public string ProdWidth { get; set; }

        public string ProdNetIcon { get; set; }

        public string ProdSimIcon { get; set; }

        public string CurrentConsumption { get; set; }

        public string ExtCurrentConsumption { get; set; }

        public string MaxRack { get; set; }


        public string MaxParamToD { get; set; }

        /// <summary>
        /// Read-only for outside callers, just like ProdFuncNameList.
        /// </summary>
        public IReadOnlyList<IProductHWDescr> HWDescrList { get; internal set; }
    }
}
