namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// An OD entry (subindex) of an ESI object dictionary.
    /// </summary>
    public interface IEcEsiOdEntry
    {
        EcEsiOdEnumDtor EnumDescription { get; }

        uint BitSize { get; }

        EcEsiOdValue Value { get; }
    }
}
