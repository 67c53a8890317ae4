/// <summary>
/// Leaderboard identifiers; the only member defined here is empty_id.
/// </summary>
public enum LeaderboardID
{
    empty_id
}
