/*
 * Rating prompt actions. Each reports a high, low or no rating to the StandardRater and hides the
 * window; high and low also schedule a thank-you popup.
 */
using UnityEngine;
using MIVEFEN.Rater.Standard;

public class RaterWindow : MonoBehaviour
{
    void RateHigh()
    {
        StandardRater.Instance.HighAction();
        gameObject.SetActive(false);
        // The high rating waits 1 s before the thank-you popup, while the low rating waits 0.5 s.
        Invoke("ShowThanks", 1f);
    }

    void RateLow()
    {
        StandardRater.Instance.LowAction();
        gameObject.SetActive(false);
        Invoke("ShowThanks", 0.5f);
    }

    public void RateLater()
    {
        StandardRater.Instance.NoAction();
        gameObject.SetActive(false);
    }

    void ShowThanks()
    {
        // The popup's button closes it through MenuController's own close handler.
        MenuController.instance.ShowOneButtonPopup(Translations.Get("rater_feedack"), Translations.Get("button_ok"), MenuController.instance.CloseOneButtonPopup);
    }
}
