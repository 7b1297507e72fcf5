/*
 * Two mode bits, Objective 0x1 and Exploration 0x2, which can be combined.
 */
namespace Elias
{
		public enum Modes
		{
				Objective = 0x1,
				Exploration = 0x2
		}
}
