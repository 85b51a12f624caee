using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// Finds the variable names in C code, as StScanner does for ST: each identifier (with its
    /// member accesses, "a.b") outside comments, string and character literals, and other than a
    /// C keyword, becomes a StToken (Line from 1, Column from 0, StartIndex the offset).
    /// </summary>
    public class CLangScanner
    {
        private static readonly HashSet<string> Keywords = new HashSet<string>
        {
            "auto", "break", "case", "char", "const", "continue", "default", "do", "double", "else", "enum",
            "extern", "float", "for", "goto", "if", "inline", "int", "long", "register", "restrict", "return",
            "short", "signed", "sizeof", "static", "struct", "switch", "typedef", "union", "unsigned", "void",
            "volatile", "while", "_Bool", "true", "false", "NULL",
        };

        public List<StToken> ScanVarToken(string text)
        {
            var tokens = new List<StToken>();
            if (string.IsNullOrEmpty(text))
            {
                return tokens;
            }
            int line = 1;
            int lineStart = 0;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (c == '\n')
                {
                    line++;
                    lineStart = ++i;
                }
                else if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
                {
                    while (i < text.Length && text[i] != '\n')
                    {
                        i++;
                    }
                }
                else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
                {
                    i += 2;
                    while (i < text.Length && !(text[i] == '*' && i + 1 < text.Length && text[i + 1] == '/'))
                    {
                        if (text[i] == '\n')
                        {
                            line++;
                            lineStart = i + 1;
                        }
                        i++;
                    }
                    i = System.Math.Min(text.Length, i + 2);
                }
                else if (c == '"' || c == '\'')
                {
                    i++;
                    while (i < text.Length && text[i] != c && text[i] != '\n')
                    {
                        i += text[i] == '\\' ? 2 : 1;
                    }
                    i++;
                }
                else if (char.IsDigit(c))
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '.' || text[i] == '_'))
                    {
                        i++;
                    }
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'
                        || (text[i] == '.' && i + 1 < text.Length && (char.IsLetter(text[i + 1]) || text[i + 1] == '_'))))
                    {
                        i++;
                    }
                    string name = text.Substring(start, i - start);
                    if (!Keywords.Contains(name))
                    {
                        tokens.Add(new StToken(name, start - lineStart, line, start));
                    }
                }
                else
                {
                    i++;
                }
            }
            return tokens;
        }
    }
}
