namespace MIVEFEN.Rater.Controller
{
    /// <summary>
    /// What the player did with the rater window.
    /// </summary>
    public enum RaterResult
    {
        NotShown,
        Later,
        Low,
        High,
        CameBackAfterHigh
    }
}
