/// <summary>
/// Aspect ratio kinds; RatioUnset is the zero value, so an unassigned field holds it.
/// </summary>
public enum ScreenRatio
{
    RatioUnset,
    Ratio43,
    Ratio32,
    Ratio1610,
    Ratio169
}
