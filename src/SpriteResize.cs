/*
 * Holds an inspector size value; Start has an empty body.
 */
using UnityEngine;

public class SpriteResize : MonoBehaviour
{
    public float size;

    void Start () {
		
	}
}
