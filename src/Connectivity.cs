using System;

public class Connectivity : MIVEFEN.Connectivity.Internal.ConnectivityBase
{
    /// <summary>
    /// Event for handing network state changes rather than using a generic Event/Action
    /// </summary>
    public static event Action<bool> networkStateChange;

    static Connectivity instance;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        InitInternal();
        onNetworkStateChangeEvent += NetworkStateChangeEvent;
    }

    public static bool IsInternetConnected()
    {
        return instance.IsConnected();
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
