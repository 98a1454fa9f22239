// Stand-in for UnityEngine.ParticleSystem: keeps whether it plays, emits and collides with nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_playing;
        bool m_paused;

        public float duration { get; set; } = 5f;
        public float playbackSpeed { get; set; } = 1f;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float gravityModifier { get; set; }
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public bool isPlaying { get { return m_playing && !m_paused; } }
        public int safeCollisionEventSize { get { return 0; } }

        // With withChildren the call goes to every particle system below this one too.
        public void Play(bool withChildren = true) { Each(withChildren, ps => { ps.m_playing = true; ps.m_paused = false; }); }
        public void Stop(bool withChildren = true) { Each(withChildren, ps => { ps.m_playing = false; ps.m_paused = false; }); }
        public void Pause(bool withChildren = true) { Each(withChildren, ps => { if (ps.m_playing) ps.m_paused = true; }); }
        public void Clear(bool withChildren = true) { }

        void Each(bool withChildren, System.Action<ParticleSystem> action)
        {
            if (!withChildren || gameObject == null)
            {
                action(this);
                return;
            }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                action(ps);
        }

        /// <summary>
        /// Always returns 0 and leaves the array as it is. Unity fills the array with the
        /// collisions between this system's particles and go, and returns their count.
        /// </summary>
        public int GetCollisionEvents(GameObject go, CollisionEvent[] collisionEvents) { return 0; }

        public struct CollisionEvent
        {
            public Vector3 intersection { get; set; }
            public Vector3 normal { get; set; }
            public Vector3 velocity { get; set; }
        }
    }
}
