/*
 * Holds the COM and Ethernet connection settings of a description as two lists that start empty.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 ParamComm 類別。
    /// </summary>
    public class ParamComm: IParamComm
    {
        #region Public Properties
        public IEnumerable<ICom> ComList { get; set; } = new List<ICom>();

        public IEnumerable<IEth> EthList { get; set; } = new List<IEth>();
        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// ParamComm的建構式。
        /// </summary>
        public ParamComm()
        {
        }

        #endregion Public Constructors

        /// <summary>
        /// Display is not initialized, so it stays null until it is set.
        /// </summary>
        public IDisplay Display { get; set; }
    }
}
