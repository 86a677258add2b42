// Stand-in for the Spine runtime (Spine): AnimationState with its tracks and Complete event, TrackEntry and Skeleton.
// There is no art: every animation lasts AnimationState.Duration seconds, so a one-shot animation completes once after
// that time and a looping one completes at the end of every loop. Time is advanced by Update (see SkeletonGraphic).
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public bool Loop { get; internal set; }
        public float TrackTime { get; internal set; }
    }

    public class Skeleton
    {
        public void SetToSetupPose() { }
    }

    public class AnimationState
    {
        /// <summary>Length of every animation in the stand-in, in seconds.</summary>
        public const float Duration = 1f;

        private readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            _tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, Loop = loop };

        public void ClearTracks() => _tracks.Clear();

        public void Update(float delta)
        {
            foreach (var entry in _tracks.Values.ToArray())
            {
                // A Complete handler may have replaced or cleared this track.
                if (!_tracks.TryGetValue(entry.TrackIndex, out var current) || current != entry) continue;
                var before = entry.TrackTime;
                entry.TrackTime += delta;
                if ((int)(entry.TrackTime / Duration) > (int)(before / Duration) && (entry.Loop || before < Duration))
                    Complete?.Invoke(entry);
            }
        }
    }
}
