// Stand-in for DevExpress Data.Filtering: reads criteria text such as "[Name] + ' ' + [Id]" or "[Count] > 3 And Not [Hidden]".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DevExpress.Data.Filtering
{
    public class CriteriaParserException : Exception
    {
        public CriteriaParserException(string message) : base(message) { }
    }

    /// <summary>
    /// Recursive descent, loosest binding first: Or, And, Not, comparison (with In, Between, Is Null),
    /// + and -, * / and %, unary minus, then operands: [property], 'text', numbers, True, False,
    /// Null, parentheses and function calls.
    /// </summary>
    class CriteriaParser
    {
        readonly string text;
        int pos;

        public CriteriaParser(string text)
        {
            this.text = text;
        }

        public CriteriaOperator Parse()
        {
            CriteriaOperator result = ParseOr();
            SkipSpaces();
            if (pos < text.Length) throw Error("unexpected text");
            return result;
        }

        CriteriaOperator ParseOr()
        {
            CriteriaOperator left = ParseAnd();
            while (TryKeyword("Or") || TryToken("||"))
                left = new GroupOperator(GroupOperatorType.Or, left, ParseAnd());
            return left;
        }

        CriteriaOperator ParseAnd()
        {
            CriteriaOperator left = ParseNot();
            while (TryKeyword("And") || TryToken("&&"))
                left = new GroupOperator(GroupOperatorType.And, left, ParseNot());
            return left;
        }

        CriteriaOperator ParseNot()
        {
            if (TryKeyword("Not") || TryToken("!")) return new UnaryOperator(UnaryOperatorType.Not, ParseNot());
            return ParseComparison();
        }

        CriteriaOperator ParseComparison()
        {
            CriteriaOperator left = ParseAdditive();
            if (TryKeyword("Is"))
            {
                bool not = TryKeyword("Not");
                if (!TryKeyword("Null")) throw Error("Null expected");
                CriteriaOperator isNull = new UnaryOperator(UnaryOperatorType.IsNull, left);
                return not ? new UnaryOperator(UnaryOperatorType.Not, isNull) : isNull;
            }
            if (TryKeyword("In")) return new InOperator(left, ParseArguments());
            if (TryKeyword("Between"))
            {
                List<CriteriaOperator> range = ParseArguments();
                if (range.Count != 2) throw Error("Between takes two values");
                return new BetweenOperator(left, range[0], range[1]);
            }
            BinaryOperatorType type;
            if (TryToken("<>") || TryToken("!=")) type = BinaryOperatorType.NotEqual;
            else if (TryToken("<=")) type = BinaryOperatorType.LessOrEqual;
            else if (TryToken(">=")) type = BinaryOperatorType.GreaterOrEqual;
            else if (TryToken("==") || TryToken("=")) type = BinaryOperatorType.Equal;
            else if (TryToken("<")) type = BinaryOperatorType.Less;
            else if (TryToken(">")) type = BinaryOperatorType.Greater;
            else return left;
            return new BinaryOperator(left, ParseAdditive(), type);
        }

        CriteriaOperator ParseAdditive()
        {
            CriteriaOperator left = ParseMultiplicative();
            while (true)
            {
                if (TryToken("+")) left = new BinaryOperator(left, ParseMultiplicative(), BinaryOperatorType.Plus);
                else if (TryToken("-")) left = new BinaryOperator(left, ParseMultiplicative(), BinaryOperatorType.Minus);
                else return left;
            }
        }

        CriteriaOperator ParseMultiplicative()
        {
            CriteriaOperator left = ParseUnary();
            while (true)
            {
                if (TryToken("*")) left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Multiply);
                else if (TryToken("/")) left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Divide);
                else if (TryToken("%")) left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Modulo);
                else return left;
            }
        }

        CriteriaOperator ParseUnary()
        {
            if (TryToken("-")) return new UnaryOperator(UnaryOperatorType.Minus, ParseUnary());
            return ParseOperand();
        }

        CriteriaOperator ParseOperand()
        {
            SkipSpaces();
            if (pos >= text.Length) throw Error("operand expected");
            char c = text[pos];
            if (c == '(')
            {
                pos++;
                CriteriaOperator inner = ParseOr();
                Expect(")");
                return inner;
            }
            if (c == '[')
            {
                int end = text.IndexOf(']', pos);
                if (end < 0) throw Error("] expected");
                string name = text.Substring(pos + 1, end - pos - 1);
                pos = end + 1;
                return new OperandProperty(name);
            }
            if (c == '\'') return new OperandValue(ReadString());
            if (char.IsDigit(c) || c == '.') return new OperandValue(ReadNumber());
            if (char.IsLetter(c) || c == '_')
            {
                string word = ReadWord();
                if (string.Equals(word, "True", StringComparison.OrdinalIgnoreCase)) return new OperandValue(true);
                if (string.Equals(word, "False", StringComparison.OrdinalIgnoreCase)) return new OperandValue(false);
                if (string.Equals(word, "Null", StringComparison.OrdinalIgnoreCase)) return new OperandValue(null);
                SkipSpaces();
                if (pos < text.Length && text[pos] == '(') return new FunctionOperator(word, ParseArguments());
                return new OperandProperty(word);
            }
            throw Error("unexpected character");
        }

        List<CriteriaOperator> ParseArguments()
        {
            Expect("(");
            var args = new List<CriteriaOperator>();
            if (TryToken(")")) return args;
            do args.Add(ParseOr()); while (TryToken(","));
            Expect(")");
            return args;
        }

        string ReadString()
        {
            var sb = new StringBuilder();
            pos++;
            while (true)
            {
                if (pos >= text.Length) throw Error("' expected");
                char c = text[pos++];
                if (c != '\'') { sb.Append(c); continue; }
                if (pos < text.Length && text[pos] == '\'') { sb.Append('\''); pos++; continue; }
                return sb.ToString();
            }
        }

        object ReadNumber()
        {
            int start = pos;
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++;
            string number = text.Substring(start, pos - start);
            int i;
            if (int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            double d;
            if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            throw Error("bad number");
        }

        string ReadWord()
        {
            int start = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '.')) pos++;
            return text.Substring(start, pos - start);
        }

        bool TryKeyword(string keyword)
        {
            SkipSpaces();
            int end = pos + keyword.Length;
            if (end > text.Length || string.Compare(text, pos, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            if (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_')) return false;
            pos = end;
            return true;
        }

        bool TryToken(string token)
        {
            SkipSpaces();
            if (string.CompareOrdinal(text, pos, token, 0, token.Length) != 0) return false;
            pos += token.Length;
            return true;
        }

        void Expect(string token)
        {
            if (!TryToken(token)) throw Error(token + " expected");
        }

        void SkipSpaces()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
        }

        CriteriaParserException Error(string message) => new CriteriaParserException(message + " at " + pos);
    }
}
