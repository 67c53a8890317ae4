/*
 * Fetches text with a Unity WWW request by running a polling coroutine on a new GameObject.
 * GetText reports "No internet" at once when the network is unreachable. Otherwise it creates a
 * persistent object, adds this component and starts the coroutine. The coroutine calls exactly one
 * callback, disposes the request, and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MIVEFEN.Rater.Controller
{
    public class DownloadManager : MonoBehaviour
    {
        private static string Tag = "[DownloadManager] ";

        public static void GetText(WWW request, System.Action<string> onSuccess, System.Action<string> onFailure)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                onFailure("No internet");
                return;
            }

            var go = new GameObject("DownloadManagerInstance");
            // Keeps the host object across scene loads so a scene change does not stop the
            // coroutine.
            DontDestroyOnLoad(go);

            var dm = go.AddComponent<DownloadManager>();
            dm.StartCoroutine(dm.GetTextFromUrl(request, onSuccess, onFailure));
        }

        IEnumerator GetTextFromUrl(WWW request, System.Action<string> onSuccess, System.Action<string> onFailure)
        {
            // Waits one frame before the timeout budget starts.
            yield return null;

            // Five-second budget measured with realtimeSinceStartup and checked about every 0.1
            // seconds.
            var waitTime = 5F;
            var lastTime = Time.realtimeSinceStartup;
            try {
                while (!request.isDone && waitTime >= 0)
                {
                    waitTime -= (Time.realtimeSinceStartup - lastTime);
                    lastTime = Time.realtimeSinceStartup;
                    yield return new WaitForSeconds(0.1f);
                }

                // An exhausted budget reports a timeout even if the request finished during the
                // final wait.
                if (waitTime < 0)
                {
                    Error("TimeOutError");
                    onFailure("Timed out");
                }
                else if (string.IsNullOrEmpty(request.error))
                {
                    onSuccess(request.text);
                }
                else
                {
                    Error(request.error);
                    onFailure(request.error);
                }
            } finally {
                // The request is disposed in the finally block even when a callback throws.
                if (request != null)
                    request.Dispose();
            }

            Destroy(gameObject);
        }

        private void Error(string msg)
        {
        }
    }
}
