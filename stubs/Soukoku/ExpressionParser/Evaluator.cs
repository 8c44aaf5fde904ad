// Stand-in for the Soukoku expression evaluator, written from its caller, FenroNor's
// DataVisibilityCondition: it evaluates numbers, parentheses and the operators that caller
// produces (! < > <= >= == != & | && ||), with C's precedence; a comparison gives 1 or 0.
using System;
using System.Globalization;

namespace Soukoku.ExpressionParser
{
    public class Evaluator
    {
        private string text;
        private int pos;

        public Evaluator(EvaluationContext context)
        {
        }

        public ExpressionToken Evaluate(string input, bool coerceToBoolean)
        {
            text = input;
            pos = 0;
            double result = parseBinary(0);
            skipSpaces();
            if (pos < text.Length)
            {
                throw new FormatException("Unexpected '" + text[pos] + "' at " + pos + " in: " + input);
            }
            string value = coerceToBoolean ? (result != 0 ? "true" : "false") : result.ToString(CultureInfo.InvariantCulture);
            return new ExpressionToken { Value = value };
        }

        // operators by precedence, lowest first; longer spellings first within a level
        private static readonly string[][] LEVELS =
        {
            new[] { "||" }, new[] { "&&" }, new[] { "|" }, new[] { "&" },
            new[] { "==", "!=" }, new[] { "<=", ">=", "<", ">" }
        };

        private double parseBinary(int level)
        {
            if (level == LEVELS.Length)
            {
                return parseUnary();
            }
            double left = parseBinary(level + 1);
            string op;
            while ((op = matchOperator(LEVELS[level])) != null)
            {
                double right = parseBinary(level + 1);
                left = apply(op, left, right);
            }
            return left;
        }

        private string matchOperator(string[] operators)
        {
            skipSpaces();
            foreach (string op in operators)
            {
                if (string.CompareOrdinal(text, pos, op, 0, op.Length) == 0)
                {
                    // "&" and "|" must not take the first half of "&&" / "||", nor "<" the start of "<="
                    int next = pos + op.Length;
                    if (op.Length == 1 && next < text.Length && (text[next] == op[0] || text[next] == '='))
                    {
                        continue;
                    }
                    pos = next;
                    return op;
                }
            }
            return null;
        }

        private static double apply(string op, double a, double b)
        {
            switch (op)
            {
                case "||": return (a != 0 || b != 0) ? 1 : 0;
                case "&&": return (a != 0 && b != 0) ? 1 : 0;
                case "|": return (long)a | (long)b;
                case "&": return (long)a & (long)b;
                case "==": return a == b ? 1 : 0;
                case "!=": return a != b ? 1 : 0;
                case "<=": return a <= b ? 1 : 0;
                case ">=": return a >= b ? 1 : 0;
                case "<": return a < b ? 1 : 0;
                default: return a > b ? 1 : 0;
            }
        }

        private double parseUnary()
        {
            skipSpaces();
            if (pos < text.Length && text[pos] == '!' && !(pos + 1 < text.Length && text[pos + 1] == '='))
            {
                pos++;
                return parseUnary() == 0 ? 1 : 0;
            }
            if (pos < text.Length && text[pos] == '(')
            {
                pos++;
                double inner = parseBinary(0);
                skipSpaces();
                if (pos >= text.Length || text[pos] != ')')
                {
                    throw new FormatException("Missing ')' in: " + text);
                }
                pos++;
                return inner;
            }
            int start = pos;
            if (pos < text.Length && (text[pos] == '-' || text[pos] == '+'))
            {
                pos++;
            }
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.'))
            {
                pos++;
            }
            double number;
            if (!double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                throw new FormatException("Number expected at " + start + " in: " + text);
            }
            return number;
        }

        private void skipSpaces()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
        }
    }
}
