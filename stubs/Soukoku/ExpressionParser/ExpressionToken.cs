// Stand-in for the Soukoku expression evaluator, written from its caller: a token holding the text
// of a value, which IsTrue reads as a condition.
using System.Globalization;

namespace Soukoku.ExpressionParser
{
    public class ExpressionToken
    {
        public string Value { get; set; }

        /// <summary>
        /// A value is true when it is "true" or a number other than zero.
        /// </summary>
        public bool IsTrue(string value)
        {
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number != 0;
            }
            return string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
