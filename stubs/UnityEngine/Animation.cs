// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip (engine not available here):
// keeps what is playing and for how long, poses nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// States are found or made by name, and a state's time and end are worked out from its start
    /// time and Time.time only when read, since nothing advances them per frame.
    /// </summary>
    public class AnimationClip : Object
    {
        /// <summary>Seconds; a blank clip has 0 unless set.</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal bool _playing;
        internal float _startTime;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }

        public float time
        {
            get { return _playing ? (Time.time - _startTime) * speed : 0f; }
            set
            {
                if (!float.IsNaN(value) && !float.IsInfinity(value))
                {
                    _startTime = Time.time - (speed != 0f ? value / speed : 0f);
                }
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal void Start()
        {
            _playing = true;
            _startTime = Time.time;
        }

        /// <summary>A clip that does not loop stops once its length of game time has passed.</summary>
        internal bool playing
        {
            get
            {
                if (_playing && wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever && time >= length)
                {
                    _playing = false;
                }
                return _playing;
            }
        }
    }

    /// <summary>
    /// A clip named in a call but not added is taken as a blank clip of the scene (length 0), so
    /// Play("name") and this["name"] always find a state.
    /// </summary>
    public class Animation : MonoBehaviour, IEnumerable
    {
        readonly List<AnimationState> _states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        void OnEnable()
        {
            if (playAutomatically && null != clip)
            {
                Play();
            }
        }

        public AnimationState this[string name] { get { return State(name); } }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in _states)
                {
                    if (s.playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        AnimationState State(string name)
        {
            foreach (AnimationState s in _states)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            // A name with no state gets a new clip of length 0 here, whereas Unity gives null from
            // the indexer and false from Play for such a name.
            AnimationClip blank = null != clip && clip.name == name ? clip : new AnimationClip { name = name };
            return AddState(blank, name);
        }

        AnimationState AddState(AnimationClip clip, string name)
        {
            AnimationState state = new AnimationState(clip, name);
            if (state.wrapMode == WrapMode.Default)
            {
                state.wrapMode = wrapMode;
            }
            _states.RemoveAll(s => s.name == name);
            _states.Add(state);
            return state;
        }

        public AnimationClip GetClip(string name)
        {
            foreach (AnimationState s in _states)
            {
                if (s.name == name)
                {
                    return s.clip;
                }
            }
            return null;
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            if (null == clip)
            {
                return false;
            }
            if (GetClip(clip.name) != clip)
            {
                AddState(clip, clip.name);
            }
            return Play(clip.name);
        }

        /// <summary>Stops the other clips of its layer and plays this one from the start.</summary>
        public bool Play(string animation)
        {
            AnimationState state = State(animation);
            foreach (AnimationState s in _states)
            {
                if (s.layer == state.layer)
                {
                    s._playing = false;
                }
            }
            // This restarts a clip that is already playing from time 0, whereas Unity leaves an
            // already playing clip where it is.
            state.Start();
            return true;
        }

        public void CrossFade(string animation)
        {
            // This switches at once with no blend, unlike Unity, which fades the clip in over 0.3
            // seconds by default.
            Play(animation);
        }

        public void Stop()
        {
            foreach (AnimationState s in _states)
            {
                s._playing = false;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState s in _states)
            {
                s.time = 0f;
            }
        }

        /// <summary>Would pose the object at the current times; nothing to pose here.</summary>
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return _states.ToArray().GetEnumerator();
        }
    }
}
