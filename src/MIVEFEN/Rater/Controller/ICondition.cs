/*
 * A check for the rater, with a text describing it for debugging.
 */
namespace MIVEFEN.Rater.Controller
{
    public interface ICondition
    {
        bool IsSatisfied();

        string GetDebugString();
    }
}
