/*
 * Offers a way to continue after game over, with a countdown from 5 and buttons for a video ad or
 * hard currency. Show starts the CountDown coroutine; if it runs out, SkipRevive ends the run
 * through FinishGame or the result window, and either revive path ends in ExecuteRevive.
 */
using UnityEngine;
using System.Collections;
using MIVEFEN.Ads;

public class ReviveWindow : MonoBehaviour
{
    [SerializeField] TextMesh _CounterText;
    [SerializeField] TextMesh _HardPrice;
    [SerializeField] GameButton _VideoRevive;
    [SerializeField] GameButton _HardRevive;
    [SerializeField] Popup _Popup;
    float _TimeScale = 1f;

    bool _IsCounterPaused;

    /// <summary>
    /// Static, so it outlives this window; once cleared, Show(float) ends the run at once instead
    /// of opening.
    /// </summary>
    public static bool CanRevive = true;

    int hardPrice;
    float additionalTime = 0;
    bool watchingVideo;

    public void Show()
    {
        // The literal 5 binds to Show(float), giving a countdown of about five seconds.
        Show(5);
    }
    public void Show(int _hardPrice, bool _videoRevive, float _additionalTime)
    {
        // Turned off before the early return, so a repeated call still leaves the collider
        // disabled.
        GameController.instance.playerObj.carCollider.enabled = false;

        if (gameObject.activeInHierarchy)
        {
            return;
        }

        _TimeScale = 1;

        hardPrice = _hardPrice;
        additionalTime = _additionalTime;


        // A price of 0 hides the hard-currency button.
        _HardRevive.gameObject.SetActive(hardPrice > 0);


        _HardPrice.text = hardPrice.ToString();

        _VideoRevive.gameObject.SetActive(_videoRevive);

        gameObject.SetActive(true);
        StartCoroutine(CountDown());
    }

    public void Show(float duration)
    {
        GameController.instance.playerObj.carCollider.enabled = false;

        if (gameObject.activeInHierarchy)
        {
            return;
        }
        // A won story stage or a cleared CanRevive skips the window.
        if ((Global.isStoryMode && GameController.instance.StageWon) || CanRevive == false)
        {
            if(Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
            {
                GameController.instance.FinishGame();
            }
            else
            {
                GameInterface.instance.OpenResultWindow();
            }
            return;
        }

        // Spreads the 50 steps of 0.1 over duration, e.g. 10 gives 2, a 0.2 s wait per step, about
        // 10 s in all.
        _TimeScale = duration / 5f;

        _HardRevive.gameObject.SetActive(true);
        _VideoRevive.gameObject.SetActive(true);

        gameObject.SetActive(true);
        StartCoroutine(CountDown());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void VideoRevive()
    {
        CytarenSdk.ShowVideoAd(ReviveByAd);
    }

    public void ReviveByAd()
    {
        ExecuteRevive();
    }

    public void HardRevive()
    {
        // Cleared before the balance check, so even a failed purchase rules out later revives
        // through Show(float).
        CanRevive = false;
        int hardPrice;
        // Daily race with KIllSwitch.dailyUpdate charges the price passed to Show; otherwise the
        // stage table sets it.
        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
            hardPrice = this.hardPrice;
        }
        else
        {
            hardPrice = InGameTSVManager.instance.ReviveHardCost(StageController.s_currentStageID);
        }

        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= hardPrice)
        {
            ShopManager.instance.DebitBalance(hardPrice, ShopManager.CurrencyType.hard);
            ExecuteRevive();
        }
        else
        {
            // The countdown stands still while this popup is open; one callback keeps it paused,
            // the other resumes it.
            _IsCounterPaused = true;

            _Popup.Show(Translations.Get("gameplay_noTime_revive_noCash"), Translations.Get("button_ok"), () =>
            {
                _IsCounterPaused = true;
            }, () =>
            {
                _IsCounterPaused = false;
            });
        }
    }
    void OnDisable()
    {
        // During an ad the time scale and subscription are left for ReviveAfterWatched to restore.
        if (!watchingVideo)
        {
            Time.timeScale = 1;
            watchingVideo = false;
            AdManager.RewardedVideoClosedEvent -= ReviveAfterWatched;
        }
    }

    private void ReviveAfterWatched(bool result)
    {
        watchingVideo = false;
		AdManager.blockUI = false;
        AdManager.RewardedVideoClosedEvent -= ReviveAfterWatched;

        Time.timeScale = 1;

        // A false result only restores state; no revive follows.
        if (!result)
        {
            return;
        }
        ResultWindow.s_IsAfterVideo = true;

        if (AdManager.Instance.gameCounter >= AdManager.Instance.gameCounterToShowAd)
        {
            AdManager.Instance.gameCounter -= InGameTSVManager.instance.IngameMoveForward;
        }
        ExecuteRevive();
    }

    void ExecuteRevive()
    {
        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
            GameController.instance.gameTime = additionalTime;
        }
        else
        {
            GameController.instance.gameTime = InGameTSVManager.instance.StageReviveTime(StageController.s_currentStageID);
        }

        GameInterface.instance.CloseResultWindow();
        GameInterface.instance.brokenGlass.SetActive(false);

        GameController.instance.gameOver = false;
        // Paused and flagged as resetting until the interface countdown calls ResetCar.
        GameController.instance.isPaused = true;
        GameController.instance.carResetting = true;
        GameController.instance.carCamera.speed = GameController.instance.playerObj.currentSpeed;
        GameController.instance.playerObj.isMoving = true;

        GameInterface.instance.StartCounting(ResetCar);
        // Deactivating the object also stops the CountDown coroutine, so SkipRevive is not
        // reached.
        Hide();
    }

    void ResetCar()
    {
        BayController.s_InBay = false;

        GameController.instance.isPaused = false;
        Multiplayer.pause = false;
        // Called by name, so the string must match a method on the player's component.
        GameController.instance.playerObj.Invoke("RestartCar", 0f);
    }

    void SkipRevive()
    {
		if(AdManager.blockUI)
		{
			return;
		}
        StopCoroutine(CountDown());
        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
            GameController.instance.FinishGame();
        }
        else
        {
            GameInterface.instance.OpenResultWindow();
        }
        Hide();
    }

    IEnumerator CountDown()
    {
        _IsCounterPaused = false;
        float counter = 5;

        while (counter > 0)
        {
            // While paused the loop waits frame by frame without lowering the counter.
            if (_IsCounterPaused)
            {
                yield return null;
                continue;
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }

            // Format "0" rounds, e.g. 4.4 shows 4 and 4.6 shows 5.
            _CounterText.text = counter.ToString("0");

            yield return new WaitForSeconds(_TimeScale * 0.1f);
            counter -= 0.1f;
        }
        SkipRevive();
    }
}
