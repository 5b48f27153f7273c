// Stand-in for Unity's VideoPlayer: no picture; while playing, its time runs on unscaled time and
// at length (set by the host) it raises loopPointReached, then starts over or stops.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        public bool isLooping;

        public double length { get; private set; }

        private double time;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        internal void Advance(float seconds)
        {
            if (!isPlaying)
            {
                return;
            }

            time += seconds;
            if (time >= length)
            {
                loopPointReached?.Invoke(this);
                if (isLooping)
                {
                    time = 0;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
