namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Tag = 5
    /// Descriptor info = 0x0014
    /// Data Type(s) = USINT
    /// Size in Bytes = 1
    /// </summary>
    public interface IInterfaceTypeN
    {
        /// <summary>
        /// The N of the keyword that this type belongs to.
        /// </summary>
        uint Number { get; }

        /// <summary>
        /// Only values 0 to 4 are meaningful; a larger byte value falls outside the defined range.
        /// </summary>
        byte InterfaceType { get; }// 範圍值 0~4
    }
}
