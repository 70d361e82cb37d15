// Stand-in for the Cinema Director timeline plugin (the track-group base, its attribute, the cutscene that plays
// over its Duration on the frame loop and then raises CutsceneFinished, the text event) and for the Slate
// sequencer's namespace, which src only names in a using.
using System;
using UnityEngine;

namespace CinemaDirector
{
    public enum TimelineTrackGenre { GlobalTrack, MultiActorTrack }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackGroupAttribute : Attribute
    {
        public TrackGroupAttribute(string label, TimelineTrackGenre genre) { }
    }

    public abstract class TrackGroup : MonoBehaviour { }

    public class CutsceneEventArgs : EventArgs { }

    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

    public class Cutscene : MonoBehaviour
    {
        /// <summary>Length of the timeline in seconds.</summary>
        public float Duration = 30f;
        public event CutsceneHandler CutsceneFinished;
        public event CutsceneHandler CutscenePaused;
        private float runningTime;
        private bool playing;

        public void Play()
        {
            if (!playing) runningTime = 0f;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>Nothing here plays fast, so there is nothing to stop.</summary>
        public void StopFastForward() { }

        void Update()
        {
            if (!playing) return;
            runningTime += Time.deltaTime;
            if (runningTime < Duration) return;
            playing = false;
            if (CutsceneFinished != null) CutsceneFinished(this, new CutsceneEventArgs());
        }
    }

    /// <summary>A timeline event that shows a text; src sets the text it shows.</summary>
    public class TextGenerationEvent : MonoBehaviour
    {
        public string textValue;
    }
}

namespace Slate
{
    internal class SlateNamespace { }
}
