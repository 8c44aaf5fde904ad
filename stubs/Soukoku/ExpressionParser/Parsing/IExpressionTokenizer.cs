using Soukoku.ExpressionParser;

namespace Soukoku.ExpressionParser.Parsing
{
    /// <summary>
    /// Turns expression text into an ordered array of tokens.
    /// </summary>
    public interface IExpressionTokenizer
    {
        ExpressionToken[] Tokenize(string input);
    }
}
