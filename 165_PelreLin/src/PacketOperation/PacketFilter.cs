/*
 * Returns a new list with the input bytes in their original order, dropping every byte equal to
 * RemoveTarget; the input is left unchanged.
 */
using System.Collections.Generic;

namespace PacketOperation
{
    public class PacketFilter
    {
        public IEnumerable<byte> Remove(byte RemoveTarget, IEnumerable<byte> InputCollection)
        {
            List<byte> result = new List<byte>();
            foreach (byte i in InputCollection)
            {
                if (i != RemoveTarget)
                    result.Add(i);
            }

            return result;

        }

    }
}
