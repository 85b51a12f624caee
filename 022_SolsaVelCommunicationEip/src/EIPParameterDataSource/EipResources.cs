using System.Resources;

namespace SolsaVel.Communication.Eip.EIPParameterDataSource
{
    /// <summary>
    /// Display text of parameter values, by "section_value".
    /// </summary>
    internal static class EipParameterValues
    {
        internal static ResourceManager ResourceManager { get; } = new ResourceManager("SolsaVel.Communication.Eip.EIPParameterDataSource.EipParameterValues", typeof(EipParameterValues).Assembly);
    }

    /// <summary>
    /// Vendor names by vendor id.
    /// </summary>
    internal static class EipVendorNames
    {
        internal static ResourceManager ResourceManager { get; } = new ResourceManager("SolsaVel.Communication.Eip.EIPParameterDataSource.EipVendorNames", typeof(EipVendorNames).Assembly);
    }
}
