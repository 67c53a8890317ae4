/*
 * Switches the SpriteRenderer between two serialized sprites, assigning only when the current
 * sprite differs, so repeated calls change nothing.
 */
using UnityEngine;

public class SpritesTimer : MonoBehaviour {

    [SerializeField]
    private Sprite red; [SerializeField]
    private Sprite green;

    public void ChangeToRed()
    {
        if(GetComponent<SpriteRenderer>().sprite != red)
        GetComponent<SpriteRenderer>().sprite = red;
    }

    public void ChangeToGreen()
    {
        if (GetComponent<SpriteRenderer>().sprite != green)
            GetComponent<SpriteRenderer>().sprite = green;
    }
}
