/// <summary>
/// Kinds of stage and daily-race missions; the order is the one the mission arrays use.
/// </summary>
public enum MissionType
{
    OVERTAKE,
    ONE_WHEEL,
    WRONG_WAY,
    AI
}
