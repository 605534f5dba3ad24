// Stand-in for the Unity engine's ParticleSystem, ParticleSystemRenderer and the legacy
// ParticleEmitter and Particle: no particles are made; a system keeps its settings, whether it
// plays and how far it was simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float startSize { get; set; } = 1f;

        internal bool isPlaying;
        internal float time;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public void Simulate(float t) { Simulate(t, true, true); }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
            isPlaying = false;
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
    }

    public class ParticleEmitter : Component { }

    public struct Particle { }
}
