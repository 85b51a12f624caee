/*
 * Static tables and predicates that describe which device series are offered. GetSelectDevices
 * starts from the independent-node devices that DdfManager lists. It narrows them to
 * library-supported series for library projects, and to SupportSeries when asked, then returns a
 * new list. The remaining methods are string tests on a device's series and type name. They build
 * upward from single-model checks to group tests that decide whether configuration can be
 * synchronized between two devices or whether a series is a PLC.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Product.Device.Options
{
    /// <summary>
    /// Every test here is an ordinal, case-sensitive comparison, and a null argument fails all of
    /// them.
    /// </summary>
    public static class DeviceOption
    {
        /// <summary>
        /// 裝置庫別
        /// </summary>
        private static readonly string[] SupportSeries = new string[]
        {
            "AS100",
            "AS200",
            "AS300",
            "DVP",
            "SOLRADEX-A2",
            "SOLRADEX-A3",
            "SOLRADEX-B2",
            "SOLRADEX-B3",
            "C2000 Family",
            "Industry-specific",
            "M300 Family",
            "V3000 Family",
            "VFD-EL Family",
            "Non-standard drive",
            "DTC"
        };

        /// <summary>
        /// 函式庫專案支援的裝置庫別
        /// </summary>
        private static readonly Dictionary<ProdCate, string[]> LibrarySeries = new Dictionary<ProdCate, string[]>
        {
            {ProdCate.Controller, new string[]{ "AS100",
                                                 "AS200",
                                                 "AS300",
                                                 "DVP-E",
                                                 "DVP-S"} },
            {ProdCate.InverterDrive, new string[]{"C2000",
                                                "C2000-HS",
                                                "C2000 Plus",
                                                "CFP2000",
                                                "CH2000",
                                                "CP2000",
                                                "MPD/MP300",
                                                "MH300",
                                                "MH300-HS",
                                                "MS300",
                                                "MS300-HS",
                                                "VH3000",
                                                "VP3000" } }
        };

        /// <summary>
        /// With both flags off, every independent-node device is returned; when both are set, the
        /// library filter runs first.
        /// </summary>
        public static List<DeviceModel> GetSelectDevices(bool isLibraryProject, bool isOnlySupportSeries)
        {
            // Only devices of the IndependentNode type are candidates; the two flags can only
            // narrow this set.
            List<DeviceModel> devices = DdfManager.FilterWith(DdfManager.GetDevices(), ProductNodeType.IndependentNode).ToList();
            // Library projects keep only devices whose category has an entry in LibrarySeries,
            // which covers controllers and inverter drives.
            if (isLibraryProject)
            {
                devices = devices.Where(d =>
                {
                    string series = null;
                    // Controllers are judged by series and drives by subseries; any other category
                    // leaves series null and is dropped.
                    switch (d.ProdCategory)
                    {
                        case DescriptionFile.ProdCate.Controller:
                            // Modelserver有不合理的定義,需要自行做特別處理
                            if (d.ProdSeries == "DVP" && d.ProdType == "DVP-ES3")
                                DdfManager.SetProdSeries(d, "DVP-E");
                            else if (d.ProdSeries == "DVP" && d.ProdType == "DVP-SV3")
                                DdfManager.SetProdSeries(d, "DVP-S");
                            // Read after the SetProdSeries call, so whatever series that call
                            // leaves is the one matched.
                            series = d.ProdSeries;
                            break;

                        case DescriptionFile.ProdCate.InverterDrive:
                            // Matching is exact, so a drive with subseries "MS300" is kept but one
                            // with "ms300" is not.
                            series = d.ProdSubseries;
                            break;
                    }

                    // Kept only when a series was found, its category has a LibrarySeries entry,
                    // and that entry lists it; for example, a Controller with "AS200" passes,
                    // while a DVP-EX3 whose series stays "DVP" fails.
                    return !string.IsNullOrEmpty(series) &&
                            LibrarySeries.TryGetValue(d.ProdCategory, out string[] supportSeries) &&
                            supportSeries.Contains(series);
                }).ToList();
            }
            // The match is on ProdSeries and is exact and case-sensitive. A DVP device whose
            // series was rewritten to "DVP-E" or "DVP-S" above is still treated as "DVP" here
            // when both flags are set.
            if (isOnlySupportSeries)
            {
                // Requires exact membership in SupportSeries; in library projects "DVP-E" and
                // "DVP-S" are accepted as well, since neither appears in that list.
                devices = devices.Where(d => SupportSeries.Contains(d.ProdSeries) ||
                                             (isLibraryProject && (d.ProdSeries == "DVP-E" || d.ProdSeries == "DVP-S"))).ToList();
            }
            return devices;
        }

        #region 群組權限檢查

        /// <summary>
        /// 兩個是否為可以做配置同步裝置
        /// </summary>
        /// <param name="fromProductSeries">來源作配置Series</param>
        /// <param name="toProductSeries">同步的目標Series</param>
        /// <returns>可以做配置同步則傳回 true</returns>
        public static bool CanDeviceConfigureSynchronize(string fromProductSeries, string fromProductType,
                                                         string toProductSeries, string toProductType)
        {
            // AS系列是與AS系列相同
            if (IsAsSeries(fromProductSeries) &&
                IsAsSeries(toProductSeries))
            {
                // Any mix of AS100, AS200 and AS300 matches, for example AS100 to AS300.
                return true;
            }

            // DVP Exx是與DVP Exx相同
            if (IsDvpExxDevice(fromProductSeries, fromProductType) &&
                IsDvpExxDevice(toProductSeries, toProductType))
            {
                // The ES3, ES3(TEC) and EX3 types are interchangeable, but only when the series is
                // exactly "DVP".
                return true;
            }

            // DVP Sxx是與DVP Sxx相同
            if (IsDvpSxxDevice(fromProductSeries, fromProductType) &&
                IsDvpSxxDevice(toProductSeries, toProductType))
            {
                // SV3 and SX3 pair only with each other, so an ES3 to SV3 pair reaches the false
                // below.
                return true;
            }
            // Also returned for nulls and for any other series, such as drives.
            return false;
        }

        /// <summary>
        /// 是否為可程式化控制器
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <returns>為PLC系列則傳回 true</returns>
        public static bool IsPlcController(string productSeries)
        {
            // Only the exact series "DVP" counts, so "DVP-E" or "DVP-S" is not a PLC here.
            return IsAsSeries(productSeries) || IsDvpSeries(productSeries);
        }

        /// <summary>
        /// 是否為AS100系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <returns>為AS100系列則傳回 true</returns>
        public static bool IsAs100Series(string productSeries)
        {
            // string.Equals(string, string) is ordinal, so "as100" returns false.
            return string.Equals(productSeries, "AS100");
        }

        /// <summary>
        /// 是否為AS200系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <returns>為AS200系列則傳回 true</returns>
        public static bool IsAs200Series(string productSeries)
        {
            return string.Equals(productSeries, "AS200");
        }

        /// <summary>
        /// 是否為AS300系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <returns>為AS300系列則傳回 true</returns>
        public static bool IsAs300Series(string productSeries)
        {
            return string.Equals(productSeries, "AS300");
        }

        /// <summary>
        /// 是否為AS系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <returns>為AS系列則傳回 true</returns>
        public static bool IsAsSeries(string productSeries)
        {
            // Three exact names; any other series starting with AS returns false.
            return IsAs100Series(productSeries) || IsAs200Series(productSeries) || IsAs300Series(productSeries);
        }

        /// <summary>
        /// 是否為SCM模組裝置
        /// </summary>
        /// <param name="productType">裝置型號系列</param>
        /// <returns>為SCM模組則傳回 true</returns>
        public static bool IsAsSCM(string productType)
        {
            // Tests the type, not the series, against one exact model name.
            return string.Equals(productType, "AS00SCM-A");
        }

        /// <summary>
        /// 是否為DVP系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <returns>為DVP系列則傳回 true</returns>
        public static bool IsDvpSeries(string productSeries)
        {
            // Exact match only, so longer strings such as "DVP-E" fail.
            return string.Equals(productSeries, "DVP");
        }

        /// <summary>
        /// 是否為DVPES3系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <param name="productType">裝置型號系列</param>
        /// <returns>為DVPES3系列則傳回 true</returns>
        public static bool IsDvpEs3(string productSeries, string productType)
        {
            // Because of this guard a type name alone is not enough; series "DVP-E" returns false
            // even for type "DVP-ES3".
            if (!IsDvpSeries(productSeries))
            {
                return false;
            }
            // The "(TEC)" variant is grouped with DVP-ES3.
            return string.Equals(productType, "DVP-ES3") ||
                   string.Equals(productType, "DVP-ES3(TEC)");
        }

        /// <summary>
        /// 是否為DVPEX3系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <param name="productType">裝置型號系列</param>
        /// <returns>為DVPEX3系列則傳回 true</returns>
        public static bool IsDvpEx3(string productSeries, string productType)
        {
            // Same series guard as in the ES3 test.
            if (!IsDvpSeries(productSeries))
            {
                return false;
            }
            return string.Equals(productType, "DVP-EX3");
        }

        /// <summary>
        /// 是否為DVPSV3系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <param name="productType">裝置型號系列</param>
        /// <returns>為DVPSV3系列則傳回 true</returns>
        public static bool IsDvpSv3(string productSeries, string productType)
        {
            // Same series guard as in the ES3 test.
            if (!IsDvpSeries(productSeries))
            {
                return false;
            }
            return string.Equals(productType, "DVP-SV3");
        }

        /// <summary>
        /// 是否為DVPSX3系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <param name="productType">裝置型號系列</param>
        /// <returns>為DVPSX3系列則傳回 true</returns>
        public static bool IsDvpSx3(string productSeries, string productType)
        {
            // Same series guard as in the ES3 test.
            if (!IsDvpSeries(productSeries))
            {
                return false;
            }
            return string.Equals(productType, "DVP-SX3");
        }

        /// <summary>
        /// 是否為DVPExx（包含：ES3、EX3）系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <returns>為Exx系列則傳回 true</returns>
        public static bool IsDvpExxDevice(string productSeries, string productType)
        {
            // Example: ("DVP", "DVP-EX3") is true, while ("DVP", "DVP-SV3") is false.
            return IsDvpEs3(productSeries, productType) || IsDvpEx3(productSeries, productType);
        }

        /// <summary>
        /// 是否為DVPSxx（包含：SV3、SX3）系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <returns>為Sxx系列則傳回 true</returns>
        public static bool IsDvpSxxDevice(string productSeries, string productType)
        {
            // Example: ("DVP", "DVP-SX3") is true.
            return IsDvpSv3(productSeries, productType) || IsDvpSx3(productSeries, productType);
        }

        /// <summary>
        /// 是否為DVPES3（包含：ES3、EX3、SV3、SX3）系列裝置
        /// </summary>
        /// <param name="productSeries">裝置關系系列</param>
        /// <returns>為ES3系列則傳回 true</returns>
        public static bool IsDvpES3SeriesDevice(string productSeries, string productType)
        {
            // True for all five DVP model names above when the series is "DVP", even though the
            // method name mentions only ES3.
            return IsDvpExxDevice(productSeries, productType) || IsDvpSxxDevice(productSeries, productType);
        }
        #endregion
    }
}
