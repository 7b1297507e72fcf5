/*
 * Data callback actions numbered from one: Read 1, Seek 2, Open 3, Close 4.
 */
namespace Elias
{
		public enum DataCallbackActions
		{
				Read = 1,
				Seek,
				Open,
				Close
		}
}
