/*
 * Event carrying the name of music that has just started playing.
 */
using ni.events;

namespace ni.audio
{
	public class MusicPlayEvent : AbstractEvent
	{
		public string musicName;

		public MusicPlayEvent(string musicName)
		{
			this.musicName = musicName;
		}
	}
}
