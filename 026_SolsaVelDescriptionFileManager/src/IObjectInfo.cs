/*
 * Exposes an object's minimum, maximum and default values as strings.
 */
namespace SolsaVel.DescriptionFile.Manager
{
    public interface IObjectInfo
    {
        string MinValue { get; set; }
        string MaxValue { get; set; }
        string DefaultValue { get; set; }
    }
}
