using System;
using System.Collections;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
    /// <summary>
    /// Handles URL requests.
    /// Basic GET requests via UnityEngine.WWW.
    /// </summary>
    public class Request : MonoBehaviour
    {
        public int id;

        protected Coroutine getCoroutine;
        protected UniversalCoroutine getCoro;

        private static bool logsEnabled = false;

        /// <summary>
        /// GET request.
        /// 
        /// Initiates Coroutine for GET if its not already active.
        /// </summary>
        public void Get(string url, Action<string> OnComplete, Action<string> OnFailure, Action<float> OnProgressChange = null)
        {
            if(getCoroutine != null) Stop();
            
            getCoro = UniversalCoroutine.Start(this, GetCoro(url, OnComplete, OnFailure, OnProgressChange), null);
        }

        protected virtual WWW GetWWW(string url)
        { return new WWW(url); }

        /// <summary>
        /// GET request Coroutine.
        /// Modified for multithreading
        ///     actions and delegates are needed to do callbacks;
        ///     error param is to handle failure, null for no failure.
        /// </summary>
        protected virtual IEnumerator GetCoro(string url, Action<string> OnComplete, Action<string> OnFailure, Action<float> OnProgressChange)
        {
            WWW www = GetWWW(url);
            while (!www.isDone)
            {
                if (OnProgressChange != null)
                    OnProgressChange.Invoke(www.progress);

                yield return null;
            }

            if (OnProgressChange != null)
                OnProgressChange.Invoke(1);

            if (!string.IsNullOrEmpty(www.error))
            {
                // error
                if (OnFailure != null)
                    OnFailure.Invoke(www.error);
                Finish();
            }
            else
            {
                //success
                if (OnComplete != null)
                    OnComplete.Invoke(www.text);
                Finish();
            }
            www.Dispose();
        }

        /// <summary>
        /// Force finish request and remove references.
        /// </summary>
        protected virtual void Finish()
        {
            if (getCoro != null)
            {
                getCoro.Finish();
                getCoro = null;
            }
        }

        /// <summary>
        /// Force abort request.
        /// </summary>
        protected virtual void Stop()
        {
            if (getCoro != null)
            {
                getCoro.Stop();
                getCoro = null;
            }
        }

        private static string GetTag()
        { return "[Request] "; }
    }
}
