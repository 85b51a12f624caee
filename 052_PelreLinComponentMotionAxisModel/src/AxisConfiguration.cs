/*
 * Abstract base for an axis product configuration: it keeps the properties object passed to its
 * constructor and exposes it read-only to subclasses, which implement ParsingXmlStr to read their
 * settings from an XML string.
 */
using PelreLin.Component.Common.Utils;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// 定義Axis產品組態的抽象類別。
    /// </summary>
    public abstract class AxisConfiguration : IAxisConfiguration
    {
        private IAxisProperties _Properties;

        /// <summary>
        /// 建構元。
        /// </summary>
        /// <param name="properties">所屬的IAxisProperties。</param>
        public AxisConfiguration(IAxisProperties properties)
        {
            this._Properties = properties;
        }

        /// <summary>
        /// 所屬的AxisProperties屬性。
        /// </summary>
        protected IAxisProperties Properties
        {
            get { return _Properties; }
        }

        /// <summary>
        /// 由String解析參數。
        /// </summary>
        public abstract void ParsingXmlStr(string xmlStr);
    }
}
