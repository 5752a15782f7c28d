// Stand-in for UnityEngine.AudioSource (Unity engine): keeps clip, volume, loop and whether it plays; nothing is heard (a placeholder clip has no length, so it plays until stopped)
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        private float volumeValue = 1f;
        private bool playing;
        private bool paused;

        // 0 から 1 の間
        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        /// <summary>
        /// This plays even when the source is disabled or inactive; Unity warns and does not play
        /// then.
        /// </summary>
        public void Play()
        {
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (playing)
            {
                paused = true;
            }
        }

        public void UnPause()
        {
            paused = false;
        }
    }
}
