// Stand-in for the Unity engine's ParticleSystem, ParticleSystemRenderer and the legacy
// ParticleEmitter and Particle: no particles are made; a system keeps its settings.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float startSize { get; set; } = 1f;

        public void Play() { }
        public void Stop() { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
    }

    public class ParticleEmitter : Component { }

    public struct Particle { }
}
