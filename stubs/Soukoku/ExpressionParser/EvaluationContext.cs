// Stand-in for the Soukoku expression evaluator (outside code that no registry serves), written from
// its one caller, FenroNor's DataVisibilityCondition: the context carries nothing that caller uses.
namespace Soukoku.ExpressionParser
{
    public class EvaluationContext
    {
    }
}
