// Stand-in for the Unity engine: audio. Nothing plays a sound: a source's Play and a snapshot's
// TransitionTo do nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public void Play() { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { }
    }
}
