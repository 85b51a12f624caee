/*
 * Attribute for enum members that carries a token's text, type name and regex pattern next to a
 * description. Because it derives from DescriptionAttribute, lookups for that base type find it
 * and return the description set here.
 */
using System;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem
{
    public class TokenDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        public string Token { get; set; }
        public string Type { get; set; }
        public string Pattern { get; set; }

        public TokenDescriptionAttribute(string token, string type, string pattern, string description)
        {
            Token = token;
            Type = type;
            Pattern = pattern;
            DescriptionValue = description;
        }
    }
}
