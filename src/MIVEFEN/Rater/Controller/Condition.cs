/*
 * Compares a game value with a target, fetching both through delegates at every evaluation. The
 * constructor and the ComparisonOperator setter rebuild a cached evaluator closure for the chosen
 * operator, and IsSatisfied only invokes that closure, so each check uses current values. The game
 * value is always on the left of CompareTo.
 */
using System;
using UnityEngine;

namespace MIVEFEN.Rater.Controller
{
    public class Condition<T> : ICondition where T : struct, IComparable<T>
    {
        public Func<T> targetValueGetter;
        public Func<T> gameValueGetter;
        private ConditionOperator comparisonOperator;

        private Func<bool> conditionEvaluator;

        public Condition(Func<T> targetValueGetter, Func<T> gameValueGetter, ConditionOperator comparisonOperator)
        {
            this.targetValueGetter = targetValueGetter;
            this.gameValueGetter = gameValueGetter;
            this.comparisonOperator = comparisonOperator;
            CreateEvaluator();
        }

        public ConditionOperator ComparisonOperator
        {
            get { return comparisonOperator; }
            // Changing the operator rebuilds the evaluator so the next IsSatisfied uses it.
            set { comparisonOperator = value; CreateEvaluator(); }
        }

        private void CreateEvaluator()
        {
            // An operator outside these cases leaves the previous evaluator, or null on first
            // build, in which case IsSatisfied throws NullReferenceException.
            switch (comparisonOperator)
            {
                case ConditionOperator.Equal:
                    conditionEvaluator = () => gameValueGetter().CompareTo(targetValueGetter()) == 0;
                    break;
                case ConditionOperator.NotEqual:
                    conditionEvaluator = () => !(gameValueGetter().CompareTo(targetValueGetter()) == 0);
                    break;
                case ConditionOperator.LessThan:
                    // LessThan and GreaterThan test for exactly -1 and 1. For int and bool,
                    // CompareTo returns -1, 0 or 1, so game 2 against target 5 gives -1 and
                    // LessThan holds.
                    conditionEvaluator = () => gameValueGetter().CompareTo(targetValueGetter()) == -1;
                    break;
                case ConditionOperator.LEqualThan:
                    conditionEvaluator = () => gameValueGetter().CompareTo(targetValueGetter()) <= 0;
                    break;
                case ConditionOperator.GreaterThan:
                    conditionEvaluator = () => gameValueGetter().CompareTo(targetValueGetter()) == 1;
                    break;
                case ConditionOperator.GEqualThan:
                    // Game 5 against target 3 gives CompareTo 1, which is at least 0, so the
                    // condition holds; equal values also pass.
                    conditionEvaluator = () => gameValueGetter().CompareTo(targetValueGetter()) >= 0;
                    break;
            }
        }

        public bool IsSatisfied()
        {
            return conditionEvaluator();
        }

        public string GetDebugString()
        {
            // Produces "game [Operator] target = result"; both getters run again inside
            // IsSatisfied.
            return (gameValueGetter == null ? "null" : gameValueGetter().ToString()) + " [" + comparisonOperator + "] " + (targetValueGetter == null ? "null" : targetValueGetter().ToString()) + " = " + IsSatisfied().ToString();
        }
    }
}
