/*
 * Stinger order choices: Sequential is zero, then Random and Shuffle.
 */
namespace Elias
{
		public enum StingerProgressions
		{
				Sequential = 0,
				Random,
				Shuffle
		}
}
