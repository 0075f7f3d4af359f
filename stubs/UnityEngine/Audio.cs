// Stand-in for Unity's AudioSource, AudioClip and AudioListener (engine not available here): keep what plays, sound nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; a blank clip has 0 unless set.</summary>
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        bool _playing;
        float _startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        /// <summary>Playing from the start (after any delay) until the clip's length has passed, or forever when looping.</summary>
        public bool isPlaying
        {
            get
            {
                if (_playing && !loop && (null == clip || Time.unscaledTime - _startTime >= clip.length))
                {
                    _playing = false;
                }
                return _playing;
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            _playing = null != clip;
            _startTime = Time.unscaledTime + delay;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
