using SolsaVel.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Input and output exchange lists have no initializer and stay null until assigned, unlike the
    /// lists in Mode.
    /// </summary>
    public class NormalExchange : INormalExchange
    {
        #region Public Constructors

        /// <summary>
        /// NormalExchange 的建構式。
        /// </summary>
        public NormalExchange()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// NormalExchange 的 INormalExchangeItem In 類別屬性。
        /// </summary>
        public IReadOnlyList<INormalExchangeItem> InputList { get; set; }

        /// <summary>
        /// NormalExchange 的 INormalExchangeItem Out 類別屬性。
        /// </summary>
        public IReadOnlyList<INormalExchangeItem> OutputList { get; set; }

        #endregion Public Properties
    }
}
