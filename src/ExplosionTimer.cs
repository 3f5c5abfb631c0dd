using UnityEngine;
using GF;

public class ExplosionTimer : MonoBehaviour
{
    void Start()
    {
        // Destroys the object 5 s (scaled time) after it becomes active.
        Destroy(this.gameObject, 5f);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
