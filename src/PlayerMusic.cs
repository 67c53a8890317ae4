/*
 * Static query for whether player music is active; it returns false unconditionally.
 */
using UnityEngine;

public class PlayerMusic : MonoBehaviour
{

	public static bool IsMusicActive () {
		return false;
	}

}
