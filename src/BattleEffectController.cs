/*
 * Places and animates one battle effect at a source transform plus an offset. Play names the
 * effect, shifts child sprite sorting, places it and starts the animator state named after the
 * effect type. While following, Update keeps the effect on its source.
 */
using UnityEngine;

public class BattleEffectController : MonoBehaviour
{
    public ParticleSystem ps;
    public Transform transformSource;
    public Animator animator;
    public EffectType type;

    private Vector3 offset;
    private bool ifFollow;

    public void Play(EffectType anima, Transform source, Vector3 offset, bool ifFollow = true,int order = 0)
    {
        name = anima.ToString();
        type = anima;
        if (order != 0)
        {
            // The order is added to each child's current sortingOrder, not assigned.
            SpriteRenderer[] arrRenderer = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in arrRenderer)
            {
                sr.sortingOrder += order;
            }
        }
        this.offset = offset;
        this.ifFollow = ifFollow;
        transformSource = source;
        transform.position = transformSource.position + offset;
        animator.Play(anima.ToString());
    }

    private void Update()
    {
        if (ifFollow)
        {
            if (transformSource != null)
            {
                transform.position = transformSource.position + offset;
            }
            else
            {
                // A destroyed source compares equal to null in Unity, so a following effect dies
                // with its source.
                Destroy(this.gameObject);
            }
        }
    }

    private void StartEmit()
    {
        ps.Play();
    }

    public void OnSequenceEnd()
    {
        Destroy(this.gameObject);
    }
}
