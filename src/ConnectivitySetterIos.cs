/// <summary>
/// Implements the connectivity interface with empty Init, Register and Deregister, and every
/// connection query returns false.
/// </summary>
public class ConnectivitySetterIos : MIVEFEN.Connectivity.Internal.IConnectivity
{
    public void Init()
    {

    }

    public bool IsConnected()
    {
        return false;
    }

    public bool IsConnectedWifi()
    {
        return false;
    }

    public bool IsConnectedMobile()
    {
        return false;
    }

    public bool IsConnectedFast()
    {
        return false;
    }

    public void Register()
    {

    }

    public void Deregister()
    {

    }

}
