#pragma warning disable 1591


namespace Soukoku.ExpressionParser
{
    #region ExpressionTokenTypes

    /// <summary>
    /// Used to determine the type of token extracted by a tokenizer.
    /// </summary>
    public enum ExpressionTokenType
    {
        /// <summary>
        /// Used as default value with no meaning.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates token is an operator such as +, -, etc.
        /// </summary>
        Operator,

        /// <summary>
        /// Indicates token is an opening parenthesis.
        /// </summary>
        OpenParenthesis,

        /// <summary>
        /// Indicates token is a closing parenthesis.
        /// </summary>
        CloseParenthesis,

        /// <summary>
        /// Indicates token is a valid function identifier.
        /// </summary>
        Function,

        /// <summary>
        /// Indicates token is a comma.
        /// </summary>
        Comma,

        /// <summary>
        /// Indicates token is a valid field identifier.
        /// </summary>
        Field,

        /// <summary>
        /// Indicates token is a text string enclosed in single quotes.
        /// </summary>
        SingleQuoted,

        /// <summary>
        /// Indicates token is a text string enclosed in double quotes.
        /// </summary>
        DoubleQuoted,

        /// <summary>
        /// Indicates token is a value (normally numerical).
        /// </summary>
        Value
    }
    #endregion
}
