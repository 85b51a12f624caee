namespace PelreLin.DranoVel.Utility
{
    /// <summary>
    /// Separator characters of the address texts: retain ranges ("D,100,199;M,0,9"), word.bit
    /// addresses and the AT marker that starts an address suffix.
    /// </summary>
    public static class Constants
    {
        public static class Character
        {
            public const char COMMA = ',';
            public const char SEMICOLON = ';';
            public const char DOT = '.';
        }

        public static class Address
        {
            public const char AT = '@';
        }
    }
}
