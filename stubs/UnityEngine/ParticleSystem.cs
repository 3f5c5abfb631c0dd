// Stand-in for UnityEngine.ParticleSystem (Unity engine): a plain holder of its settings and play state; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 velocity { get; set; }
        }

        public bool playOnAwake { get; set; } = true;
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public int maxParticles { get; set; } = 1000;
        /// <summary>
        /// Always 0 in this stub, as nothing is simulated; Unity gives the number of live
        /// particles.
        /// </summary>
        public int particleCount { get { return 0; } }

        public void Play() { }
        public void Stop() { }
        public void Simulate(float t, bool withChildren, bool restart) { }
        public void Emit(int count) { }
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
    }
}
