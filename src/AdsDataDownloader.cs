/*
 * Downloads a remote JSON object of strings once at startup, sets the static entryFirst flag from
 * its first_session_entry value, then sets dataLoaded and destroys its own object.
 * DontDestroyOnLoad keeps the object alive across scene loads while the coroutine runs. dataLoaded
 * becomes true after success, error or timeout alike, so code that polls it stops waiting in every
 * case.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MIVEFEN.LitJson;

public class AdsDataDownloader : MonoBehaviour {
    private static AdsDataDownloader instance;
    
    public static bool dataLoaded = false;
    public static bool entryFirst = false;

    // Use this for initialization
    private void Awake() {
        DontDestroyOnLoad(gameObject);
        RequestDataStatus();

    }

    private void RequestDataStatus() {
        StartCoroutine(GetAIServerStatus());
    }

    IEnumerator GetAIServerStatus() {
        string url = "https://raw.githubusercontent.com/fentenix/data/master/az.txt";
        WWW www = new WWW(url);

        float timer = 0.0f;
        float timeOut = 5.0f;
        bool failed = false;

        while (!www.isDone) {
            // The timeout adds up frame deltas to about five seconds, and a request that times out
            // is disposed without its body being read.
            if (timer > timeOut) {
                failed = true;
                break;
            }

            timer += Time.deltaTime;

            yield return null;
        }

        string adKey = "first_session_entry";

        if (!string.IsNullOrEmpty(www.error) || failed) {
            www.Dispose();
        } else {
            try {
                Dictionary<string, string> d = JsonMapper.ToObject<Dictionary<string, string>>(www.text);
                if (d.ContainsKey(adKey)) {
                    // Only the exact string "true" sets the flag; any other value clears it.
                    if (d[adKey].Equals("true")) {
                        entryFirst = true;
                    } else {
                        entryFirst = false;
                    }
                }
            } catch {
                // A body that is not a flat object of strings keeps entryFirst unchanged.
            }
            www.Dispose();
        }

        dataLoaded = true;
        Destroy(this.gameObject);
    }
}
