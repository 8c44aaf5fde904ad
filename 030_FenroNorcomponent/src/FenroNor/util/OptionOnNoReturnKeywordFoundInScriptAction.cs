/*
 * Declares three named options for a script that has no return keyword.
 */
namespace FenroNor.util
{
    public enum OptionOnNoReturnKeywordFoundInScriptAction
    {
        ReturnAutomaticallyLastEvaluatedExpression,
        ReturnNull,
        ThrowSyntaxException
    }
}
