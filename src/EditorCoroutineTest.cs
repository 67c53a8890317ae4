/*
 * OnGUI buttons start CoroTest through UniversalCoroutine and stop it; Stop appears only while a
 * handle is held. CoroTest runs ten rounds, each a one-second real-time wait followed by
 * WaitForSeconds(1).
 */
using UnityEngine;
using System.Collections;

public class EditorCoroutineTest : MonoBehaviour
{
	private UniversalCoroutine coro;
	
	
	void OnGUI()
	{
		if (GUILayout.Button("Start"))
		{
			coro = UniversalCoroutine.Start(this, CoroTest());
		}
		if (coro != null && GUILayout.Button("Stop"))
		{
			coro.Stop();
			coro = null;
		}
	}
	
	public static IEnumerator CoroTest()
	{
		for (int i = 0; i < 10; ++i)
		{
			float start = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup < start + 1f)
			{
				yield return null;
			}
			yield return new WaitForSeconds(1f);
		}
	}
}
