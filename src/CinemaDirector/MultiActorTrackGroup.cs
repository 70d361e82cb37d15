/*
 * A track group of the multi-actor genre that keeps a serialized list of actor transforms; the
 * whole list can be read or replaced.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
	[TrackGroup("MultiActor Track Group", TimelineTrackGenre.MultiActorTrack)]
	public class MultiActorTrackGroup : TrackGroup
	{
		[SerializeField]
		private List<Transform> actors = new List<Transform>();
		public List<Transform> Actors
		{
			get
			{
				return this.actors;
			}
			set
			{
				this.actors = value;
			}
		}
	}
}
