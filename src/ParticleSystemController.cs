/*
 * Destroys a particle effect after DestoryTime seconds of real time. When ingoreTimeScale is set,
 * it also steps the particles by hand so they play with time scaled to zero. Awake shifts the
 * sorting order of every particle renderer below it by addOrder.
 */
using UnityEngine;
using GF;

public class ParticleSystemController : MonoBehaviour
{
	public float DestoryTime = 5f;

	public bool ingoreTimeScale = false;
    public int addOrder = 0;
	private float lastTime = 0;
	private ParticleSystem particle;
    private ParticleSystem[] particles;
    private float time = 0;

	void Awake()
	{
		particle = transform.GetComponent<ParticleSystem>();
	    particles = transform.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            // Adds addOrder to each renderer's existing order rather than replacing it, inactive
            // children included.
            int order = particles[i].GetComponent<Renderer>().sortingOrder;
            particles[i].GetComponent<Renderer>().sortingOrder = order + addOrder;
        }
	}

	void Start()
	{
		lastTime = Time.realtimeSinceStartup;
		time = 0;
	}

	void Update()
	{
		// Real time since the last frame, which is independent of timeScale.
		float deltaTime = Time.realtimeSinceStartup - lastTime;
		if (ingoreTimeScale)
		{
			// Advances the root system and its children by the real delta without restarting it.
			particle.Simulate(deltaTime, true, false);
		}
		// Time builds up in real seconds whether or not ingoreTimeScale is set, so the lifetime
		// ignores timeScale either way.
		time += deltaTime;
		lastTime = Time.realtimeSinceStartup;
		if (time > DestoryTime)
		{
			DestroyImmediate(gameObject);
		}
	}
}
