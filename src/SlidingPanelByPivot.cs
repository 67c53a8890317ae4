/*
 * Shows or hides a UI panel by moving its RectTransform pivot between two set values. The move is
 * either instant or an iTween value tween that calls MovePivot on each update.
 */
using UnityEngine;

public class SlidingPanelByPivot : MonoBehaviour {

    

    [SerializeField]
    private Vector2 _pivotWhenShown;
    [SerializeField]
    private Vector2 _pivotWhenHidden;
    [SerializeField]
    private float _animationTime = 1f;
    [SerializeField]
    private iTween.EaseType _easeType;
    [SerializeField]
    private bool _shownAtStart;
    private RectTransform _myTransform;

    public Vector2 Pivot
    {
        set
        {
            if (!_myTransform) _myTransform = GetComponent<RectTransform>();
            _myTransform.pivot = value;
        }
    }

    void Awake()
    {
        // The instant slide here also caches _myTransform, which the animated path reads as its
        // start pivot.
        if (_shownAtStart) Slide(true, true); else Slide(false, true);
    }

    public void Slide(bool show, bool instant = false)
    {
        // Cancels any running tween so two slides don't fight.
        iTween.Stop(gameObject);

        Vector2 endPos = show ? _pivotWhenShown : _pivotWhenHidden;

        if (instant)
        {
            Pivot = endPos;
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", _myTransform.pivot,
                                            "to", endPos, "time", _animationTime,
                                            "onupdatetarget", gameObject, "onupdate", "MovePivot", "easetype",_easeType));
        }
    }

    /// <summary>
    /// iTween calls this by name through the onupdate string, so renaming it breaks the animation.
    /// </summary>
    void MovePivot(Vector2 inBetweenPos)
    {
        Pivot = inBetweenPos;
    }
}
