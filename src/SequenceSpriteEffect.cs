/*
 * Plays the Animator state named animName each time this GameObject becomes active; StartEmit
 * starts a ParticleSystem on the same object.
 */
using UnityEngine;

class SequenceSpriteEffect : MonoBehaviour
{
	public Animator animator;
	public string animName;

    private void OnEnable()
    {
        if (animator != null && animator.runtimeAnimatorController != null)
        {
            animator.Play(animName);
        }
    }

    private void OnDestroy()
    {
        animator = null;
    }

    void StartEmit()
    {
        ParticleSystem particalSystem = gameObject.GetComponent<ParticleSystem>();
        if (particalSystem != null)
        {
            particalSystem.Play();
        }
    }

	public void OnSequenceEnd()
	{
    }
}
