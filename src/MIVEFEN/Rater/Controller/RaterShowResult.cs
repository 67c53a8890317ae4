namespace MIVEFEN.Rater.Controller
{
    /// <summary>
    /// Whether the rater can be shown for a trigger, or the first reason why not.
    /// </summary>
    public enum RaterShowResult
    {
        Success,
        ConfigBeingDownloaded,
        AlreadyShown,
        IsNotEnabled,
        InactiveTrigger,
        AlreadyRated,
        SkippedTooMuchTimes,
        WindowNotReady,
        ConditionsNotMet
    }
}
