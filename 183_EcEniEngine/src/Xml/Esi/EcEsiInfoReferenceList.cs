namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Represents a list of module slot referenced module type lists.
    /// </summary>
    public class EcEsiInfoReferenceList : System.Collections.Generic.List<EcEsiInfoModuleTypeList>
    {
    }
}
