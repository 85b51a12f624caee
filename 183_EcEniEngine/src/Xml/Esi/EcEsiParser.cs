/*
 * Reads values out of a line-based text buffer held by an EcEsiCiaEds, laid out as [Section]
 * headers followed by key = value lines, with ';' starting comments. EcEsiInfParser keeps a cursor
 * in its EcEsiParserContext: each lookup starts at the line of the previous match and moves the
 * cursor forward on success, so results depend on the order of calls. EcEsiParserCfg chooses which
 * occurrence of a section name counts and whether names match by prefix. The typed lookups all go
 * through LookupRaw, then convert and range-check the text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DraneZa;



namespace EcEniEngine.Xml.Esi
{
    class EcEsiParserContext
    {
        /// <summary>
        /// One past the buffer index of the last matched line; 0 means start at the top of the
        /// buffer.
        /// </summary>
        public int LineNo = 0;

        public string Indenting = "";
        /// <summary>
        /// Set by KeyMatched to the comment text of the last matched key line, including its ';'.
        /// </summary>
        public string Comment = "";

        /// <summary>
        /// Path of the last matched section, split at backslashes.
        /// </summary>
        public List<string> SectionIds = new List<string> ();

        /// <summary>Copy the current parser context.</summary>
        public EcEsiParserContext Copy()
        {
            var other = (EcEsiParserContext)MemberwiseClone ();
            // MemberwiseClone would share the list, so the copy gets a list of its own.
            other.SectionIds = new List<string> (SectionIds);

            return other;
        }


    }//class: EcEsiParserContext


    class EcEsiParserCfg
    {
        /// <summary>
        /// Which occurrence (1-based) of a matching section header LookupRaw accepts, counted from
        /// where that call starts searching.
        /// </summary>
        public uint SectionNo = 1;

        /// <summary>
        /// When true, a header matches if its name starts with the requested name, ignoring case.
        /// </summary>
        public bool SubstringCompare = false;

        /// <summary>Copy the current parser configuration.</summary>
        public EcEsiParserCfg Copy ()
        {
            return (EcEsiParserCfg)MemberwiseClone ();
        }
    }//class: EcEsiParserCfg



    class EcEsiInfParser
    {
        // definitions ---------------------------------------------------------
        //
        public const string DefaultSectionIndent = "    ";


        // enums ---------------------------------------------------------------
        //

        // structs ------------------------------------------------------------
        //

        // class data members -------------------------------------------------
        //
        static readonly Regex SecRegex =  new Regex (@"(\[)*(?<Section>([^\]^\n]+))(\])", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        /// <summary>
        /// Key is the text before '=', Value runs up to the first ';', and Comment takes the rest
        /// of the line from that ';'.
        /// </summary>
        static readonly Regex KeyValRegex =  new Regex (@"((?<Indenting>\s*)(?<Key>[^\=^\n]+)(\s)*\=(\s)*(?<Value>[^;]+)(?<Comment>;.*){0,1})", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        readonly EcEsiCiaEds _eds;
        public EcEsiCiaEds Eds { get { return _eds;  } }

        public EcEsiParserCfg Cfg = new EcEsiParserCfg ();
        public EcEsiParserContext Ctx = new EcEsiParserContext ();

        
        // Construction / destruction ------------------------------------------
        //

        // class methods -------------------------------------------------------
        // public:
        
        public EcEsiInfParser(EcEsiCiaEds eds) 
        {
           _eds = eds;
        }

        /// <summary>Dup the current parse context.</summary>
        public void DupState ()
        {
            // The previous context object is left untouched, so a reference held to it keeps a
            // saved position.
            Ctx = Ctx.Copy ();
        }

        /// <summary>Reset the current parse context.</summary>
        public void ResetState ()
        {
           Ctx = new EcEsiParserContext ();
        }

        /// <summary>Skip to next line.</summary>
        public void NextLine ()
        {
            Ctx.LineNo++;
        }

        public bool SectionMatched (string line, string sectionName, ref string matchedSection)
        {
            var m = SecRegex.Match (line);
            if (m.Success)
            {
                var secHelpNameCurrent = m.Groups["Section"].Value;

                // With SubstringCompare on, a header "[DeviceInfoExt]" matches the requested name
                // "DeviceInfo"; otherwise the whole name must match, ignoring case.
                var match = Cfg.SubstringCompare ? secHelpNameCurrent.StartsWith (sectionName, StringComparison.InvariantCultureIgnoreCase) : 
                                                   string.Compare (secHelpNameCurrent, sectionName, StringComparison.InvariantCultureIgnoreCase) == 0;
                if (match)
                {
                    matchedSection = secHelpNameCurrent;

                    //store full path of matched section
                    var parts = matchedSection.Split (new[] {'\\'});
                    // On a match the section path in Ctx is replaced.
                    Ctx.SectionIds = new List<string>(parts);

                    return true;
                }
            }

            return false;
        }

        // [Lookup]
        //
        public bool LookupSection (string section)
        {
            string s = "";
            return LookupRaw (section, null, ref s);
        }

        public bool ReadUntilNextSection ()
        {
            string s = "";
            // With neither a section nor a key, LookupRaw stops at the next header line and leaves
            // the cursor just after it.
            return LookupRaw (null, null, ref s);
        }

        public bool LookupDword (string section, string key, ref uint value)
        {
            string s = "";

            if (!LookupRaw (section, key, ref s))
                return false;


            // Text starting with 0x is hex, for example "0x1A" gives 26.
            if (s.StartsWith ("0x") && uint.TryParse (s.Substring (2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out value))
                return true;

            try
            {
                // Other text starting with 0 is octal: "017" gives 15, while "08" throws inside
                // Convert and the lookup fails.
                if (s.StartsWith ("0"))
                {
                    value = Convert.ToUInt32 (s, 8);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            // Everything else is parsed as decimal.
            return uint.TryParse (s, out value);
        }

        public bool LookupUint16 (string section, string key, ref ushort value)
        {
            uint x = 0;
            if (!LookupDword (section, key, ref x))
                return false;

            // Values above 65535, for example 70000, fail and leave value unchanged.
            if (x <= ushort.MaxValue)
            {
                value = (ushort)x;
                return true;
            }

            return false;
        }

        public bool LookupUint8 (string section, string key, ref byte value)
        {
            uint x = 0;
            if (!LookupDword (section, key, ref x))
                return false;

            // Values above 255 fail and leave value unchanged.
            if (x <= byte.MaxValue)
            {
                value = (byte)x;
                return true;
            }

            return false;
        }


        public bool LookupString(string section, string key, ref string value)
        {
            return LookupRaw(section, key, ref value);
        }


        // private:

        bool KeyMatched (string line, string key, ref string value)
        {
            var m = KeyValRegex.Match (line);
            if (m.Success)
            {
                // Keys are compared after trimming and ignoring case; the returned value is
                // trimmed as well.
                var keyCurrent = m.Groups["Key"].Value.Trim ();
                if (String.Compare (keyCurrent, key, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // Indenting and Comment are stored only on a match.
                    Ctx.Indenting = m.Groups["Indenting"].Value;
                    Ctx.Comment = m.Groups["Comment"].Value;


                    value = m.Groups["Value"].Value.Trim ();
                    return true;
                }
            }
            return false;
        }


        // [Lookup Raw]
        //
        bool LookupRaw (string section, string key, ref string value)
        {
            int s = 0;

            bool m_section = section == null;
            bool m_key = key == null;

            bool start = m_section;
            // The search resumes at the previous match line itself: a match at index 4 sets LineNo
            // to 5, and the next call starts again at index 4.
            for (int i = Ctx.LineNo < 1 ? 0 : Ctx.LineNo - 1; i < _eds.Buffer.Count; ++i)
            {
                var line = _eds.Buffer[i].Trim ();

                //skip comments
                if (line.StartsWith (";"))
                    continue;

                // With no section given, the search stays within the current block; the first
                // header ends it, and succeeds only when no key was asked for.
                if (m_section)
                {
                    if (line.StartsWith ("["))
                    {
                        //section == null
                        if (!m_key)
                            return false;

                        Ctx.LineNo = i+1;
                        return true;
                    }
                }


                // Key lines count only after the wanted section header has been reached, or from
                // the start when no section was given.
                if (start && !line.StartsWith ("["))
                {
                    //key
                    if (KeyMatched (line, key, ref value))
                    {
                        Ctx.LineNo = i+1;
                        return true;
                    }

                }
                else if (line.StartsWith ("["))
                {
                    //section
                    string name = "";
                    bool matched = SectionMatched (line, section, ref name);
                    if (matched)
                        s++;

                    // Every header updates start, so reaching another header stops key matching. s
                    // counts matches only within this call, so SectionNo = 2 skips the first
                    // matching header.
                    start = matched && (s == Cfg.SectionNo);
                    // A lookup by section alone succeeds on the header line itself.
                    if (start && m_key)
                    {
                        Ctx.LineNo = i+1;
                        return true;
                    }
                }
            }

            // Reaching the end of the buffer fails and leaves LineNo unchanged.
            return false;
        }

    }//class: EcEsiInfParser

}//ns: EcEniEngine.Xml.Esi
