/*
 * Holds the identifying data of one CPU product (vendor, type, series, name, device id and
 * supported protocols). Description is worked out again on every read, choosing one of three
 * stored translations by the current UI language; all other members are plain settable properties.
 */
namespace SolsaVel.DescriptionFile.Structure
{
    using System.Collections.Generic;
    using System.Globalization;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Define.Enum;
    using SolsaVel.ProjectFile.V0008;

    internal sealed class CpuProductInfo : ICpuProductInfo
    {
        public string Vendor { get; set; }

        public string ProductType { get; set; }

        public RoughProductSeries ProductSeries { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// Compares the CurrentUICulture name exactly with "zh-TW" and "zh-CN". Any other culture,
        /// such as "zh-HK" or "ja-JP", gets DescriptionENG. If the chosen translation was never
        /// set, the result is null.
        /// </summary>
        public string Description
        {
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.DescriptionCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.DescriptionCHS;
                }
                else
                {
                    return this.DescriptionENG;
                }
            }
        }
        /// <summary>
        /// Description在english則呼叫此Property
        /// </summary>
        public string DescriptionENG { get; set; }

        /// <summary>
        /// Description在简体中文則呼叫此Property
        /// </summary>
        public string DescriptionCHS { get; set; }
        /// <summary>
        /// Description在繁體中文則呼叫此Property
        /// </summary>
        public string DescriptionCHT { get; set; }

        public int DeviceId { get; set; }

        /// <summary>
        /// Nothing here initializes this list, so it stays null until it is assigned.
        /// </summary>
        public List<ProtocolType> ProtocolTypeList { get; set; }
    }
}
