namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Connection timing entry; both times are in milliseconds.
    /// </summary>
    public interface IENetQCTN 
    {
        uint Number { get; }
        /// <summary>
        /// {millisecond}
        /// Reference CIP Specification Volume 2 , Ed 1.7, Chapter 3.2.3.3 And Chapter 3.3.2.4
        /// </summary>
        ushort ReadForConnectionTime { get; }
        /// <summary>
        ///  {millisecond}
        ///  Example: 2000
        /// </summary>
        ushort CipConnectionTime { get; }
    }
}
