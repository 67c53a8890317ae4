/*
 * Draws a stage pin's stars, lock and selection outline, and stores star results in PlayerPrefs.
 * Under the "stage" key, -1 or a missing key means locked, 0 means unlocked with no stars, and a
 * positive value is the best star count.
 */
using UnityEngine;

public class StarsController : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer[] _Stars;
    [SerializeField]
    GameObject _Lock;
    [SerializeField]
    Sprite _InactiveSprite;
    [SerializeField]
    Sprite _ActiveSprite;

    [SerializeField]
    SpriteRenderer _BG;
    [SerializeField]
    Sprite _LockedBGSprite;
    [SerializeField]
    Sprite _UnlockedBGSprite;
    [SerializeField]
    Sprite _LockedOutlineSprite;
    [SerializeField]
    Sprite _UnlockedOutlineSprite;

    [SerializeField]
    GameObject _Outline;
    [SerializeField]
    GameObject _OutlineSelected;

    public bool Available = true;

    /// <summary>
    /// Nothing is drawn for a stage ID above the stage count or for more stars than there are
    /// renderers. Active sprites fill the first starsCount slots and inactive sprites fill the
    /// rest.
    /// </summary>
    public void ShowStars(int stageID, int starsCount)
    {
        if (stageID > InGameTSVManager.instance.StagesCount)
        {
            return;
        }
        if (starsCount > _Stars.Length)
        {
            return;
        }
        if (_Lock == null)
        {
            if (SetLock(starsCount))
            {
                this.Available = false;
                return;
            }
            this.Available = true;
        }
        for (int i = starsCount; i < _Stars.Length; i++)
        {
            _Stars[i].sprite = _InactiveSprite;
        }
        for (int i = 0; i < starsCount; i++)
        {
            _Stars[i].sprite = _ActiveSprite;
        }
    }

    private void SetStarsDebug()
    {
        int lastStageStars = PlayerPrefs.GetInt("stage" + 58, -1);
        if (lastStageStars >= 0)
            return;
        for (int i = 0; i < 59; i++)
        {
            PlayerPrefs.SetInt("stage" + i, 1);
        }
    }

    public int GetStars(int stageID)
    {
        return PlayerPrefs.GetInt("stage" + stageID, -1);
    }

    /// <summary>
    /// Only the best result is kept. Any positive result also unlocks the next stage at 0 stars,
    /// and because of the maximum this never lowers a value already stored there. For example, two
    /// stars on stage 4 store max(old, 2), make stage 5 at least 0 and raise storyProgress to at
    /// least 5.
    /// </summary>
    public void SetStars(int stageID, int starsCount)
    {
        PlayerPrefs.SetInt("stage" + stageID, Mathf.Max(GetStars(stageID), starsCount));

        PlayerPrefs.SetInt("version1.10helper" + stageID, Mathf.Max(GetStars(stageID), starsCount));

        if (starsCount > 0)
        {
            SetStars(stageID+1, 0);
            PlayerPrefs.SetInt("storyProgress", Mathf.Max(PlayerPrefs.GetInt("storyProgress", 0), stageID + 1));
        }
    }

    /// <summary>
    /// A negative count counts as locked: the star renderers are hidden and the locked background
    /// is used.
    /// </summary>
    private bool SetLock(int starsCount)
    {
        bool locked = starsCount < 0;
        foreach (SpriteRenderer s in _Stars)
        {
            s.gameObject.SetActive(!locked);
        }
        if (locked)
        {
            _BG.sprite = _LockedBGSprite;
        }
        else
        {
            _BG.sprite = _UnlockedBGSprite;
        }
        return locked;
    }

    /// <summary>
    /// The plain outline and the selected outline are always in opposite states.
    /// </summary>
    public void PinSelected(bool selected = true)
    {
        _Outline.gameObject.SetActive(!selected);
        _OutlineSelected.gameObject.SetActive(selected);
    }
}
