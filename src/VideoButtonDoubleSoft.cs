/*
 * Init arms the button with a callback. A touch while a rewarded video is cached listens for the
 * close event and shows the video; a watched close swaps the visuals and runs the callback once.
 */
using System;
using UnityEngine;

/// <summary>
/// The daily race summary's button that doubles the earned cash after a rewarded video.
/// </summary>
public class VideoButtonDoubleSoft : Touchable
{
    public GameObject canWatchVideo;

    public GameObject videoWatched;

    private Action onWatched;

    public void Init(Action onWatched)
    {
        this.onWatched = onWatched;
        canWatchVideo.SetActive(true);
        videoWatched.SetActive(false);
    }

    public override void OnTouchUp()
    {
        if (onWatched == null || !AdManager.Instance.IsRewardedVideoCached())
            return;

        AdManager.RewardedVideoClosedEvent += VideoClosed;
        AdManager.Instance.TryShowRewardedVideo();
    }

    private void VideoClosed(bool watched)
    {
        // Unsubscribed first, so later closes started elsewhere don't reach this button.
        AdManager.RewardedVideoClosedEvent -= VideoClosed;
        if (!watched)
            return;

        canWatchVideo.SetActive(false);
        videoWatched.SetActive(true);
        Action action = onWatched;
        // Cleared before the call, so the reward runs once; touches do nothing until Init is
        // called again.
        onWatched = null;
        action();
    }
}
