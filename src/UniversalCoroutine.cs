/*
 * Wraps a routine so it runs on an anchor MonoBehaviour and reports completion. Start launches a
 * proxy coroutine that waits on the routine's own coroutine; then Finish invokes the optional
 * callback and stops both.
 */
using System.Collections;
using UnityEngine;

public class UniversalCoroutine
{
    readonly IEnumerator routine;
    private MonoBehaviour anchorBehaviour;
    private Coroutine coro;
    private System.Action finishAction;

    private UniversalCoroutine(MonoBehaviour anchorBehaviour, IEnumerator _routine, System.Action finishAction)
    {
        routine = _routine;
        this.anchorBehaviour = anchorBehaviour;
        this.finishAction = finishAction;
    }

    public static UniversalCoroutine Start(MonoBehaviour anchorBehaviour, IEnumerator _routine, System.Action finishAction = null)
    {
        UniversalCoroutine coro = new UniversalCoroutine(anchorBehaviour, _routine, finishAction);
        coro.Start();
        return coro;
    }

    void Start()
    {
        coro = anchorBehaviour.StartCoroutine(GetProxyRoutine());
    }

    IEnumerator GetProxyRoutine()
    {
        yield return anchorBehaviour.StartCoroutine(routine);
        Finish();
    }

    public void Stop()
    {
        // A destroyed anchor tests false, so Stop then does nothing.
        if (coro!= null && anchorBehaviour)
        {
            anchorBehaviour.StopCoroutine(coro);
            anchorBehaviour.StopCoroutine(routine);
        }
    }

    public void Finish()
    {
        if (finishAction!= null)
            finishAction();
        Stop();
    }

    void EditorUpdate()
    {
        if (!routine.MoveNext())
        {
            Finish();
        }
    }

    /// <summary>
    /// Counts unscaled real time, so it keeps running while Time.timeScale is 0; example: 2 seconds
    /// started at 10.0 ends on the first frame at or after 12.0.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

}
