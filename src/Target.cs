/*
 * Switches the Animator on this object between four target animations by number and sets their
 * playback speed; thisAnimator is read in Start, so both calls need Start to have run.
 */
using UnityEngine;
using DG.Tweening;

public class Target : MonoBehaviour
{

    Animator thisAnimator;

    void Start()
    {
        thisAnimator = GetComponent<Animator>();
    }

    public void SetTargetMode(int mode_id)
    {
        // Ids other than 1 to 4 leave the current animation playing.
        switch (mode_id)
        {
            case 1: thisAnimator.Play("target_1"); break;
            case 2: thisAnimator.Play("target_2"); break;
            case 3: thisAnimator.Play("target_3"); break;
            case 4: thisAnimator.Play("target_4"); break;
        }
    }

    public void SetTargetSpeed(float newSpeed)
    {
        thisAnimator.speed = newSpeed;
    }
}
