/*
 * Handles the main-menu buttons for leaderboards, achievements and a social link. Offline, each
 * button shows a "no internet" popup. When the player is not signed in, the leaderboard and
 * achievement buttons start a sign-in and set a pending flag, which Update checks every frame to
 * open the screen once login succeeds. The social link grants a one-time currency reward when the
 * app resumes.
 */
using UnityEngine;
using MIVEFEN.Ads;

public class MainMenuController : MonoBehaviour
{
    public GameObject twitterButton;
    private bool twitterShowed = false;
    

    void Start()
    {
        // Once the reward has been claimed, the button stays hidden on later starts.
        if (PlayerPrefs.GetInt("twitter", 0) == 1)
                twitterButton.SetActive(false);
    }


    private bool showLeaderBoards = false;
    private bool showAchievments = false;

    // Нажатие кнопки вызова Leaderboards
    void LeaderBoards()
    {
        if (!Connectivity.IsInternetConnected())
        {
            string text = LocalizationManager.GetText("no_internet");
            MenuController.instance.ShowOneButtonPopup(text,
                "BACK",
                MenuController.instance.CloseOneButtonPopup);
            return;
        }
        if (GPSManager.instance.IsLoggedIn())
        {
            GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.OneWay);
        }
        else
        {
            GPSManager.instance.LogIn(false);
            // The flag stays set if the login never completes, so any later successful login opens
            // the leaderboards.
            showLeaderBoards = true;
        }
    }


    // Нажатие кнопки Achievments
    void Achievments()
    {
        if (!Connectivity.IsInternetConnected())
        {
            string text = LocalizationManager.GetText("no_internet");
            MenuController.instance.ShowOneButtonPopup(text,
                "BACK",
                MenuController.instance.CloseOneButtonPopup);
            return;
        }
        if (GPSManager.instance.IsLoggedIn())
        {
            GPSManager.instance.OpenAchievments();
        }
        else
        {
            GPSManager.instance.LogIn(false);
            showAchievments = true;
        }
        
    }

    // Нажатие кнопки Rate
    void Rate()
    {
    }
    
    void OnApplicationPause(bool pauseStatus) {
        
        // Resuming (pauseStatus false) after the link was opened grants 1000 soft currency and
        // updates the shown balance.
        if (pauseStatus == false && twitterShowed) {
            int reward = 1000;
            ShopManager.instance.CreditBalance(reward, ShopManager.CurrencyType.soft);
            MenuController.instance.UpdateMoney();
            
            string text = "CONGRATULATIONS!\nYOU HAVE WON ";
            text += reward.ToString();
            text += " CASH";
            MenuController.instance.ShowOneButtonPopup(text, "BACK", MenuController.instance.CloseOneButtonPopup);
            // Persisted so the reward is given only once across launches.
            PlayerPrefs.SetInt("twitter", 1);
            twitterButton.SetActive(false);
            twitterShowed = false;
        }
    }

    // Нажатие кнопки Twitter
    void Twitter()
    {

        if (!Connectivity.IsInternetConnected())
        {
            string text = LocalizationManager.GetText("no_internet");
            MenuController.instance.ShowOneButtonPopup(text,
                "BACK",
                MenuController.instance.CloseOneButtonPopup);
            return;
        }

        Application.OpenURL("");
        // Leaving the app for the link and returning triggers the reward in OnApplicationPause.
        twitterShowed = true;
    }


    void Update()
    {
        // Opens the requested screen on the first frame the player is signed in, then clears the
        // request.
        if (showLeaderBoards && GPSManager.instance.IsLoggedIn())
        {
            showLeaderBoards = false;
            GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.OneWay);
        }
        if (showAchievments && GPSManager.instance.IsLoggedIn())
        {
            showAchievments = false;
            GPSManager.instance.OpenAchievments();
        }
    }
}
