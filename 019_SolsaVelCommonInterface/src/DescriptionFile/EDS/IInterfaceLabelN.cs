namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Tag = 6
    /// Descriptor info = 0x0114
    /// Data Type(s) = STRING
    /// Size in Bytes =
    /// </summary>
    public interface IInterfaceLabelN
    {
        /// <summary>
        /// The N of the keyword that this label belongs to.
        /// </summary>
        uint Number { get; }

        string InterfaceLabel { get; }
    }
}
