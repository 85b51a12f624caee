using System;
using System.Collections.Generic;
using System.IO;

namespace EcEniEngine
{
    /// <summary>
    /// Helper class to read the EDS or XDD file
    /// </summary>
    internal class CiaEds
    {

       
        /// <summary>
        /// One entry for each line of the file, in file order and with line endings removed.
        /// </summary>
        public IList<string> Buffer { get; private set; }



        private CiaEds(IList<string> buffer)
        {
            this.Buffer = buffer;
        }



        public static CiaEds Create(string fileName)
        {
            try {
                // Any read error gives null rather than an exception.
                return new CiaEds(new List<string>(File.ReadAllLines(fileName)));
            }
            catch (Exception) {
                return null;
            }
        }


        public static CiaEds Create(Stream stream) {

            try {
                var buffer = new List<string>();

                // Read the whole file line by line
                using (var sr = new StreamReader(stream)) {
                    String line;
                    while ((line = sr.ReadLine()) != null) {
                        buffer.Add(line);
                    }
                }

                return new CiaEds(buffer);
            }
            catch (Exception) {
                return null;
            }
        }
    }


    // ----------------------------------------------------------------------- //
    /// <summary>
    /// Context of the parsing process
    /// </summary>
    // ----------------------------------------------------------------------- //
    internal class ParserContext
    {
        // Current Line (zero-based)
        public int LineNo = 0;


        // A complete section id list. Last look up was in this section
        public List<string> SectionIds = new List<string>();

        // Current indenting. This speeds up the look up
        public string Indenting = "";

        // Current comment. This speeds up the look up
        public string Comment = "";



        // Create a copy
        public ParserContext Copy()
        {
            var ctx = (ParserContext)MemberwiseClone();
            // The list is copied so that moving a copy's position never changes the saved section
            // ids.
            ctx.SectionIds = new List<string>(SectionIds);
            return ctx;
        }
    }


    // ----------------------------------------------------------------------- //
    /// <summary>
    /// Configuration
    /// It is stored outside the ParserContext because the user can change it
    /// at any time without modifing the Look up context
    /// </summary>
    // ----------------------------------------------------------------------- //
    internal class ParserCfg
    {
        // Use sectionsNo in loop-up instead of section's id
        public uint SectionNo = 1;

        // Compare keys or entries also by case-sensitive substrings
        public bool SubstringCompare = false;


        // Create a copy
        public ParserCfg Copy()
        {
            // All fields are value types, so a shallow copy is enough.
            return (ParserCfg)MemberwiseClone();
        }
    }
}
