namespace Obledex.GraphicEngine.CFC.Intellisense
{
    /// <summary>
    /// Enum ImgId
    /// </summary>
    public enum ImgId
    {
        /// <summary>
        /// The keyword
        /// </summary>
        Keyword = 0,
        /// <summary>
        /// The data type
        /// </summary>
        DataType,
        /// <summary>
        /// The global
        /// </summary>
        Global,
        /// <summary>
        /// The local
        /// </summary>
        Local,
        /// <summary>
        /// The API
        /// </summary>
        API,
        /// <summary>
        /// The function
        /// </summary>
        Function,
        /// <summary>
        /// The dut
        /// </summary>
        DUT,
        /// <summary>
        /// The array
        /// </summary>
        Array,
        /// <summary>
        /// The LD pou
        /// </summary>
        LD_Pou,
        /// <summary>
        /// The STP ou
        /// </summary>
        ST_Pou,
        /// <summary>
        /// The SFC pou
        /// </summary>
        SFC_Pou,
        /// <summary>
        /// The CFC pou
        /// </summary>
        CFC_Pou,
        /// <summary>
        /// The fb
        /// </summary>
        FB,
        /// <summary>
        /// The method
        /// </summary>
        Method,
        /// <summary>
        /// The namespace
        /// </summary>
        Namespace,
        // Kinds the CFC editor's completion list names (no image of their own).
        Generic, ABC, CB, VarTable, Label, Attribute, Property, Field, Rtc, Event_, Class, Macro,
    }
}
