namespace MIVEFEN.Rater.Controller
{
    /// <summary>
    /// How a game value is compared with a condition's target value.
    /// </summary>
    public enum ConditionOperator
    {
        Equal,
        NotEqual,
        LessThan,
        LEqualThan,
        GreaterThan,
        GEqualThan
    }
}
