using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;
using System;
using System.Diagnostics;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Shows as "Assoc Item-{Id}" in the debugger, for example "Assoc Item-3".
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    sealed class AssocPar : IAssocPar
    {
        #region Public Constructors

        public AssocPar()
        {
        }


        #endregion Public Constructors

        #region Public Properties
        /// <summary>
        /// 聯動工能的Id
        /// </summary>
        public ushort Id { get; set; }

        /// <summary>
        /// 來源參數編號
        /// </summary>
        public string SrcParamNo { get; set; }
        /// <summary>
        /// Null means the association uses the whole source parameter rather than one bit.
        /// </summary>
        public ushort? SrcBitNo { get; set; }

        /// <summary>
        /// AssocPar Condition 屬性。
        /// </summary>
        public Condition Condition { get; set; }

        /// <summary>
        /// AssocPar SrcValue1 屬性。
        /// </summary>
        public ushort SrcValue1 { get; set; }

        /// <summary>
        /// AssocPar SrcValue2 屬性。
        /// </summary>
        public ushort SrcValue2 { get; set; }

        /// <summary>
        /// 目的地參數
        /// </summary>
        public string DstParamNo { get; set; }
        public ushort? DstBitNo { get; set; }
        /// <summary>
        /// Null when no combo group is involved. Null bit numbers mean the whole parameter.
        /// </summary>
        public ushort? ComboGrpNo { get; set; }

        /// <summary>
        /// AssocPar Control 屬性。
        /// </summary>
        public Control Control { get; set; }

        /// <summary>
        /// AssocPar DstValue 屬性。
        /// </summary>
        public string DstValue { get; set; }

        #endregion Public Properties

        #region Private Properties

        private string DebuggerDisplay
        {
            get { return String.Format("Assoc Item-{0}", this.Id); }
        }

        #endregion Private Properties

        // Members of the interface that the file does not set.
        public ushort DstGroupNo { get; set; }
    }
}
