// Stand-in for the Unity engine: AudioClip, AudioSource and AudioListener; a source keeps its playback position by the game clock and makes no sound.
using System;

namespace UnityEngine
{
    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }

    public sealed class AudioClip : Object
    {
        float[] data;
        AudioClip() { name = ""; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }
        public AudioClipLoadType loadType { get; private set; }
        public bool GetData(float[] buffer, int offsetSamples) { if (data != null) Array.Copy(data, Math.Min(offsetSamples * channels, data.Length), buffer, 0, Math.Max(0, Math.Min(buffer.Length, data.Length - offsetSamples * channels))); return true; }
        public bool SetData(float[] buffer, int offsetSamples) { if (data == null) data = new float[samples * channels]; Array.Copy(buffer, 0, data, Math.Min(offsetSamples * channels, data.Length), Math.Max(0, Math.Min(buffer.Length, data.Length - offsetSamples * channels))); return true; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, loadType = stream ? AudioClipLoadType.Streaming : AudioClipLoadType.DecompressOnLoad }; }

        // A RIFF/WAVE file gives its sample count, channels and rate; other bytes make a clip of no length.
        internal static AudioClip FromFile(string name, byte[] bytes)
        {
            var clip = new AudioClip { name = name };
            if (bytes.Length >= 44 && bytes[0] == 'R' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == 'F' && bytes[8] == 'W' && bytes[9] == 'A')
            {
                int ch = 1, rate = 44100, bits = 16;
                for (int p = 12; p + 8 <= bytes.Length;)
                {
                    string id = System.Text.Encoding.ASCII.GetString(bytes, p, 4); int len = BitConverter.ToInt32(bytes, p + 4);
                    if (id == "fmt " && p + 24 <= bytes.Length) { ch = BitConverter.ToInt16(bytes, p + 10); rate = BitConverter.ToInt32(bytes, p + 12); bits = BitConverter.ToInt16(bytes, p + 22); }
                    else if (id == "data") { clip.channels = Math.Max(1, ch); clip.frequency = rate; clip.samples = Math.Min(len, bytes.Length - p - 8) / Math.Max(1, ch * bits / 8); break; }
                    if (len < 0) break;
                    p += 8 + len + (len & 1);
                }
            }
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        float startClock, startPos, pausedPos;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public int priority { get; set; } = 128;

        float Length { get { return clip == null ? 0f : clip.length; } }
        float Position { get { return paused ? pausedPos : startPos + (Time.unscaledTime - startClock) * Math.Abs(pitch); } }
        public bool isPlaying { get { return playing && !paused && (loop ? Length > 0f : Position < Length); } }
        public float time
        {
            get { if (!playing) return 0f; var p = Position; return Length <= 0f ? 0f : loop ? p % Length : Math.Min(p, Length); }
            set { startPos = Math.Max(0f, value); startClock = Time.unscaledTime; pausedPos = startPos; }
        }

        public void Play() { if (clip == null) return; playing = true; paused = false; startPos = 0f; startClock = Time.unscaledTime; }
        /// <summary>
        /// The delay argument is ignored in this stub, so the clip starts at once, unlike Unity,
        /// which holds playback back by that many samples at 44.1 kHz.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        /// <summary>
        /// This stub does nothing here, so isPlaying and time are not affected, unlike Unity, which
        /// plays the clip once alongside whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        /// <summary>
        /// This stub also does nothing and ignores volumeScale, unlike Unity, which plays the clip
        /// once with its volume scaled by that value.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (!playing || paused) return; pausedPos = Position; paused = true; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
