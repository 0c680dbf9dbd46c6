// Stands in for UnityEngine.ParticleSystem: counts what is emitted; emission.enabled writes through to the system.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.m_EmissionEnabled; set => system.m_EmissionEnabled = value; }
        }

        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] float m_StartSize = 1f;

        public EmissionModule emission => new EmissionModule { system = this };
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        public float startSize { get => m_StartSize; set => m_StartSize = value; }
        /// <summary>Particles emitted so far (Emit calls).</summary>
        public int emitted { get; private set; }

        public void Emit(int count) => emitted += count;
    }
}
