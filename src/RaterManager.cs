/*
 * Persistent singleton that initializes the StandardRater, keeps the rater window's script and
 * decides whether the rating prompt may appear. Three things must hold: the rater allows the
 * configured trigger key, Global.canShowRater is set and the internet is reachable.
 */
using UnityEngine;
using MIVEFEN.ProjectPluginParameters;
using MIVEFEN.Rater.Standard;

public class RaterManager : MonoBehaviour
{

    public static RaterManager instance;
    public GameObject raterWindow;
    private RaterWindow _RaterWindowScript;

    void Awake()
    {
        // The first instance survives scene loads; any later duplicate destroys itself, so Init
        // runs only once.
        if (instance == null)
        {
            instance = this;
            StandardRater.Instance.Init();
            DontDestroyOnLoad(gameObject);
            _RaterWindowScript = raterWindow.GetComponent<RaterWindow>();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Shows the prompt and returns true only when the same conditions as CanShow hold.
    /// </summary>
    public bool TryShowing()
    {
        var triggerKey = (ParameterManager.Instance.Get("apprater_trigger"));
        if (StandardRater.Instance.CanShow(triggerKey) && Global.canShowRater && Connectivity.IsInternetConnected())
        {
            StandardRater.Instance.Show(triggerKey);
            return true;
        }
        return false;
    }

    public bool CanShow() {
        var triggerKey = (ParameterManager.Instance.Get("apprater_trigger"));
        return StandardRater.Instance.CanShow(triggerKey) && Global.canShowRater && Connectivity.IsInternetConnected();
    }

    /// <summary>
    /// The RaterWindow component taken from raterWindow when the first instance wakes.
    /// </summary>
    public RaterWindow RaterController
    {
        get{
            return _RaterWindowScript;
        }
    }
}
