// Stand-in for the engine's audio types: sources remember what they were told to play; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int playCount;
        private bool playing;

        public bool isPlaying => playing;

        public void Play()
        {
            playing = true;
            playCount++;
        }
    }
}
