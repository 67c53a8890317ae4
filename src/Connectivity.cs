using System;

public class Connectivity
{
    /// <summary>
    /// Event for handing network state changes rather than using a generic Event/Action
    /// </summary>
    public static event Action<bool> networkStateChange;

    static Connectivity instance;

    void Awake()
    {
    }

    public static bool IsInternetConnected()
    {
        return false;
    }

    /// <summary>
    /// Event to handle calling network state change(s) for any subscribed parties.
    /// </summary>
    /// <param name="isConnected">If set to <c>true</c> is internet or product conn.</param>
    private void NetworkStateChangeEvent(bool isConnected)
    {
        if (null != networkStateChange)
            networkStateChange(isConnected);
    }
}
