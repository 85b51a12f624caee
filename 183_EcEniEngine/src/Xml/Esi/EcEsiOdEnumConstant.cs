namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// One named value of an enumerated OD entry.
    /// </summary>
    public class EcEsiOdEnumConstant
    {
        public string Name { get; set; }

        public int Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
