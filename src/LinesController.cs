/*
 * Spaces the lane line transforms along local z by the scene's line width. When an online session
 * exists, it also passes the width to the multiplayer settings.
 */
using UnityEngine;

public class LinesController : MonoBehaviour
{
    [SerializeField] Transform[] _Lines;
    float _LineWidth;
    Vector3 _Position = Vector3.zero;

    void Start()
    {
        _LineWidth = InGameTSVManager.instance.LineWidth((int)Global.sceneType);
        if(Multiplayer.online != null)
        {
            Multiplayer.PinSettings.setlineWidth(_LineWidth);
        }

        for(int i = 0; i < _Lines.Length; ++i)
        {
            _Position          = _Lines[i].localPosition;
            // Index 2 sits at z 0. For a width w, index 0 is at -2w and index 4 at +2w, with the
            // other axes kept.
            _Position.z        = (i - 2) * _LineWidth;
            _Lines[i].localPosition = _Position;
        }
    }
}
