using UnityEngine;

/// <summary>
/// The popup shown after a watched video reward; Claim closes it.
/// </summary>
public class VideoClaimPopup : MonoBehaviour
{
    public void Claim()
    {
        gameObject.SetActive(false);
    }
}
