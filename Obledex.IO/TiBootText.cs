using System;
using System.Collections.Generic;

namespace Obledex.IO
{
    /// <summary>One block of a boot table: its destination address and its hex text (size, address, data).</summary>
    public class Section
    {
        public uint Address { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// A boot table of the drives' DSP, held in Intel HEX: the key word 0x08AA, eight reserved
    /// words, the entry point (two words), then blocks of a size word, a two-word address (high
    /// word first) and that many data words, closed by a size of zero. Words are little-endian.
    /// </summary>
    public class TiBootText
    {
        private const int HeaderLength = 2 + 16;

        public string EntryPointText { get; private set; }
        public List<Section> SectionList { get; } = new List<Section>();

        /// <summary>
        /// Takes the table apart. With flashOnly, blocks that do not lie in the flash area
        /// (0x80000 and above) are left out, as only flash can be programmed.
        /// </summary>
        public void Parse(string text, bool flashOnly = false)
        {
            SectionList.Clear();
            EntryPointText = "";
            string hex = IntelHexHelper.GetDataOnly(text);
            if (hex.Length == 0)
                return;
            if (hex.Substring(0, 4) != "AA08")
                throw new FormatException("The boot table does not start with the key 0x08AA.");
            int pos = HeaderLength * 2;
            EntryPointText = hex.Substring(pos, 8);
            pos += 8;
            while (pos + 4 <= hex.Length)
            {
                int words = ReadWord(hex, pos);
                if (words == 0)
                    break;
                uint address = ((uint)ReadWord(hex, pos + 4) << 16) | (uint)ReadWord(hex, pos + 8);
                int length = (3 + words) * 4;
                if (pos + length > hex.Length)
                    throw new FormatException(string.Format("The block at 0x{0:X} is cut short.", address));
                if (!flashOnly || address >= 0x80000)
                    SectionList.Add(new Section { Address = address, Text = hex.Substring(pos, length) });
                pos += length;
            }
        }

        private static int ReadWord(string hex, int pos)
        {
            return Convert.ToInt32(hex.Substring(pos + 2, 2) + hex.Substring(pos, 2), 16);
        }
    }
}
