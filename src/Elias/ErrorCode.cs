/*
 * Result codes for engine calls: zero is Success, and later values name failure causes such as bad
 * handles or threading errors.
 */
namespace Elias
{
		public enum ErrorCode
		{
				Success = 0,
				UnknownError,
				BadHandle,
				InvalidInput,
				OutOfMemory, 
				EngineRunning, 
				NotRunning, 
				NoTracks, 
				NoContent,
				InvalidForTrackType,
				InvalidInMode,
				InvalidAgility,
				InvalidPickup,
				ThreadingError,
				DuplicateEntry,
				UserCancelled
		}
}
