/*
 * Fetches a JSON feature-flag config, stores each flag in PlayerPrefs as a small integer code, and
 * then copies the stored codes into public static fields that other code reads. DownloadConfig is
 * a coroutine that polls the request, writes PlayerPrefs only from a complete response containing
 * all four keys, and then calls LoadConfig. LoadConfig also runs when there is no connection or
 * the download fails, so values saved on an earlier run still apply. The flags use the code 2 for
 * true and 1 for false, and a missing code (0) leaves the field's default.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.LitJson;

public class KIllSwitch
{
    /// <summary>
    /// These flags start true and change only when LoadConfig finds a stored code of 1 or 2.
    /// </summary>
    public static bool multiplayer = true;
    public static bool dailyUpdate = true;
    public static bool freeBike = true;

    static string multiplayerKey = "multiplayerAvailable";
    static string dailyUpdateKey = "dailyUpdate";
    static string freeBikeKey = "freeBike";
    static string starterGiftKey = "starterGift";
    /// <summary>
    /// Stays 0 until LoadConfig reads a stored code of 0, 1 or 2.
    /// </summary>
    public static int starterGift;

    const bool multiplayerAvailableDefault = true;

    const string configUrl = "";
    const int timeOut = 5;

    public static IEnumerator DownloadConfig()
    {
        if (Connectivity.IsInternetConnected())
        {
            float timer = 0.0f;
            WWW www = new WWW(configUrl);

            // The wait ends on whichever comes first: the timer passes timeOut, the request
            // reports an error, or it finishes. The timer adds each frame's Time.deltaTime, so
            // timeOut is counted in seconds of frame time.
            while (timer < timeOut && www.error == null && !www.isDone)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            // On timeout isDone is still false, so nothing is written and LoadConfig falls back to
            // the previously stored codes.
            if(www.error == null && www.isDone)
            {
                Dictionary<string, string> dictionary = JsonMapper.ToObject<Dictionary<string, string>>(www.text);

                // Nothing is written unless all four keys are present. A partial response leaves
                // every stored code unchanged.
                if(dictionary.ContainsKey(multiplayerKey) && dictionary.ContainsKey(dailyUpdateKey) && dictionary.ContainsKey(freeBikeKey) && dictionary.ContainsKey(starterGiftKey))
                {
                    // Only the exact strings "true" and "false" are recognized. Any other value
                    // leaves the previous stored code in place.
                    if(dictionary[multiplayerKey].Equals("true"))
                    {
                        PlayerPrefs.SetInt("multiplayerAvailableServer", 2);
                    }
                    else if(dictionary[multiplayerKey].Equals("false"))
                    {
                        PlayerPrefs.SetInt("multiplayerAvailableServer", 1);
                    }

                    if(dictionary[dailyUpdateKey].Equals("true"))
                    {
                        PlayerPrefs.SetInt("kill_switch" + dailyUpdateKey, 2);
                    }
                    else if(dictionary[dailyUpdateKey].Equals("false"))
                    {
                        PlayerPrefs.SetInt("kill_switch" + dailyUpdateKey, 1);
                    }

                    if(dictionary[freeBikeKey].Equals("true"))
                    {
                        PlayerPrefs.SetInt("kill_switch" + freeBikeKey, 2);
                    }
                    else if(dictionary[freeBikeKey].Equals("false"))
                    {
                        PlayerPrefs.SetInt("kill_switch" + freeBikeKey, 1);
                    }

                    // The starter gift is stored as its own number. Any value other than "0", "1"
                    // or "2" is ignored.
                    if(dictionary[starterGiftKey].Equals("0"))
                    {
                        PlayerPrefs.SetInt("kill_switch" + starterGiftKey, 0);
                    }
                    else if(dictionary[starterGiftKey].Equals("1"))
                    {
                        PlayerPrefs.SetInt("kill_switch" + starterGiftKey, 1);
                    }
                    else if(dictionary[starterGiftKey].Equals("2"))
                    {
                        PlayerPrefs.SetInt("kill_switch" + starterGiftKey, 2);
                    }
                }
            }
            www.Dispose();
        }

        // Runs whether or not a download happened, so each call of the coroutine ends with the
        // static fields matching PlayerPrefs.
        LoadConfig();

        yield return null;
    }

    /// <summary>
    /// Translates stored codes back into the static fields. For the boolean flags, 1 gives false, 2
    /// gives true, and 0 or any other code leaves the field's current value.
    /// </summary>
    public static void LoadConfig()
    {
        switch(PlayerPrefs.GetInt("multiplayerAvailableServer", 0))
        {
            case 1:
            multiplayer = false;
            break;

            case 2:
            multiplayer = true;
            break;
        }

        switch(PlayerPrefs.GetInt("kill_switch" + dailyUpdateKey, 0))
        {
            case 1:
            dailyUpdate = false;
            break;

            case 2:
            dailyUpdate = true;
            break;
        }

        switch(PlayerPrefs.GetInt("kill_switch" + freeBikeKey, 0))
        {
            case 1:
            freeBike = false;
            break;

            case 2:
            freeBike = true;
            break;
        }

        // Unlike the boolean flags, a stored 0 here actively resets starterGift to 0.
        switch(PlayerPrefs.GetInt("kill_switch" + starterGiftKey, 0))
        {
            case 0:
            starterGift = 0;
            break;

            case 1:
            starterGift = 1;
            break;

            case 2:
            starterGift = 2;
            break;
        }
    }

    public static bool multiplayerAvailable()
    {
        return multiplayer;
    }
}
