/*
 * Shows the starter-pack offer box while a pack is available: a countdown to the pack's hide date,
 * and every 15 seconds, first after 5, a bob followed by a wobble. Start records the rest position
 * the bob swings around, and OnDisable stops both timers.
 */
using System;
using System.Collections;
using UnityEngine;

public class OfferBox : MonoBehaviour
{
    private void Start()
    {
        this._StartPos = this._Container.transform.localPosition;
    }

    private void OnEnable()
    {
        // With no pack the box is hidden and neither timer starts.
        if (StarterPack.CurrentPack == null)
        {
            this._Container.SetActive(false);
            return;
        }
        this._Container.SetActive(true);
        base.InvokeRepeating("Shake", 5f, 15f);
        // Started by name so OnDisable's StopCoroutine("CountDown") can stop it.
        base.StartCoroutine("CountDown");
    }

    private void OnDisable()
    {
        base.StopCoroutine("CountDown");
        base.CancelInvoke("Shake");
    }

    public void Shake()
    {
        if (base.gameObject.activeSelf)
        {
            base.StartCoroutine(this.MoveAndShake());
        }
    }

    private IEnumerator MoveAndShake()
    {
        // The bob is awaited so the wobble starts only after it; the wobble itself is not awaited.
        yield return base.StartCoroutine(this.Move(this._Container.transform, 5f, 0.5f));
        base.StartCoroutine(this.Shaking(this._Container.transform, 3f, 1f));
        yield break;
    }

    private IEnumerator Move(Transform trans, float delta, float time = 1f)
    {
        Vector3 currPos = this._StartPos;
        float step = 0f;
        // step runs one sine cycle, 0 to 2π, over time seconds: with delta 5 and time 0.5 the box
        // rises 5 units, drops 5 below rest and returns in half a second.
        while (step < 6.2831855f)
        {
            step += 6.2831855f / time * Time.deltaTime;
            currPos.y = this._StartPos.y + Mathf.Sin(step) * delta;
            trans.localPosition = currPos;
            yield return null;
        }
        yield break;
    }

    private IEnumerator Shaking(Transform trans, float angle = 3f, float time = 1f)
    {
        Quaternion currentRotation = trans.localRotation;
        Vector3 currentAng = currentRotation.eulerAngles;
        float step = 0f;
        while (step < 6.2831855f)
        {
            step += 6.2831855f / time * Time.deltaTime;
            // Only z swings, up to angle degrees each way over one cycle; x and y keep their
            // starting values.
            currentAng.z = Mathf.Sin(step) * angle;
            currentRotation.eulerAngles = currentAng;
            trans.localRotation = currentRotation;
            yield return null;
        }
        yield break;
    }

    private IEnumerator CountDown()
    {
        for (; ; )
        {
            TimeSpan timeSpan = InGameTSVManager.StarterPack.HideDate - DateTime.Now;
            yield return new WaitForEndOfFrame();
            // Hours are not wrapped into days: 1 day 2 h 5 min 9 s shows "26:05:09".
            this._Timer.text = string.Format("{0:0}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
            yield return new WaitForSeconds(0.3f);
        }
    }

    [SerializeField]
    private TextMesh _Timer;

    [SerializeField]
    private GameObject _Container;

    private Vector3 _StartPos;
}
