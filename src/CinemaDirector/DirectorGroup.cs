/*
 * Declares an empty track group of the global genre, registered under the name Director Group.
 */
using UnityEngine;

namespace CinemaDirector
{
	[TrackGroup("Director Group", TimelineTrackGenre.GlobalTrack)]
	public sealed class DirectorGroup : TrackGroup
	{
	}
}
