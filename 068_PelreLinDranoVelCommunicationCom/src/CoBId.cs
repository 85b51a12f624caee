/*
 * Holds a 32-bit CAN object identifier and whether it was defined relative to a node ID. The
 * identifier comes from an EDS string or number. UpdateID can later move an offset-based ID to
 * another node.
 */
using System;
using System.Globalization;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class COBID
    {
        public uint ID { get; set; }

        public bool IsOffset { get; set; }

        public COBID()
        {
            ID = 0;
        }
        public COBID(uint id)
        {
            ID = id;
        }
        public COBID(COBID obj)
        {
            ID = obj.ID;
            IsOffset = obj.IsOffset;
        }

        public bool IsBit31On()
        {
            // Tests only the top bit of the 32-bit ID with the mask 0x80000000.
            if ((ID & 0x80000000) > 0)
            {
                return true;
            }
            return false;
        }

        public void SetBit31Off()
        {
            // Clears bit 31 and keeps the other 31 bits as they are.
            ID = ID & 0b01111111111111111111111111111111;
        }

        public void UpdateID(uint nodeId, uint updatedNodeId)
        {
            if (!IsOffset)
            {
                return;
            }

            // Removes the old node ID and adds the new one; for example, ID 0x181 set for node 1
            // and moved to node 5 gives 0x181 - 1 + 5 = 0x185. Fixed (non-offset) IDs are left
            // alone.
            ID = (ID - nodeId) + updatedNodeId;
        }

        public void SetCobIdByEds(uint nodeId, string valueFromEds)
        {
            string valuePart1 = string.Empty;
            string valuePart2 = string.Empty;
            valueFromEds = valueFromEds.Trim();

            // With a '+', whichever side reads "$NODEID" after upper-casing is replaced by nodeId,
            // and the other side is read as hex after its first two characters are dropped. For
            // example, "$NODEID+0x180" with nodeId 3 gives 0x183. If neither side is "$NODEID", ID
            // keeps its earlier value, but IsOffset still becomes true.
            int operatorIndex = valueFromEds.IndexOf("+");
            if (operatorIndex != -1)
            {
                valuePart1 = valueFromEds.Substring(0, operatorIndex);
                valuePart1 = valuePart1.Trim();
                valuePart1 = valuePart1.ToUpper();

                valuePart2 = valueFromEds.Substring(operatorIndex + 1);
                valuePart2 = valuePart2.Trim();
                valuePart2 = valuePart2.ToUpper();

                if (valuePart1.Equals("$NODEID"))
                {
                    ID = uint.Parse(valuePart2.Remove(0, 2), NumberStyles.HexNumber) + nodeId;
                }
                else if (valuePart2.Equals("$NODEID"))
                {
                    ID = uint.Parse(valuePart1.Remove(0, 2), NumberStyles.HexNumber) + nodeId;
                }
                IsOffset = true;
            }
            else
            {
                // A value without '+' must carry a two-character prefix such as "0x"; the prefix
                // is dropped before hex parsing, and the result is an absolute ID.
                ID = uint.Parse(valueFromEds.Remove(0, 2), NumberStyles.HexNumber);
                IsOffset = false;
            }
        }

        public void SetCobIdByEds(uint nodeId, uint valueFromEds)
        {
            // Adds the two numbers directly and always marks the ID as node-relative.
            ID = nodeId + valueFromEds;
            IsOffset = true;
        }
    }
}
