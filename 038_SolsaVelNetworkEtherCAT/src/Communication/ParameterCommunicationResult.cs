/*
 * Pairs one object-dictionary entry with the outcome of reading or writing it.
 */
namespace SolsaVel.Network.EtherCAT.Communication
{
    public class ParameterCommunicationResult
    {
        public ObjectDictionary ObjectDictionaryItem { get; set; }

        public CommuncationResult CommuncationResult { get; set; }
    }
}
