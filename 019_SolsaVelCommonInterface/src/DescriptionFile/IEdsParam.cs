/*
 * One parameter entry from an EDS file: link path, data type code and size, names, units and help
 * text, limits and default as strings, scaling values with matching link fields, and international
 * strings.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsParam
    {

        string Key { get; }
        int Number { get; }
        uint Reserved { get; }
        uint LinkPathSize { get; }
        string LinkPath { get; }
        string Descriptor { get; }
        int DataType { get; }
        uint DataSize { get; }
        string ParameterName { get; }
        string UnitsString { get; }
        string HelpString { get; }
        string MinimumValue { get; }
        string MaximumValue { get; }
        string DefaultValue { get; }
        /// <summary>
        /// The four Scaling values and the four Link values pair up as multiplier, divider or
        /// divisor, base and offset. Both offsets are signed; the other six are unsigned.
        /// </summary>
        uint ScalingMultiplier { get; }
        uint ScalingDivider { get; }
        uint ScalingBase { get; }
        int ScalingOffset { get; }
        uint MultiplierLink { get; }
        uint DivisorLink { get; }
        uint BaseLink { get; }
        int OffsetLink { get; }
        int DecimalPrecision { get; }
        string InternationalParameterName { get; }
        string InternationalEngineeringUnits { get; }
        string InternationalHelpString { get; }
    }
}
