// Stand-in for the Unity engine: ParticleSystem; it emits nothing, so it holds no particles, and keeps whether it plays.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
        }

        bool playing, paused;
        public int maxParticles { get; set; } = 1000;
        public int particleCount { get { return 0; } }
        public bool isPlaying { get { return playing && !paused; } }
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; paused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; paused = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { if (playing) paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
    }
}
