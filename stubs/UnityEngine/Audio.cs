// Plain stand-in for the Unity engine (renders nothing, plays no sound): audio sources and clips hold their settings,
// and a source counts as playing from Play until Stop, or, when it does not loop, until its clip's length has passed (a clip of no length at once).
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        // real time each playing source started; outside the fields so that an Instantiate copy does not play
        static readonly ConditionalWeakTable<AudioSource, StrongBox<float>> s_Started = new ConditionalWeakTable<AudioSource, StrongBox<float>>();

        // seconds into the clip (0 once a clip that does not loop has ended)
        public float time
        {
            get
            {
                if (!s_Started.TryGetValue(this, out StrongBox<float> b)) return 0f;
                float t = Time.realtimeSinceStartup - b.Value;
                if (clip == null || clip.length <= 0f) return t;
                return loop ? t % clip.length : (t < clip.length ? t : 0f);
            }
            set { if (s_Started.TryGetValue(this, out StrongBox<float> b)) b.Value = Time.realtimeSinceStartup - value; }
        }

        public bool isPlaying => s_Started.TryGetValue(this, out StrongBox<float> b) && (loop || clip != null && Time.realtimeSinceStartup - b.Value < clip.length);

        public void Play() => s_Started.AddOrUpdate(this, new StrongBox<float>(Time.realtimeSinceStartup));
        public void Stop() => s_Started.Remove(this);
    }
}
