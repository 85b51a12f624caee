/*
 * Converts between access specifiers and their PLCopen XML tag strings in both directions through
 * two static lookup tables. The constructor does nothing, so all use goes through the tables.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Utility
{
    public class Access
    {
        public Access()
        {
            
        }

        /// <summary>
        /// Turns a specifier into its tag text; the table below goes the other way, from tag text
        /// to specifier.
        /// </summary>
        public static readonly Dictionary<AccessSpecifier, string> XMLTagMapping = new Dictionary<AccessSpecifier, string>
        {
            {AccessSpecifier.PROTECTED, PLCopenXMLTag.AccessProtected  },
            {AccessSpecifier.PUBLIC, PLCopenXMLTag.AccessPublic  },
            {AccessSpecifier.PRIVATE, PLCopenXMLTag.AccessPrivate  },
            {AccessSpecifier.INTERNAL, PLCopenXMLTag.AccessInternal  }
        };

        /// <summary>
        /// Indexing with a string that is not one of the four tags throws KeyNotFoundException;
        /// TryGetValue avoids that.
        /// </summary>
        public static readonly Dictionary<string, AccessSpecifier> SpecifierMapping = new Dictionary<string, AccessSpecifier>
        {
            {PLCopenXMLTag.AccessPublic, AccessSpecifier.PUBLIC },
            {PLCopenXMLTag.AccessProtected, AccessSpecifier.PROTECTED },
            {PLCopenXMLTag.AccessPrivate, AccessSpecifier.PRIVATE },
            {PLCopenXMLTag.AccessInternal, AccessSpecifier.INTERNAL }
        };
    }
}
