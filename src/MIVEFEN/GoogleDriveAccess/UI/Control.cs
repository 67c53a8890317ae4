/*
 * Button handlers for the example scene. Awake creates the AuthManager singleton right away, and
 * Update redraws the auth labels every frame from its token and status. TestLoad logs the rows of
 * the TSV named in the input field, and AuthAction asks AuthManager for authorization.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MIVEFEN.GoogleDriveAccess.UI
{
    /// <summary>
    /// Contains methods attached to buttons on the example scene.
    /// </summary>
    public class Control : MonoBehaviour
    {
        public Text authButtonLabel;
        public Text authStatusLabel;
        public Image authBG;
        public InputField inputField;

        public Control()
        {
        }

        private void Awake()
        {
            // Builds the singleton now instead of on first Instance access.
            AuthManager.Create();
        }

        private void Update()
        {
            RefreshAuth();
        }

        private void RefreshAuth()
        {
            AuthManager auth = AuthManager.Instance;
            // A valid token shows the forced-reauth label and the seconds left before expiry.
            bool isTokenValid = auth.IsTokenValid();
            if (isTokenValid)
            {
                authButtonLabel.text = "Force reauth";
                authStatusLabel.text = auth.Status.ToString() + "\nExpiring in: " + auth.AccessToken.ExpirationSeconds.ToString();
            }
            else
            {
                authButtonLabel.text = "Auth";
                // Only the AuthFailed status adds the failure reason.
                if (auth.Status == AuthManager.AuthStatus.AuthFailed)
                {
                    authStatusLabel.text = auth.Status.ToString() + "\nReason:\n" + auth.AuthFailureReason;
                }
                else
                {
                    authStatusLabel.text = auth.Status.ToString();
                }
            }
        }

        public void TestLoad()
        {
            TSVManager m = TSVManager.Instance;
            // Null for an unknown name or a missing Resources asset, in which case nothing is
            // logged.
            TSVData tsv = m.LoadTSV(inputField.text);
            if (tsv != null)
            {
                string final = string.Empty;
                foreach (TSVData.Row r in tsv)
                {
                    // Each row becomes one "[a, b, c]" line of its values.
                    final += r.DebugValsString() + "\n";
                }
                Debug.Log(final);
            }
        }


        public void AuthAction()
        {
            AuthManager auth = AuthManager.Instance;
            auth.RequestAuth();
        }
    }
}
