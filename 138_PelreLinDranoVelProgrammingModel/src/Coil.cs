namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The 'coil' object,data structure for coil object
    /// </summary>
    public class Coil : Part
    {
        #region Field
        public COIL_TYPE coilType;
        public string varstr;
        /// <summary>
        /// Every new coil starts with the shared unknown-variable string until a variable is
        /// assigned.
        /// </summary>
        private string UndefinedVarstr = GraphicProgCommon.UNKNOWN_STR;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for Class of object.
        /// Programming editor no need call this routnine
        /// </summary>
        public Coil()
        {
            // The parameterless constructor defaults to an output coil.
            partType = PART_TYPE.PT_COIL;
            coilType = COIL_TYPE.CT_OUT;
            varstr = UndefinedVarstr;
        }
        public Coil(COIL_TYPE coil_type )
        {
            partType = PART_TYPE.PT_COIL;
            coilType = coil_type;
            varstr = UndefinedVarstr;
        }
        #endregion

        #region Public method.
        protected string GetCoilTypeString()
        {
            // Always returns an empty string, whatever the coil type.
            return "";
        }
        #endregion

        /// <summary>
        /// 複製並創建一個一模一樣的Coil物件
        /// </summary>
        /// <returns></returns>
        public Coil CopyCoil()
        {
            // Copies only part type, coil type and variable text; other members inherited from
            // Part keep their defaults.
            return new Coil()
            {
                partType = partType,
                coilType = coilType,
                varstr = varstr
            };
        }
    }
}
