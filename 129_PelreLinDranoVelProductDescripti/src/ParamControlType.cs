namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the type of controls.
    /// </summary>
    public enum ParamControlType
    {
        /// <summary>
        /// Later members count up from 0, so BitPar is 1, CheckPar is 2 and ComboPar is 3.
        /// </summary>
        Normal = 0,
        BitPar,
        CheckPar,
        ComboPar
    }
}
