// Stand-in for Unity's ParticleSystem (engine not available here): keeps whether it plays, shows nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool _playing;

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Emit(int count)
        {
        }
    }
}
