/*
 * Pairs one object dictionary entry with the outcome of transferring it.
 */
namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public class ParameterCommunicationResult
    {
        public ObjectDictionary ObjectDictionaryItem { get; set; }

        public CommuncationResult CommuncationResult { get; set; }
    }
}
