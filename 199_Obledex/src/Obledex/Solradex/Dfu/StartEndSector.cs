/*
 * Reads address ranges written as "0xSTART - 0xEND" from text, returns each range, and maps the
 * whole set onto a fixed table of flash sector start addresses. Parse stores the lowest sector
 * touched in Index and the count of sectors through the highest in Length. Both are static, so
 * each call overwrites the results of the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Obledex.Solradex.Dfu
{
    public class StartEndSector
    {
        public uint StartAddress { get; set; }
        public uint EndAddress { get; set; }
    }

    public class SectorParser
    {
        public static ushort Index { get; private set; }
        public static ushort Length { get; private set; }

        private static uint[] SectorMap = { 0x00080000, 0x00082000, 0x00084000, 0x00086000, 0x00088000, 0x00090000, 0x00098000, 0x000A0000, 0x000A8000, 0x000B0000, 0x000B8000, 0x000BA000, 0x000BC000, 0x000BE000 };

        public static void Parse(string text, out List<StartEndSector> startEndSectorList)
        {
            // m_index starts at the table size, 14, so the first match always lowers it.
            ushort m_start = 0, m_end = 0, m_index = (ushort)SectorMap.Length, m_endIndex = 0;
            startEndSectorList = new List<StartEndSector>();
            // Captures only the characters between "0x" and a following dash, so each hit is the
            // start of a range.
            MatchCollection matchCollection = Regex.Matches(text, "(?<=0x)\\w+(?=\\s*-)");

            foreach (Match match in matchCollection)
            {
                if (match.Success)
                {
                    StartEndSector startEndSector = new StartEndSector();

                    startEndSector.StartAddress = uint.Parse(match.Value, System.Globalization.NumberStyles.HexNumber);
                    // Walking downward leaves m_start at the lowest sector whose start is at or
                    // above the address, so 0x85000 rounds up to index 3 (0x86000).
                    for (int i = SectorMap.Length - 1; i >= 0; i--)
                    {
                        if (SectorMap[i] >= startEndSector.StartAddress)
                            m_start = (ushort)i;
                    }
                    m_index = Math.Min(m_index, m_start);

                    // The end is the first "- 0x..." after this start. A non-hex word there makes
                    // uint.Parse throw.
                    startEndSector.EndAddress = uint.Parse(Regex.Match(text.Substring(match.Index), "(?<=-\\s*0x)\\w+").Value, System.Globalization.NumberStyles.HexNumber);
                    // Keeps the highest sector whose start is at or below the end address, so
                    // 0x87FFF gives index 3.
                    for (ushort i = 0; i < SectorMap.Length; i++)
                    {
                        if (SectorMap[i] <= startEndSector.EndAddress)
                            m_end = i;
                    }
                    m_endIndex = Math.Max(m_endIndex, m_end);

                    startEndSectorList.Add(startEndSector);
                }
            }
            Index = m_index;
            // A single range 0x80000 - 0x87FFF gives Index 0 and Length 4. With no match, 0 - 14 +
            // 1 is -13, which the ushort cast turns into 65523.
            Length = (ushort)(m_endIndex - m_index + 1);
        }
    }
}
