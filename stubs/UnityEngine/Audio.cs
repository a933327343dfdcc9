// Stand-in for the Unity engine: audio. Nothing plays a sound: sources count what they were asked
// to play (isPlaying stays false), mixers store their exposed floats, and a snapshot's TransitionTo
// only records it as the mixer's current snapshot.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length;
        public int samples;
        public int channels = 1;
        public int frequency = 44100;
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public float time;
        public float spatialBlend;
        public int priority = 128;
        public float panStereo;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;
        public AudioMixerGroup outputAudioMixerGroup;
        /// <summary>How many times the source was asked to play (Play, PlayOneShot...); nothing is heard.</summary>
        [System.NonSerialized] public int playCount;

        public bool isPlaying { get { return false; } }
        public void Play() { playCount++; }
        public void Play(ulong delay) { playCount++; }
        public void PlayDelayed(float delay) { playCount++; }
        public void PlayScheduled(double time) { playCount++; }
        public void PlayOneShot(AudioClip clip) { playCount++; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { playCount++; }
        public void Stop() { }
        public void Pause() { }
        public void UnPause() { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public AudioMixerGroup outputAudioMixerGroup;
        /// <summary>The snapshot last transitioned to (not a Unity member; for hosts to see).</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        public bool SetFloat(string name, float value) { floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return floats.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return floats.Remove(name); }
        public AudioMixerSnapshot FindSnapshot(string name) { return new AudioMixerSnapshot { name = name, audioMixer = this }; }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new[] { new AudioMixerGroup { name = subPath, audioMixer = this } }; }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots != null && snapshots.Length > 0) snapshots[0].TransitionTo(timeToReach);
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        /// <summary>The snapshot last transitioned to, whatever its mixer (not a Unity member; for hosts).</summary>
        public static AudioMixerSnapshot current;
        /// <summary>Records this snapshot as current; nothing is heard.</summary>
        public void TransitionTo(float timeToReach)
        {
            current = this;
            if (audioMixer != null) audioMixer.currentSnapshot = this;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
