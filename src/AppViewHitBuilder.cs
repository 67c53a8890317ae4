/// <summary>
/// This builder constructs an Google Analytics appview hit, typically used
/// when analyzing screenviews within an application.
/// See Google Analytics developer guildes on <a href="https://developers.google.com/analytics/devguides/collection/protocol/v1/devguide#screenview">Screen Views</a>.
/// </summary>
public class AppViewHitBuilder : HitBuilder<AppViewHitBuilder>
{
    private string screenName = string.Empty;

    /// <summary>
    /// Gets the screen name.
    /// </summary>
    /// <returns>The screen name.</returns>
    public string GetScreenName()
    {
        return screenName;
    }

    /// <summary>
    /// Sets the screen name.
    /// </summary>
    /// <returns>This hit builder reference.</returns>
    /// <param name="screenName">Screen name.</param> The screen name.
    public AppViewHitBuilder SetScreenName(string screenName)
    {
        if (screenName != null)
        {
            this.screenName = screenName;
        }
        return this;
    }

    /// <summary>
    /// This method returns this builder.
    /// </summary>
    /// <returns>The this.</returns>
    public override AppViewHitBuilder GetThis()
    {
        return this;
    }

    /// <summary>
    /// This method validates if the current params are valid.
    /// </summary>
    /// <returns>The validate.</returns>
    public override AppViewHitBuilder Validate()
    {
        // Check for an empty string as per the spec
        if (string.IsNullOrEmpty(screenName))
        {
            return null;
        }
        return this;
    }
}
