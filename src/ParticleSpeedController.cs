/*
 * Speeds up each particle of the attached ParticleSystem along its captured velocity once per
 * frame, until its speed passes maxSpeed. It does this in edit mode as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(ParticleSystem))]
public class ParticleSpeedController : MonoBehaviour {

	//加速度
	public float aSpeed = 0f;
	//最大速度
	public float maxSpeed;
	private ParticleSystem particleSystem;
	private Vector3[] directions;

	void Awake () {
		particleSystem = GetComponent<ParticleSystem>();
	}

	void LateUpdate () {
		ParticleSystem.Particle[] systemParticles = new ParticleSystem.Particle[particleSystem.particleCount];
		int num = particleSystem.GetParticles(systemParticles);

		// Starting velocities are captured again whenever the particle count changes, so the array
		// length matches the count.
		if(directions == null || directions.Length != num)
		{
			directions = new Vector3[num];
			for(int i=0; i<num; i++)
			{
				directions[i] = systemParticles[i].velocity;
			}
		}

		for(int i=0; i<num; i++)
		{
			// The step is scaled by timeScale, not deltaTime: with a captured velocity of (2,0,0),
			// aSpeed 3 and timeScale 1, each frame adds (0.2,0,0).
			if(systemParticles[i].velocity.magnitude<=maxSpeed)
			systemParticles[i].velocity += directions[i] *aSpeed* Time.timeScale/30f;
		}


		particleSystem.SetParticles(systemParticles, num);
	}
}
