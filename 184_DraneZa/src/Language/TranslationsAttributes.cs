using System;

namespace DraneZa
{
    /// <summary>
    /// Marks a text enumeration with its translation catalogue and the catalogue's hash.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public class TranslationsSourceAttribute : Attribute
    {
        public string Source { get; private set; }
        public string Hash { get; private set; }

        public TranslationsSourceAttribute(string source, string hash)
        {
            Source = source;
            Hash = hash;
        }
    }

    /// <summary>
    /// The base (English) text of an enumeration member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TranslationsBaseAttribute : Attribute
    {
        public string Text { get; private set; }

        public TranslationsBaseAttribute(string text)
        {
            Text = text;
        }
    }
}
