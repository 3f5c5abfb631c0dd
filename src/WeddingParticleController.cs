/*
 * Keeps a static handle to the live particle effect. Init fixes its scale, world position and a
 * sortingOrder of 8 on both systems, and SetClose stops emission and destroys the object 10 s
 * later.
 */
using UnityEngine;

public class WeddingParticleController : MonoBehaviour
{
    public ParticleSystem particle1;
    public ParticleSystem particle2;

    public static WeddingParticleController inst;

    private void Awake()
    {
        inst = this;
    }

    private void OnDestroy()
    {
        inst = null;
    }

    public void Init()
    {
        transform.localScale = Vector3.one;
        transform.position = new Vector3(-8.89f, 2.51f, 0);
        particle1.GetComponent<Renderer>().sortingOrder = 8;
        particle2.GetComponent<Renderer>().sortingOrder = 8;
    }

    public void SetClose()
    {
        particle1.enableEmission = false;
        particle2.enableEmission = false;
        CommonController.Invoke(() => { Utility.Destroy(gameObject); }, 10f, this);
    }
}
