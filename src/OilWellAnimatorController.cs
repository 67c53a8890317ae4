/*
 * Lets all oil-well animators be paused or resumed together. Each registers its Animator in a
 * shared static list once it has one and GameController exists, and removes it on destroy;
 * PlayAnimations sets every registered speed to 1 or 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OilWellAnimatorController : MonoBehaviour
{
    private void Awake()
    {
        if (this._Animator == null)
        {
            this._Animator = base.GetComponent<Animator>();
        }
    }

    private IEnumerator Start()
    {
        // Waits frame by frame; an object that never gets an Animator never registers.
        while (this._Animator == null || GameController.instance == null)
        {
            yield return null;
        }
        // Contains stops the same Animator being added twice.
        if (!OilWellAnimatorController._Animators.Contains(this._Animator))
        {
            OilWellAnimatorController._Animators.Add(this._Animator);
        }
        yield break;
    }

    private void OnDestroy()
    {
        OilWellAnimatorController._Animators.Remove(this._Animator);
    }

    public static void PlayAnimations(bool state)
    {
        foreach (Animator animator in OilWellAnimatorController._Animators)
        {
            animator.speed = (state ? 1f : 0f);
        }
    }

    [SerializeField]
    private Animator _Animator;

    private static List<Animator> _Animators = new List<Animator>();
}
