// Stand-in for Unity's Collision (engine not available here): what OnCollision* receives.
namespace UnityEngine
{
    public class Collision
    {
        internal Collision(Collider self, Collider other)
        {
            collider = other;
            Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            relativeVelocity = (null != mine ? mine.velocity : Vector3.zero) - (null != theirs ? theirs.velocity : Vector3.zero);
        }

        public Collider collider { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
    }
}
