// Stands in for UnityEngine.AudioClip and AudioSource: records what plays in EngineHost.Played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }

        /// <summary>A blank clip of that name: the stand-in has no samples to hold.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = value; }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        public void Play()
        {
            EngineHost.Played.Add(m_Clip);
        }

        // Nothing keeps sounding on the stand-in's device, so there is nothing to silence.
        public void Stop() { }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            EngineHost.Played.Add(clip);
        }
    }
}
