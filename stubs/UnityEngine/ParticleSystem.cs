// Stand-in for Unity's ParticleSystem (engine not available here): shows nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Emit(int count)
        {
        }
    }
}
