// Stand-in for Unity's Rigidbody (engine not available here): integrated by Physics.Step.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 _velocity, _angularVelocity;

        public Vector3 velocity { get { return _velocity; } set { _velocity = value; _restSteps = 0; } }
        public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; _restSteps = 0; } }
        bool _isKinematic;

        public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; _restSteps = 0; } }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;

        // Forces wait for the next physics step, as in Unity.
        internal Vector3 _pendingVelocity;
        internal Vector3 _pendingAngular;
        internal int _restSteps;
        bool _hasMove;
        Vector3 _lastPosition;
        Vector3 _movePosition;

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            _pendingVelocity += Change(force, mode, mass);
            _restSteps = 0;
        }

        public void AddTorque(Vector3 torque)
        {
            AddTorque(torque, ForceMode.Force);
        }

        /// <summary>The inertia is taken as that of a solid unit sphere of this mass.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            _pendingAngular += Change(torque, mode, mass * 0.1f);
            _restSteps = 0;
        }

        static Vector3 Change(Vector3 f, ForceMode mode, float m)
        {
            switch (mode)
            {
                case ForceMode.Force: return f * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }

        /// <summary>Sets the mass from the volume of the attached colliders.</summary>
        public void SetDensity(float density)
        {
            float volume = 0f;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.attachedRigidbody == this)
                {
                    volume += c.Volume;
                }
            }
            if (volume > 0f)
            {
                mass = density * volume;
            }
        }

        internal bool isSleeping { get { return _restSteps >= SleepSteps; } }

        const int SleepSteps = 10;

        internal void Integrate(float dt, Vector3 gravity)
        {
            if (_hasMove)
            {
                transform.position = _movePosition;
                _hasMove = false;
            }
            // Moving the transform wakes the body, as in Unity.
            if (isSleeping && transform.position != _lastPosition)
            {
                _restSteps = 0;
            }
            if (isKinematic || isSleeping)
            {
                _pendingVelocity = _pendingAngular = Vector3.zero;
                return;
            }
            Vector3 v = _velocity + _pendingVelocity;
            Vector3 w = _angularVelocity + _pendingAngular;
            _pendingVelocity = _pendingAngular = Vector3.zero;
            if (useGravity)
            {
                v += gravity * dt;
            }
            v *= Mathf.Clamp01(1f - drag * dt);
            w *= Mathf.Clamp01(1f - angularDrag * dt);
            if (w.magnitude > maxAngularVelocity)
            {
                w = w.normalized * maxAngularVelocity;
            }
            _velocity = v;
            _angularVelocity = w;
            Transform t = transform;
            t.position += v * dt;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f)
            {
                t.rotation = Quaternion.AngleAxis(angle, w.normalized) * t.rotation;
            }
        }

        /// <summary>Moves the body out of a contact along the normal and stops it going in, with friction.</summary>
        internal void Resolve(Vector3 normal, float depth)
        {
            if (depth > 0f)
            {
                transform.position += normal * depth;
            }
            float vn = Vector3.Dot(_velocity, normal);
            if (vn >= 0f)
            {
                return;
            }
            Vector3 tangent = _velocity - normal * vn;
            float speed = tangent.magnitude, slow = Mathf.Min(speed, -vn * 0.6f);
            _velocity = speed > 0f && slow < speed ? tangent * (1f - slow / speed) : Vector3.zero;
            _angularVelocity *= 0.9f;
        }

        /// <summary>Sleeps after resting still for a few steps (Unity's sleep threshold), with an exact zero speed.</summary>
        internal void UpdateSleep()
        {
            if (isKinematic || isSleeping)
            {
                return;
            }
            if (_velocity.sqrMagnitude < 0.01f && _angularVelocity.sqrMagnitude < 0.01f)
            {
                if (++_restSteps >= SleepSteps)
                {
                    _velocity = _angularVelocity = Vector3.zero;
                    _lastPosition = transform.position;
                }
            }
            else
            {
                _restSteps = 0;
            }
        }
    }
}
