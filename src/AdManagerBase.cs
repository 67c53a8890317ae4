using System;
using MIVEFEN.GoogleDriveAccess;

namespace MIVEFEN.Ads
{
    /// <summary>
    /// Base of the game's ad manager: a singleton over the ad network SDK (CytarenSdk).
    /// Once the loader has finished it keeps a rewarded video cached, shows it on request and
    /// reports how it closed; interstitial closes are passed on.
    /// </summary>
    public class AdManagerBase<T> : MonoSingleton<T> where T : AdManagerBase<T>
    {
        public static event Action InterstitialClosedEvent;

        /// <summary>
        /// Raised when a rewarded video closes; true if it was watched to the end.
        /// </summary>
        public static event Action<bool> RewardedVideoClosedEvent;

        public static event Action RewardedVideoLoadedEvent;

        protected override void Init()
        {
            CytarenSdk.Instance.InterstitialClosed += OnInterstitialClosed;
            CytarenSdk.Instance.RewardedVideoLoaded += OnRewardedVideoLoaded;
            CytarenSdk.Instance.RewardedVideoClosed += OnRewardedVideoClosed;
        }

        /// <summary>
        /// The loader is done: ads may load from now on.
        /// </summary>
        public void MarkLoaderFinished()
        {
            StartCoroutine(CytarenSdk.Instance.CacheRewardedVideo());
        }

        public bool IsRewardedVideoCached()
        {
            return CytarenSdk.Instance.IsRewardedVideoCached;
        }

        public bool TryShowRewardedVideo()
        {
            return CytarenSdk.Instance.ShowRewardedVideo();
        }

        private void OnInterstitialClosed()
        {
            if (InterstitialClosedEvent != null)
            {
                InterstitialClosedEvent();
            }
        }

        private void OnRewardedVideoLoaded()
        {
            if (RewardedVideoLoadedEvent != null)
            {
                RewardedVideoLoadedEvent();
            }
        }

        private void OnRewardedVideoClosed(bool watched)
        {
            if (RewardedVideoClosedEvent != null)
            {
                RewardedVideoClosedEvent(watched);
            }
            // The next video starts loading once this one is over.
            StartCoroutine(CytarenSdk.Instance.CacheRewardedVideo());
        }

        protected override void OnDestroyInternal()
        {
            base.OnDestroyInternal();
            CytarenSdk.Instance.InterstitialClosed -= OnInterstitialClosed;
            CytarenSdk.Instance.RewardedVideoLoaded -= OnRewardedVideoLoaded;
            CytarenSdk.Instance.RewardedVideoClosed -= OnRewardedVideoClosed;
        }
    }
}
