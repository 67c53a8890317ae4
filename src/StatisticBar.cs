using UnityEngine;

/// <summary>
/// A garage stats bar (0..1) with its progress sub-bars ("jin du tiao") indexed by stat.
/// </summary>
public class StatisticBar : ProgressBarController
{
    public ProgressBarController[] jinDuTiao;

    public void SetValue(float value)
    {
        SetProgress(Mathf.Clamp01(value));
    }

    public void SetSubBarProgress(int index, float percent)
    {
        jinDuTiao[index].SetProgress(Mathf.Clamp01(percent));
    }
}
