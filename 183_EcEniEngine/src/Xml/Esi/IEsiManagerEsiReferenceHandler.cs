namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Receives what the ESI manager finds while it loads ESI files.
    /// </summary>
    public interface IEsiManagerEsiReferenceHandler
    {
        void OnEsiReferenceFound(string esiName, string reference);
        void OnInvalidEsiFound(string esiName, int line, int pos, string msg);
        void OnDuplicateDeviceFound(string esiName1, string esiName2, uint vendorId, uint productCode, uint revisionNo, string device1, string device2);
        void OnInvalidDeviceFound(string esiName, uint vendorId, uint productCode, uint revisionNo, string device1, string device2);
        void OnInvalidEsiReferenceFound(string esiName, string reference, int line, int pos, string msg);
    }
}
