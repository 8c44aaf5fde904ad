/*
 * Lists what to do when a script has no return keyword.
 */
using DriveAssistant_2_0_1.component.data.provider;

namespace DriveAssistant_2_0_1.util
{
    public enum OptionOnNoReturnKeywordFoundInScriptAction
    {
        ReturnAutomaticallyLastEvaluatedExpression,
        ReturnNull,
        ThrowSyntaxException,
    }
}
