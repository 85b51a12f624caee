/*
 * Looks up keys and sections in the line buffer of a CiaEds object by scanning forward from a
 * cursor kept in Ctx.LineNo. LookupRaw is the one scanner behind every lookup. A null section
 * searches only up to the next header, a null key stops at a header, and a section with a key
 * searches inside the Cfg.SectionNo-th matching header. Each successful scan stores the 1-based
 * number of the line it stopped on, and the next scan starts at that same line, so calls must
 * follow file order. The numeric lookups parse the found text and check its range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace EcEniEngine
{
    /// <summary>
    /// To read settings from the CiA eds files.
    /// </summary>
    class InfParser
    {
        public const string DefaultSectionIndent = "    ";

        #region regex for matching

        // examples:
        // [401Fh]
        // [8207h]
        // [401Fh]            ; Last section indent 12 spaces
        // [MANDATORY OBJECTS]
        // [OPTIONAL OBJECTS]
        // [MANUFACTURER OBJECTS]
        static readonly Regex SecRegex =
            new Regex(@"(\[)*(?<Section>([^\]^\n]+))(\])",
            RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        // examples:
        // Default=0000h                        ; Default value
        // SubNumber=12                         ; Number of sub-entries
        // SubNumber = 3
        static readonly Regex KeyValRegex =
            new Regex(@"((?<Indenting>\s*)(?<Key>[^\=^\n]+)(\s)*\=(\s)*(?<Value>[^;]+)(?<Comment>;.*){0,1})",
            RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace);

        #endregion

        private CiaEds _eds;
        public CiaEds Eds { get { return _eds; } }
        /// <summary>
        /// SubstringCompare and SectionNo in this object steer how sections are matched in every
        /// lookup.
        /// </summary>
        public ParserCfg Cfg = new ParserCfg();
        public ParserContext Ctx = new ParserContext();

        public InfParser(CiaEds eds)
        {
            _eds = eds;
        }

        /// <summary>
        /// Replaces Ctx with the object returned by its Copy method; later lookups update that
        /// object.
        /// </summary>
        public void DupState()
        {
            Ctx = Ctx.Copy();
        }

        public void ResetState()
        {
            Ctx = new ParserContext();
        }

        /// <summary>
        /// Moves the next scan's start one line past the line where the last lookup stopped.
        /// </summary>
        public void NextLine()
        {
            Ctx.LineNo += 1;
        }

        /// <summary>
        /// The Section group takes the text between the brackets, so "[401Fh] ; note" yields 401Fh.
        /// With Cfg.SubstringCompare the name only needs to begin with sectionName; otherwise it
        /// must equal it. Case is ignored either way.
        /// </summary>
        public bool SectionMatched(string line, string sectionName, ref string matchedSection)
        {
            Match secMatch = SecRegex.Match(line);
            if (secMatch.Success)
            {
                string fullSectionName = secMatch.Groups["Section"].Value;
                if (Cfg.SubstringCompare ? fullSectionName.StartsWith(sectionName,
                    StringComparison.InvariantCultureIgnoreCase)
                : String.Compare(fullSectionName, sectionName, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    matchedSection = fullSectionName;
                    // Only a matching header is split at backslashes into Ctx.SectionIds, so A\B
                    // gives two ids.
                    string[] ids = matchedSection.Split('\\');
                    Ctx.SectionIds = new List<string>(ids);
                    return true;
                }
            }
            return false;
        }

        public bool LookupSection(string section)
        {
            // A null key makes LookupRaw stop right after the wanted header instead of searching
            // for keys.
            string dummy = "";
            return LookupRaw(section, null, ref dummy);
        }

        /// <summary>
        /// With both arguments null, the scan skips lines up to any header line and stops there; it
        /// returns false only if the buffer ends first.
        /// </summary>
        public bool ReadUntilNextSection()
        {
            string dummy = "";
            return LookupRaw(null, null, ref dummy);
        }

        /// <summary>
        /// Tries three notations in turn: a 0x prefix as hex, a leading 0 as octal (010 gives 8),
        /// and otherwise decimal. A failed TryParse sets value to 0, even when false is returned.
        /// </summary>
        public bool LookupDword(string section, string key, ref uint value)
        {
            string txtValue = "";
            bool found = LookupRaw(section, key, ref txtValue);
            if (!found)
            {
                return false;
            }

            if (txtValue.StartsWith("0x")
           && uint.TryParse(txtValue.Substring(2), NumberStyles.AllowHexSpecifier, null, out value))
            {
                return true;
            }

            try
            {
                // A 0x value whose hex part failed also reaches this branch and throws here. So
                // does a digit 8 or 9, as in 08, or a value beyond the uint range, and each of
                // these yields false.
                if (txtValue.StartsWith("0"))
                {
                    value = Convert.ToUInt32(txtValue, 8);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            // This is plain decimal, parsed with the current culture's number format.
            return uint.TryParse(txtValue, out value);
        }

        /// <summary>
        /// Values above 65535 return false and leave value unchanged.
        /// </summary>
        public bool LookupUint16(string section, string key, ref ushort value)
        {
            UInt32 dw = 0;
            if (!LookupDword(section, key, ref dw))
            {
                return false;
            }

            if (dw <= ushort.MaxValue)
            {
                value = (ushort) dw;
                return true;
            }
            return false;
        }

        public bool LookupUint8(string section, string key, ref byte value)
        {
            UInt32 dw = 0;
            if (!LookupDword(section, key, ref dw))
            {
                return false;
            }

            // 1 << 8 is 256, so only 0 to 255 are accepted.
            if (dw < (1 << 8))
            {
                value = (byte)dw;
                return true;
            }
            return false;
        }

        public bool LookupString(string section, string key, ref string value)
        {
            return LookupRaw(section, key, ref value);
        }

        /// <summary>
        /// Compares the trimmed Key group without regard to case. For "SubNumber = 3 ; n" the key
        /// is SubNumber, the value is 3 and the comment is "; n". Ctx.Indenting and Ctx.Comment
        /// change only on a match.
        /// </summary>
        private bool KeyMatched(string line, string key, ref string value)
        {
            Match match = KeyValRegex.Match(line);
            if (match.Success)
            {
                if (String.Compare(match.Groups["Key"].Value.Trim(), key, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    Ctx.Indenting = match.Groups["Indenting"].Value;
                    Ctx.Comment = match.Groups["Comment"].Value;
                    value = match.Groups["Value"].Value.Trim();
                    return true;
                }
            }
            return false;
        }

        private bool LookupRaw(string section, string key, ref string value)
        {
            int secMatchCount = 0;
            bool isSectionScan = section == null;
            bool isKeyScan = key == null;
            bool isInSection = isSectionScan; // no section means global scope

            // Ctx.LineNo is 1-based, so the scan starts at the line where the previous lookup
            // stopped; values below 1 start at index 0. After LookupSection that line is the
            // header itself, and a section-less key lookup would return false there at once.
            // NextLine moves the start past it.
            int startLineNo = Ctx.LineNo < 1 ? 0 : Ctx.LineNo - 1;
            for (int lineNo = startLineNo; lineNo < _eds.Buffer.Count; lineNo++)
            {
                string line = _eds.Buffer[lineNo].Trim();
                if (line.StartsWith(";"))
                {
                    continue; // ignore comments
                }

                // Rule: Out of section lookup allowed only in the first part of the buffer.
                if (isSectionScan)
                {
                    // With no section given, a header ends the scan: a key lookup fails there,
                    // while a pure scan succeeds.
                    if (line.StartsWith("["))
                    {
                        if (!isKeyScan)
                        {
                            return false;
                        }
                        Ctx.LineNo = lineNo + 1; // skip key and continue with next line.
                        return true;
                    }
                }

                if (isInSection)
                {
                    // Once inside the section the scan stops at the next header, so a missing
                    // key is not searched for in the sections that follow.
                    if (line.StartsWith("["))
                    {
                        return false;
                    }
                    if (KeyMatched(line, key, ref value))
                    {
                        Ctx.LineNo = lineNo + 1; // skip key and continue with next line.
                        return true;
                    }
                }
                else
                {
                    if (line.StartsWith("["))
                    {
                        string matched = "";
                        if (SectionMatched(line, section, ref matched))
                        {
                            secMatchCount += 1;
                        }

                        // Each scan counts matching headers from zero. With SectionNo 2, the first
                        // match leaves the scan outside and the second enters the section. Any
                        // header, matching or not, enters when the count already equals SectionNo;
                        // for example, SectionNo 0 enters at the first header.
                        isInSection = (secMatchCount == Cfg.SectionNo);
                        if (isInSection && isKeyScan)
                        {
                            // For a section-only lookup the cursor is left on the header line.
                            Ctx.LineNo = lineNo + 1; // skip
                            return true; // perfect place to start iteration over whole section.
                        }
                    }
                }
            }
            return false;
        }
    }
}
