/*
 * Track kinds with fixed native values: AudioLoop is 1 and AudioStinger is 2.
 */
namespace Elias
{
		public enum TrackType
		{
				AudioLoop = 1,
				AudioStinger = 2
		}

}
