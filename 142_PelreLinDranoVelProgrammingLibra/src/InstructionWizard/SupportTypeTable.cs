/*
 * Turns one pin's list of supported input types into a row of flags, with one string property for
 * each PinInputType member checked. A "*" marks a supported type and an empty string an
 * unsupported one. All values are set once in the constructor behind private setters, so a table
 * never changes after it is created. Each type is read as its own property rather than by
 * searching the list.
 */
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    public class SupportTypeTable
    {
        #region Properties
        
        /// <summary>
        /// The mark written into a type property when the pin supports that type.
        /// </summary>
        public const string Star_Notaion = "*";

        public string PinName { get; private set; }

        #region Type


        public string Ptype { get; private set; }
        public string Itype { get; private set; }
        public string Ntype { get; private set; }
        public string Xtype { get; private set; }
        public string Ytype { get; private set; }
        public string Mtype { get; private set; }
        public string Stype { get; private set; }
        public string Ktype { get; private set; }
        public string Htype { get; private set; }
        public string KnXtype { get; private set; }
        public string KnYtype { get; private set; }
        public string KnMtype { get; private set; }
        public string KnStype { get; private set; }
        public string Ttype { get; private set; }
        public string Ctype { get; private set; }
        public string Dtype { get; private set; }
        public string Etype { get; private set; }
        public string Ftype { get; private set; }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// The list is only read during construction, so later changes to it are not reflected in
        /// the table.
        /// </summary>
        public SupportTypeTable(string pinName, List<PinInputType> supportTypes)
        {
            PinName = pinName;
            LoadTypeStrings(supportTypes);
        }

        #endregion
        #region Methods
        /// <summary>
        /// Each property is set independently by membership, so order and duplicates in the list do
        /// not matter. For example, a list of K, D, K gives Ktype and Dtype "*" and every other
        /// property an empty string. An empty list leaves all eighteen properties empty.
        /// </summary>
        private void LoadTypeStrings(List<PinInputType> types)
        {
            this.Ptype = types.Contains(PinInputType.P) ? Star_Notaion : string.Empty;
            this.Itype = types.Contains(PinInputType.I) ? Star_Notaion : string.Empty;
            this.Ntype = types.Contains(PinInputType.N) ? Star_Notaion : string.Empty;
            this.Xtype = types.Contains(PinInputType.X) ? Star_Notaion : string.Empty;
            this.Ytype = types.Contains(PinInputType.Y) ? Star_Notaion : string.Empty;
            this.Mtype = types.Contains(PinInputType.M) ? Star_Notaion : string.Empty;
            this.Stype = types.Contains(PinInputType.S) ? Star_Notaion : string.Empty;
            this.Ktype = types.Contains(PinInputType.K) ? Star_Notaion : string.Empty;
            this.Htype = types.Contains(PinInputType.H) ? Star_Notaion : string.Empty;
            this.KnXtype = types.Contains(PinInputType.KnX) ? Star_Notaion : string.Empty;
            this.KnYtype = types.Contains(PinInputType.KnY) ? Star_Notaion : string.Empty;
            this.KnMtype = types.Contains(PinInputType.KnM) ? Star_Notaion : string.Empty;
            this.KnStype = types.Contains(PinInputType.KnS) ? Star_Notaion : string.Empty;
            this.Ttype = types.Contains(PinInputType.T) ? Star_Notaion : string.Empty;
            this.Ctype = types.Contains(PinInputType.C) ? Star_Notaion : string.Empty;
            this.Dtype = types.Contains(PinInputType.D) ? Star_Notaion : string.Empty;
            this.Etype = types.Contains(PinInputType.E) ? Star_Notaion : string.Empty;
            this.Ftype = types.Contains(PinInputType.F) ? Star_Notaion : string.Empty;
        }
        #endregion

    }
}
