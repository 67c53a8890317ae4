using System;
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
    /// <summary>
    /// This class handles request counting and starting problems.
    /// Starts and decides what type of request will be used.
    ///
    /// MonoSingleton allows SetParent method and instantion mechanism.
    /// </summary>
    public class Requester : MonoSingleton<Requester>
    {
        public int ActiveRequestCount
        { get { return activeRequests.Count; } }

        [SerializeField] private uint lastId = 0;
        [SerializeField] private List<Request> activeRequests = new List<Request>();

        #region Requests

        #region Public general request functions

        /// <summary>
        /// Starts Request and adds it to the active ones.
        /// Instantiates new GameObject and attaches Request component to it.
        /// That object becomes a child of this GameObject object.
        ///
        /// Standard &lt;Request&gt; which we can't accidentally use.
        /// </summary>
        public void StartRequest(string url, Action<string> OnComplete, Action<string> OnFailure, Action<float> OnProgressChange = null)
        { StartRequest<Request>(url, OnComplete, OnFailure, OnProgressChange); }

        /// <summary>
        /// Starts Request and adds it to the active ones.
        /// Instantiates new GameObject and attaches &lt;ReqType&gt; component to it, therefore ReqType incapsulation rules
        /// apply. That object becomes a child of this GameObject object.
        /// 
        /// &lt;ReqType&gt; must derive from Request.
        /// </summary>
        public void StartRequest<T>(string url, Action<string> OnComplete, Action<string> OnFailure, Action<float> OnProgressChange = null) where T : Request
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (OnFailure != null)
                    OnFailure.Invoke("No net");
                return;
            }

            // Create GameObject with component, which will start the Coroutine and use its MonoBehaviour capabilities to handle it
            GameObject requestObject = new GameObject(typeof(T).ToString() + lastId.ToString());
            requestObject.transform.parent = transform;
            lastId++;
            Request request = requestObject.AddComponent<T>();
            requestObject.hideFlags = HideFlags.DontSave;
            activeRequests.Add(request);

            // Actually do the request and get response
            // Response is handled in action methods
            request.Get(url,
                result => OnRequestCompleted(request, OnComplete, result),
                error => OnRequestFailed(request, OnFailure, error),
                OnProgressChange);
        }

        #endregion

        #region Callbacks and misc

        /// <summary>
        /// Called when Request successfully receives response from the server.
        /// </summary>
        private void OnRequestCompleted(Request request, Action<string> OnComplete, string result)
        {
            RemoveRequest(request);

            if (OnComplete != null)
                OnComplete.Invoke(result);
        }

        /// <summary>
        /// Called when unable to do request
        ///     or no reply was received
        ///     or response received with error.
        /// </summary>
        private void OnRequestFailed(Request request, Action<string> OnFailure, string error)
        {
            RemoveRequest(request);

            if (OnFailure != null)
                OnFailure.Invoke(error);
        }

        /// <summary>
        /// Removes completed or failed request from the list of active ones.
        /// Also destroys GameObject for that request.
        /// </summary>
        private void RemoveRequest(Request request)
        {
            activeRequests.Remove(request);
            Destroy(request.gameObject);
        }

        #endregion

        #endregion
    }
}
