/*
 * Keeps its GameObject alive across scene loads; Update does nothing.
 */
using UnityEngine;

public class TestScreenSizeLog : MonoBehaviour
{
	void Start ()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Update ()
	{
	}
}
